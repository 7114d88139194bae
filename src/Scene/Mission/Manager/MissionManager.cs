/*
 * Keeps the player's mission collection in memory and tracks which missions have changed since the
 * last save. Initialize must run first, because it loads the records and creates the lists that
 * the other members use. CheckAndProgress runs a condition checker, unlocks the children of any
 * cleared mission, and queues every affected record for Save. Save writes the queued records into
 * a caller-supplied transaction and empties the queue, while UnlockAll builds and commits its own
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Framework.GameComponent;
using Mana.Model;
using Mana.Model.Mission;
using Mana.Model.PlayerData;
using Mana.Model.Reward;
using Mana.Repository.PlayerData;
using Mana.Service;
using Mana.Service.Mission.MissionChecker;
using MIDEFEN.Repository;
using UniRx;

namespace Mana.Scene.Mission.Manager
{
	public class MissionManager : GameSingleton<MissionManager>
	{
		UserMissionCollection userMissionCollection;
		/// <summary>
		/// Records changed since the last Save. There is no duplicate check, so a record checked
		/// twice before saving appears twice.
		/// </summary>
		List<UserMissionModel> dirtyModels;
		UserMissionRepository userMissionRepository;

		/// <summary>
		/// ユーザーのミッション情報
		/// </summary>
		public UserMissionCollection UserMissionCollection { get { return userMissionCollection; } }

		/// <summary>
		/// 現在系のクエストで進捗したミッション
		/// </summary>
		public List<UserMissionModel> ProgressedModels { get; private set; }

		/// <summary>
		/// 初期化
		/// </summary>
		/// <returns></returns>
		public IObservable<Unit> Initialize()
		{
			userMissionRepository = UserMissionRepository.GetRepository(MasterContextMap.Default);
			var userMissionModels = userMissionRepository.GetAll();
			userMissionCollection = new UserMissionCollection(userMissionModels);
			dirtyModels = new List<UserMissionModel>();
			ProgressedModels = new List<UserMissionModel>();

			// All loading happens synchronously above; the observable only signals completion
			// right away.
			return Observable.Return(Unit.Default);
		}

		public void ClearProgressedModel()
		{
			ProgressedModels.Clear();
		}


		/// <summary>
		/// すべてのミッションを開放する
		/// </summary>
		/// <returns></returns>
		public IObservable<Unit> UnlockAll()
		{
			var transaction = new StorableDaoTransaction();

			// The init service runs before the unlock service in the same transaction, and nothing
			// is written until Commit.
			var initService = new InitUserMissionSaveService();
			initService.Execute(transaction);

			var unlockService = new UserMissionUnlockService();
			unlockService.Execute(transaction);

			return transaction.Commit().RethrowIfSakashoException().AsUnitObservable();
		}

		/// <summary>
		/// 特定コンディションの達成チェックを行い、達成したミッションの進捗を更新する
		/// </summary>
		/// <param name="conditionType">ミッション達成のコンディション</param> >
		/// <param name="parameter">コンディションスキャンに使用するパラメータ</param> >
		/// <returns>1つでもミッションを達成した場合はTrueを返す、それ以外はFalseを返す</returns>
		public bool CheckAndProgress(MissionConditionType conditionType, IMissionCheckerParameter parameter)
		{
			var checker = MissionCheckerFactory.Create(conditionType, UserMissionCollection, parameter);
			var missionModels = checker.Execute();
			// Every record the checker returns is queued for saving, but only records that are not
			// yet clear are recorded as progressed. Example: one record cleared by this check
			// unlocks its children and is saved, yet it is left out of ProgressedModels.
			for (int i = 0; i < missionModels.Count(); i++)
			{
				var missionModel = missionModels.ElementAt(i);
				UnlockMissionsBy(missionModel);
				dirtyModels.Add(missionModel);

				// 既に報酬が貰える状態になっている場合は、リストに加えない
				if (!missionModel.IsClear())
				{
					ProgressedModels.Add(missionModel);
				}
			}
			// The result is true whenever the checker returned at least one record, whether or not
			// it ended clear.
			return missionModels.Count() > 0;
		}

		/// <summary>
		/// 対象のミッションの、子供のミッションをすべて開放する
		/// </summary>
		/// <param name="parentMissionModel">親のミッションモデル</param>
		void UnlockMissionsBy(UserMissionModel parentMissionModel)
		{
			// クリアしていなければ、子供を解放する必要がない
			if (!parentMissionModel.IsClear())
				return;

			for (int i = 0; i < parentMissionModel.MissionModel.ChildMissionIds.Length; i++) 
			{
				uint childMissionId = parentMissionModel.MissionModel.ChildMissionIds [i];

				//子供が無い場合無視
				if (childMissionId == 0)
					continue;

				// 子供のミッションは、常にクリア状態で開放する
				UserMissionModel childUserMissionModel = userMissionRepository.GetByMissionId(childMissionId);

				//既に解放されている場合
				if(childUserMissionModel != null)
				{
					// If a child already exists, it raises an assertion and moves on to the next
					// child, and no second record is created.
					MANA_ASSERT.Fail(Model.Config.ErrorCode.UNEXPECTED_VALUE, 
					                 string.Format("開放しようとしたミッションは、既に開放されています (missionId={0})", childMissionId));
					continue;
				}
				childUserMissionModel = userMissionRepository.CreateNewRecord(childMissionId);

				// New child records join both the in-memory collection and the save queue.
				userMissionCollection.Add(childUserMissionModel);
				dirtyModels.Add(childUserMissionModel);
			}
		}

		/// <summary>
		/// Debug用：指定したミッションに紐づくミッションを開放する
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG"), System.Diagnostics.Conditional("DEBUG_MENU_ENABLED")]
		public void DebugUnlockMissionsBy(UserMissionModel parentMissionModel)
		{
			UnlockMissionsBy(parentMissionModel);
		}

		/// <summary>
		/// 進行中ミッションをDBに保存する
		/// </summary>
		/// <param name="tx"></param>
		public void Save(IStorableDaoTransaction tx)
		{
			// With nothing queued, no save service is created; after a save the queue is emptied
			// so records are not written twice.
			if (dirtyModels.Count == 0)
				return;
			var service = new UserMissionSaveService(dirtyModels);
			service.Execute(tx);
			dirtyModels.Clear();
		}
	}
}
