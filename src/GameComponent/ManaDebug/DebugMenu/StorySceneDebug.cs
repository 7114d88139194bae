/*
 * Adds story-specific entries to the debug menu inherited from CommonSceneDebug. These entries
 * reset or clear story progress, jump to the latest playable stage list, show the induction modal
 * and its id, and override the current time. SetupDebugData loads world names and the induction
 * modal repository, and SetupDebugMenu registers its buttons after the base ones. _debugState
 * switches the menu between the normal item list and a world list drawn through _DrawScrollView.
 * In that list, selected world IDs collect in _clearWorldIdList until a header button writes
 * Cleared progress for them in one StorableDaoTransaction commit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MIDEFEN.Repository;
using Mana.GameComponent.Common;
using Mana.GameComponent.Story.Controller;
using Mana.Framework.UI;
using Mana.Framework.Exception;
using Mana.Framework.GameComponent;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Model.Profile;
using Mana.Model.SceneParameter;
using Mana.Model.Story;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;
using Mana.Service.Story;
using UniRx;
using UnityEngine;

namespace Mana.GameComponent.ManaDebug.DebugMenu
{
	/// <summary>
	/// ストーリーシーンのデバッグメニューです
	/// </summary>
	public class StorySceneDebug : CommonSceneDebug
	{
		/// <summary>
		/// ストーリー専用のデバッグステータス
		/// </summary>
		private enum StoryDebugState
		{
			/// <summary>
			/// 通常状態
			/// </summary>
			None,
			/// <summary>
			/// ワールドリスト
			/// </summary>
			WorldSelect

		}

		/// <summary>
		/// None draws the regular menu; WorldSelect draws the world list instead, until its Back
		/// button resets this field.
		/// </summary>
		private StoryDebugState _debugState;
		
		/// <summary>
		/// ストーリー専用のインダクションモーダルリポジトリ
		/// </summary>
		private InductionModalRepository _inductionModalRepository;

		/// <summary>
		/// ワールド名一覧
		/// </summary>
		private string[] _worldNameArray = new string[0];

		/// <summary>
		/// クリア対象のワールドIDリスト
		/// </summary>
		private List<uint> _clearWorldIdList = new List<uint>();


		//初期化処理
		protected override void  SetupDebugData()
		{
			base.SetupDebugData();

			StoryWorldRepository repo = new StoryWorldRepository(MasterContextMap.Default);

			// Entries are formatted as ID:Name, for example 3:Forest; _DrawWorldList later
			// recovers the ID by splitting on ':' and parsing the first part.
			_worldNameArray = repo.CreateAll()
				.Select(world => world.ID + ":" + world.Name)
				.ToArray();

			_inductionModalRepository = new InductionModalRepository
				(MasterContextMap.Default);
		}

		//デバッグメニューの設定
		protected override void SetupDebugMenu()
		{
			base.SetupDebugMenu();

			AddLabel("Story Menu");

			// Closes the menu, which re-enables the EventSystem, then removes all progress and
			// loads the Story scene.
			AddButton("Reset Progress", () =>
			{
				SwitchDebugWindow(false);
				_RemoveAllStoryProgress();

				SceneSwitcher.SwitchScene(Scenes.Story);
			});

			AddButton("Clear\nAll World",() =>
			{
				SwitchDebugWindow(false);
				_ClearAllStoryProgress();

				SceneSwitcher.SwitchScene(Scenes.Story);
			});

			// Does not close the menu: clearing the selection and switching state makes the next
			// OnGUI draw the world list.
			AddButton("Clear\nSpecific World",() =>
			{
				//クリアワールドリストの初期化
				_clearWorldIdList.Clear();

				//ワールド選択状態に移行する
				_debugState = StoryDebugState.WorldSelect;
			});

			AddButton("Last\nStage List", () =>
			{
				//ストーリーステージの取得を試みる
				StoryStage lastStage = _GetLastStoryStage();
				// If no playable stage is found, the button does nothing and the menu stays open.
				if (lastStage != null)
				{
					//ステージが取得出来たらストーリーシーンへ移行する
					StorySceneParam param = new StorySceneParam(StorySceneParam.SceneType.StageSelect, lastStage);
					SceneSwitcher.SwitchScene(Scenes.Story, param);
				}
			});

			AddLabel("Induction");

			AddButton("Show Modal",() =>
			{
				//デバッグウィンドウを閉じる
				SwitchDebugWindow(false);

				//急募ボタンを表示する
				_ShowInductionModal();
			});

			AddButton("Show\nInductionId", () =>
			{
				SwitchDebugWindow(false);
				_ShowInductionId();
			});

			AddLabel("Debug Current Time");
			// The field is pre-filled with a sample time and parsed with DateTime.TryParse; an
			// empty or unparsable value shows a toast and leaves the menu open.
			AddInputField("Set", input =>
			{
				if (string.IsNullOrEmpty(input))
				{
					Toast.Show("Error: デバッグ時間に値が入力されていません");
					return;
				}
				DateTime time = DateTime.Now;
				if (!DateTime.TryParse(input, out time))
				{
					Toast.Show("Error: デバッグ時間のフォーマットが正しくありません");
					return;
				}

				SwitchDebugWindow(false);
				GameSingleton<TimeManager>.Instance.SetCurrentTimeForDebug(time);
			}, "2017/01/19 12:30:00");
			AddButton("Reset", () =>
			{
				// Passes null instead of a time and leaves the menu open.
				GameSingleton<TimeManager>.Instance.SetCurrentTimeForDebug(null);
			});
		}

		//デバッグメニューの書き出し
		protected override void _DrawDebugMenuOnGUI()
		{
			// Any state other than WorldSelect falls to the default branch and draws the base
			// menu.
			switch (_debugState)
			{
				//通常状態
				default:
					base._DrawDebugMenuOnGUI();
					break;

				//ワールド選択状態
				case StoryDebugState.WorldSelect:
					_DrawWorldList(() => { _debugState = StoryDebugState.None; });
					break;
			}

		}

		//ワールドリストの書き出し
		private void _DrawWorldList(Action backCallback)
		{
			_DrawScrollView(_worldNameArray, index =>
			{
				//無駄な確認
				if (index < 0 || index >= _worldNameArray.Length)
				{
					return;
				}

				//":"を区切り文字でワールドID部分を抜き出す
				string worldInfo = _worldNameArray[index];
				// uint.Parse takes the text before the first ':', so 12:Sea gives 12. Repeated
				// picks are skipped, so the list holds each chosen world once, in selection order.
				uint worldId = uint.Parse(worldInfo.Split(':')[0]);

				//クリア対象のワールドIDが存在しないなら追加する
				if (!_clearWorldIdList.Contains(worldId))
				{
					_clearWorldIdList.Add(worldId);
				}
			}, backCallback);
		}

		//スクロールヘッダーの書き出し
		protected override void _DrawScrollHeader()
		{
			switch (_debugState)
			{
				//ワールドリスト
				case StoryDebugState.WorldSelect:
					// Both buttons are twice the normal width. They close the menu and write
					// progress for the worlds selected so far.
					if (_DrawButton("Clear\nAll Stage", _buttonW * 2, _buttonH))
					{
						SwitchDebugWindow(false);
						_ClearWorldProgress(_clearWorldIdList);
					}

					if (_DrawButton("Clear\nExcept Last Stage", _buttonW * 2, _buttonH))
					{
						SwitchDebugWindow(false);
						_ClearWorldProgress(_clearWorldIdList, true);
					}

					// Shows the selected IDs as one comma-separated line, for example 3, 7.
					string selectedWorld = string.Join(", ", _clearWorldIdList.Select(id => id.ToString()).ToArray());
					_DrawLabel(selectedWorld);
					break;
			}
		}

		//シーン移動時に発生する全ストーリー進捗のリムーブ
		private void _RemoveAllStoryProgress()
		{
			UserStoryProgressRepository userStoryProgressRepository
				= new UserStoryProgressRepository();

			StorableDaoTransaction tx = new StorableDaoTransaction();

			// RemoveAll is queued on the transaction and only written by Commit.
			userStoryProgressRepository.RemoveAll(tx);

			// Commit errors pass through RethrowIfSakashoException and ShowDialogIfGameException
			// with a Retry dialog; this method does not subscribe to the result.
			tx.Commit().RethrowIfSakashoException()
				.ShowDialogIfGameException(ExceptionDialogType.Retry);
		}

		//選択中のワールドの進捗クリア
		private void _ClearWorldProgress(List<uint> worldIdList, bool exceptLastStage = false)
		{
			UserStoryProgressRepository userStoryProgressRepository
				= new UserStoryProgressRepository();

			StorableDaoTransaction tx = new StorableDaoTransaction();

			//アパート未所持デバッグのためにNowが使えないのでサーバータイムが入力される
			DateTime now = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();

			// Stages come from master data for the current JST time. With exceptLastStage the loop
			// stops one short, so 5 stages give 4 Cleared records and no world record.
			foreach (uint worldId in worldIdList)
			{
				//ワールドをクリアに切り替える場合はワールド内の全ステージをクリアに切り替える
				List<StoryStageModel> stageList = new StoryStageRepository(MasterContextMap.Default)
					.CreateByWorldId(worldId, now);

				//stageList内の中から末尾となるstageを除外した回数分Storeを行う
				for (int i = 0, num = exceptLastStage ? stageList.Count - 1 : stageList.Count; i < num; i++)
				{
					StoryStageModel model = stageList[i];
					UserStoryProgressModel user = new UserStoryProgressModel
						(0, model.ID, StoryTargetType.Stage, StoryProgress.Cleared);

					//tx内で準備しておき
					userStoryProgressRepository.Store(user, tx);
				}

				// The world itself is marked Cleared only when every stage was, which keeps world
				// and stage progress consistent.
				if (!exceptLastStage)
				{
					StoryWorldModel model = new StoryWorldRepository(MasterContextMap.Default).CreateById(worldId);
					UserStoryProgressModel user = new UserStoryProgressModel
						(0, model.ID, StoryTargetType.World, StoryProgress.Cleared);

					//「末尾となるStage」へチェックを入れない際には付随する情報のWorldへのチェックも
					//入れないようにすることでプレイヤーデータとの整合性とストーリー画面でのチェックマーク表示を保つ
					userStoryProgressRepository.Store(user, tx);
				}
			}

			//txに積み上げた情報をまとめて書き込む
			tx.Commit().RethrowIfSakashoException()
				.ShowDialogIfGameException(ExceptionDialogType.Retry)
				.Subscribe(_ => SceneSwitcher.SwitchScene(Scenes.Story));
		}

		//全ストーリー進捗のクリア
		private void _ClearAllStoryProgress()
		{
			UserStoryProgressRepository userStoryProgressRepository
				= new UserStoryProgressRepository();

			StorableDaoTransaction tx = new StorableDaoTransaction();

			// Every stage and every world in master data is stored as Cleared, with no time
			// filter, in one transaction.
			List<StoryStageModel> stageList = new StoryStageRepository(MasterContextMap.Default).CreateAll();
			stageList.ForEach(a =>
			{
				UserStoryProgressModel user = new UserStoryProgressModel
					(0, a.ID, StoryTargetType.Stage, StoryProgress.Cleared);

				userStoryProgressRepository.Store(user, tx);
			});

			List<StoryWorldModel> worldList = new StoryWorldRepository(MasterContextMap.Default).CreateAll();
			worldList.ForEach(a =>
			{
				UserStoryProgressModel user = new UserStoryProgressModel
					(0, a.ID, StoryTargetType.World, StoryProgress.Cleared);

				userStoryProgressRepository.Store(user, tx);
			});
			
			// Unlike _ClearWorldProgress, this method leaves the scene switch to its caller.
			tx.Commit().RethrowIfSakashoException()
				.ShowDialogIfGameException(ExceptionDialogType.Retry);
		}

		//最後までクリアしたストーリーのステージ取得
		private StoryStage _GetLastStoryStage()
		{
			// Episodes and stages are filtered by the JST time from TimeManager.
			DateTime now = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();

			//StoryListServiceを生成し
			StoryListService service = new StoryListService();

			//条件を満たしたエピソードリストからストーリーのステージを取得を試みる
			StoryEpisode lastEpisode = service.CreatePlayableEpisodeList(now).LastOrDefault();
			// Takes the last playable episode, then its last world, then that world's last
			// playable stage; an empty result at any step returns null.
			if (lastEpisode != null)
			{
				StoryWorld lastWorld = lastEpisode.WorldList.LastOrDefault();
				if (lastWorld != null)
				{
					//取得したワールドからストーリーステージを取得
					uint worldId = lastWorld.WorldModel.ID;
					return service.CreatePlayableStageList(worldId, now).LastOrDefault();
				}
			}
			return null;
		}

		//インダクションモーダルの表示
		private void _ShowInductionModal()
		{
			//インダクションモーダルは一つしか存在しない情報をデバッグ用に取得し
			InductionModalModel model = _inductionModalRepository.CreateAll().FirstOrDefault();
			// Takes the first master record; when there is none, a toast reports the empty master
			// table.
			if (model == null)
			{
				Toast.Show("InductionModalMasterに値が設定されていません");
			}

			SceneSingleton<StorySceneController>.Instance
				.InductionModalController.ShowModalWindow(model);
		}

		private void _ShowInductionId()
		{
			// _userProfileService comes from CommonSceneDebug. The toast shows the current
			// profile's StoryInductionId.
			UserProfile user = _userProfileService.CreateCurrentUserProfile();
			Toast.Show("InductionId = " + user.UserProfileModel.StoryInductionId);
		}
	}
}
