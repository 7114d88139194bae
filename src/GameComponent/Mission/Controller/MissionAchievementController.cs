/*
 * Claims every mission reward the player can currently receive, then shows one result window per
 * claimed mission in turn. StartProcess picks the receivable missions. _Execute records dust, gem,
 * coin, arena chip, card and ticket counts, then hands the missions to the reward service against
 * a transaction. That transaction is then committed behind a connecting overlay. After the commit
 * it queues item-gain logs built from the recorded counts, then mission logs, and finally chains
 * the achieved windows, completing the returned observable once the chain signals its end.
 * Initialize must run before StartProcess, because the repositories it creates are used
 * throughout.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.Achivement.UI;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Modal;
using Mana.Model.AnalysisLog;
using Mana.Model.MasterData;
using Mana.Model.Mission;
using Mana.Model.PlayerData;
using Mana.Model.Reward;
using Mana.Repository.PlayerData;
using Mana.Framework.UI;
using Mana.Model;
using Mana.Repository.MasterData;
using Mana.GameComponent.Mission.Controller;
using Mana.GameComponent.Mission.UI;
using UnityEngine;
using UniRx;
using Mana.Framework.GameComponent;
using Mana.Framework.Exception;

namespace Mana.GameComponent.Mission.Controller
{
	public class MissionAchievementController : GameBehaviour
	{
		[SerializeField]
		private Transform _screenModalCanvasTransform;

		[SerializeField]
		private GameObject _achievementWindowPrefab;

		private bool _isModalWindowOpen;

		private AchievedWindow _achievedWindow;

        /// <summary>
        /// Signals that the chain of achieved windows has run out; _AllFinishedAsObservable takes
        /// only its first value.
        /// </summary>
        private Subject<Unit> _receiveRewardAllFinishedSubject = new Subject<Unit>();

        private CompositeDisposable       _subscriptions = new CompositeDisposable();

		/// <summary>
		/// Missions claimed in the current run; _ShowAchievementWindow removes the first entry for
		/// each window it shows, so the list is empty once every window has appeared.
		/// </summary>
		private List<UserMissionModel> _clearedUserMissionModelList;
		
		/// <summary>
		/// Per-id ticket and card counts from before the claim, filled by _Execute and then raised
		/// in place by _EnqueueGetItemLog as it adds each reward.
		/// </summary>
		Dictionary<uint, int> _beforeTicketIdToNumMap = new Dictionary<uint, int>();
		Dictionary<uint, int> _beforeCardIdToNumMap = new Dictionary<uint, int>();
		
		private UserMissionRepository _userMissionRepository;
		private UserProfileRepository _userProfileRepository;
		private UserVirtualCurrencyRepository _userVirtualCurrencyRepository;
		private UserCardPossessionRepository _userCardPossessionRepository;
		private UserItemRepository _userItemRepository;
		
		/// <summary>
		/// Balances read before the claim; the log step adds reward amounts to copies of these to
		/// report the holding after each reward.
		/// </summary>
		private int _beforeDustNum;
		private int _beforeGemNum;
		private int _beforeCoinNum;
		private int _beforeArenaChipNum;
		
		/// <summary>
		/// Card ids returned by the reward service and passed to each achieved window; set to null
		/// when the window chain ends.
		/// </summary>
		private List<uint> _newCardIdList;
		
		/// <summary>
		/// Must be called before StartProcess; it also resets the cleared-mission list.
		/// </summary>
		public void Initialize()
		{
			_userMissionRepository = UserMissionRepository.GetRepository(MasterContextMap.Default);
			_clearedUserMissionModelList	= new List<UserMissionModel>();
			_userCardPossessionRepository	= new UserCardPossessionRepository();
			_userProfileRepository			= new UserProfileRepository();
			_userVirtualCurrencyRepository	= new UserVirtualCurrencyRepository();
			_userItemRepository				= new UserItemRepository();
		}

		public IObservable<Unit> StartProcess()
		{
			// Only missions whose CanReceiveRewards is true are claimed; ToList fixes the set so
			// later removals work on this list alone.
			var receiveRewardMissionList = _userMissionRepository.GetAll().Where(userMissionModel => userMissionModel.CanReceiveRewards()).ToList();

			//報酬がなければ、何もしない。
			if(receiveRewardMissionList.Count() == 0)
			{
				return Observable.ReturnUnit();
			}
			
			_clearedUserMissionModelList = receiveRewardMissionList;
			
			var tx = new MIDEFEN.Repository.StorableClaimAchievementTransaction();
			// The counts are read inside _Execute before the reward service runs against tx, so
			// they reflect holdings before the claim.
			_Execute(tx);
			
			// The transaction is committed under the connecting overlay, with a retry dialog on
			// game exceptions. Both log steps run before the window chain starts, because
			// _ShowAchievementWindow removes missions from the same list the loggers read.
			return Observable.ReturnUnit()
				.UsingConnectingOverlayWith(_ => tx.Commit())
				.RethrowIfSakashoException()
				.ShowDialogIfGameException(ExceptionDialogType.Retry)
				// このタイミングでログ保存(獲得アイテムログ分)
				.Do(_ => _EnqueueGetItemLog(_clearedUserMissionModelList, _beforeDustNum, _beforeGemNum, _beforeCoinNum, _beforeArenaChipNum, _beforeTicketIdToNumMap, _beforeCardIdToNumMap))
				// 獲得ログ保存完了後にミッションログ
				.Do(_ => _EnqueueMissionLog(_clearedUserMissionModelList))
				.SelectMany(_ => _AllFinishedAsObservable());
		}

		/// <summary>
		/// Records a before-count for each card and ticket id found in any reward, each id once and
		/// 0 for items not held, then runs the reward service and keeps the new card ids it
		/// returns.
		/// </summary>
		private void _Execute(MIDEFEN.Repository.IStorableClaimAchievementTransaction tx)
		{
			_beforeDustNum  = _userProfileRepository.CreateSingleOrDefault().DustNum;
			_beforeGemNum   = _userVirtualCurrencyRepository.Get(100).Balance;
			_beforeCoinNum  = _userProfileRepository.CreateSingleOrDefault().CoinNum;
			_beforeArenaChipNum  = _userProfileRepository.CreateSingleOrDefault().ArenaChipNum;
			// New maps on each run so counts from an earlier claim do not carry over.
			_beforeCardIdToNumMap = new Dictionary<uint, int>();
			_beforeTicketIdToNumMap = new Dictionary<uint, int>();
			
			for (int i = 0; i < _clearedUserMissionModelList.Count; i++)
			{
				var userMissionModel = _clearedUserMissionModelList[i];
				List<RewardModel> rewardModelList = userMissionModel.CreateRewardList();
				
				for (int j = 0; j < rewardModelList.Count; j++)
				{
					var reward = rewardModelList[j];
					
					// 獲得前のカードとアイテムの所持数を記録
					if (reward.Type == RewardType.Card)
					{
						var rewardId = reward.RewardId;
						// An id repeated across rewards or missions keeps its first reading, the
						// pre-claim count.
						if (!_beforeCardIdToNumMap.ContainsKey(rewardId))
						{
							var userCardPossessionModel = _userCardPossessionRepository.CreateByCardId(rewardId);
							if (userCardPossessionModel == null)
							{
								_beforeCardIdToNumMap[rewardId] = 0;
							}
							else
							{
								_beforeCardIdToNumMap[rewardId] = userCardPossessionModel.Num;
							}
						}
					}
					else if (reward.Type == RewardType.Ticket)
					{
						var rewardId = reward.RewardId;
						if (!_beforeTicketIdToNumMap.ContainsKey(rewardId))
						{
							var userItemModel = _userItemRepository.CreateByItemId(rewardId);
							if (userItemModel == null)
							{
								_beforeTicketIdToNumMap[rewardId] = 0;
							}
							else
							{
								_beforeTicketIdToNumMap[rewardId] = userItemModel.Num;
							}
						}
					}
				}
			}
			
			var service = new Mana.Service.Mission.UserMissionReceiveRewardService(_clearedUserMissionModelList);
			_newCardIdList = service.Execute(tx);
		}

        /// <summary>
        /// Shows the first window and returns an observable that completes after the subject's
        /// first signal, which comes once no missions are left to show.
        /// </summary>
        private IObservable<Unit> _AllFinishedAsObservable()
        {
        	_ShowAchievementWindow();

            return _receiveRewardAllFinishedSubject.AsObservable().Take(1);
        }

        /// <summary>
        /// Each window's finish event calls _FinishProcess, which destroys it and calls back here,
        /// so windows appear one at a time until the list is empty.
        /// </summary>
        private void _ShowAchievementWindow()
        {
            // 受取済みが無ければ処理を抜ける
            if (_clearedUserMissionModelList.Count == 0)
            {
                _receiveRewardAllFinishedSubject.OnNext(Unit.Default);
                _newCardIdList = null;
                return;
            }

        	// インスタンス生成
        	_achievedWindow = CommonUITools.SpawnPrefab<AchievedWindow>(_achievementWindowPrefab, _screenModalCanvasTransform, true);

        	_achievedWindow.OnFinishedAsObservable.Subscribe(_ => _FinishProcess());
        	
			var userMissionModel = _clearedUserMissionModelList.FirstOrDefault();
	        // Removing the shown mission is what moves the chain forward; with three missions, the
	        // fourth call finds the list empty and signals completion.
	        _clearedUserMissionModelList.RemoveAt(0);
	        
	        // 表示
			_achievedWindow.Show(
	        	AchievedWindow.AchiveType.MissionClear, 
				GameSingleton<LocalizationManager>.Instance.GetText("COMMON_ACHIVE_COMMENT", userMissionModel.MissionModel.Title),
				userMissionModel.CreateRewardList(),
				null,
				null,
	        	_newCardIdList);
        }
        
        private void _FinishProcess()
		{
			// Prefabを破棄
        	UnityEngine.Object.Destroy(_achievedWindow.CachedGameObject);
        	_achievedWindow = null;
			
			_ShowAchievementWindow();
		}

		/// <summary>
		/// Logs one item-gain entry per reward with the holding after that reward. Totals start
		/// from the before-counts: 100 dust before and dust rewards of 20 then 30 log 120 then 150.
		/// Card and ticket maps are changed in place and need the id present, which _Execute
		/// ensures; other reward types are logged with 0.
		/// </summary>
		void _EnqueueGetItemLog(List<UserMissionModel> clearedUserMissionModelList, int dustNum, int gemNum, int coinNum, int arenaChipNum, Dictionary<uint, int> ticketIdToNumMap, Dictionary<uint, int> cardIdToNumMap)
		{
			// 獲得ログ
			for (int i = 0; i < clearedUserMissionModelList.Count; i++)
			{
				MissionModel    mm = clearedUserMissionModelList[i].MissionModel;
				var						rewardModelList = clearedUserMissionModelList[i].CreateRewardList();
				for (int j = 0; j < rewardModelList.Count; j++)
				{
					var	reward = rewardModelList[j];
					var num = 0;
					switch (reward.Type)
					{
						case RewardType.Card:
							cardIdToNumMap[reward.RewardId] += reward.RewardNum;
							num = cardIdToNumMap[reward.RewardId];
							break;
						case RewardType.Dust:
							dustNum					+= reward.RewardNum;
							num = dustNum;
							break;
						case RewardType.Gem:
							gemNum					+= reward.RewardNum;
							num = gemNum;
							break;
						case RewardType.Coin:
							coinNum					+= reward.RewardNum;
							num = coinNum;
							break;
						case RewardType.ArenaChip:
							arenaChipNum += reward.RewardNum;
							num = arenaChipNum;
							break;
						case RewardType.Ticket:
							ticketIdToNumMap[reward.RewardId] += reward.RewardNum;
							num = ticketIdToNumMap[reward.RewardId];
							break;
						default:
							break;
					}
					AnalysisLogManager.Enqueue(AnalysisLog_GET_ITEM.Create(reward, mm.ID, num));
				}
			}
		}

		/// <summary>
		/// Queues one mission log per claimed mission, after the item-gain logs.
		/// </summary>
		private void _EnqueueMissionLog(List<UserMissionModel> clearedUserMissionModelList)
		{
			// ミッションログ
			for (int i = 0; i < clearedUserMissionModelList.Count; i++)
			{
					AnalysisLogManager.Enqueue(AnalysisLog_MISSION.Create(_clearedUserMissionModelList[i].MissionModel));

			}
		}
	}
}
