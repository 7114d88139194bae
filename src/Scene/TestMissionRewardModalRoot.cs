/*
 * Spawns an achievement window to preview rewards for a mission clear or a stage clear, chosen by
 * _achiveType. Start creates four managers as singletons. ShowModal replaces any earlier window
 * and builds a reward list from mock master data. It then shows the list with a localized comment
 * formatted with the mission or stage name.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent;
using Mana.GameComponent.Achievement;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Achivement.UI;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.Model.MasterData;
using Mana.Model.Mission;
using Mana.Model.PlayerData;
using Mana.Model.Reward;
using Mana.Model.Story;
using Mana.Repository;
using Mana.Repository.MasterData.Mock;
using UnityEngine;

namespace Mana.Scene {
	public class TestMissionRewardModalRoot : GameBehaviour {
		[SerializeField]
		private GameObject _achievedWindowPrefab;

		[SerializeField]
		private AchievedWindow.AchiveType _achiveType;

		private AchievedWindow _currentWindow;

		/// <summary>
		/// These IDs are looked up in mock master data or put straight into reward entries, and the
		/// inspector can override the defaults.
		/// </summary>
		[SerializeField]
		private uint _missionID = 10001;
		[SerializeField]
		private uint _cardID = 1230040;
		[SerializeField]
		private uint _stageID = 9001201;
		[SerializeField]
		private uint _guardianID = 202;
		[SerializeField]
		private uint _titleID = 10010;

		void Start()
		{
			GameSingleton<LocalizationManager>.CreateInstance();
			GameSingleton<TouchGuardManager>.CreateInstance();
			GameSingleton<BackKeyManager>.CreateInstance();
			GameSingleton<AchievementManager>.CreateInstance();
		}

		public void ShowModal() {
			if (_currentWindow != null) {
				// DestroyImmediate removes the old window within this call, before the new one is
				// spawned under the same transform.
				DestroyImmediate(_currentWindow.CachedGameObject);
			}

			_currentWindow = CommonUITools.SpawnPrefab<AchievedWindow>(_achievedWindowPrefab, CachedTransform);

			_currentWindow.Initialize();

			// The switch has only two cases, so for any other _achiveType the window gets an empty
			// name and an empty list.
			var name = string.Empty;
			var list = new System.Collections.Generic.List<RewardModel>();
			//-------------------  ミッション報酬確認
			switch(_achiveType) {
				case AchievedWindow.AchiveType.MissionClear: {
					var repo = new MockMissionRepository();
					repo.PutFixtures("MissionMaster");
					var model = repo.CreateById(_missionID);
					// Wraps the master row in a user mission marked Unlocked, so its title and
					// reward list can be read.
					var userModel = new UserMissionModel(0, model.ID, model, MissionStatus.Unlocked , 0, "1970/01/01 00:00:00");
					name = userModel.MissionModel.Title;
					list = userModel.CreateRewardList();
					// Rewards of five more types are appended after the mission's own rewards, so
					// one window shows card, guardian, title, coin and ticket entries together.
					list.Add(new RewardModel(RewardType.Card, _cardID , 1, RewardRouteType.Unknown, false));
					list.Add(new RewardModel(RewardType.Guardian	, _guardianID , 1, RewardRouteType.Unknown, false));
					list.Add(new RewardModel(RewardType.Title		, _titleID , 1, RewardRouteType.Unknown, false));
					list.Add(new RewardModel(RewardType.Coin		, 0 , 123, RewardRouteType.Unknown, false));
					list.Add(new RewardModel(RewardType.Ticket	, 1 , 5, RewardRouteType.Unknown, false));
					break;
				}
				//-------------------  ステージ報酬確認
				case AchievedWindow.AchiveType.StageClear: {
					var repo = new MockStoryStageRepository();
					repo.PutFixtures("StoryStageMaster");
					var model = repo.CreateById(_stageID);
					name = model.Name;
					// Only the master row is given; the other four StoryStage arguments are null,
					// and the list comes from CreateFirstRewardList.
					list = new StoryStage(model, null, null, null, null).CreateFirstRewardList();
					break;
				}
			}
			//-------------------  報酬タイトル確認
			var titleRepo = new MockTitleRepository();
			// The title master fixtures are loaded for both cases and handed to the window along
			// with a mock card repository.
			titleRepo.PutFixtures("TitleMaster");
			_currentWindow.Show(
				_achiveType,
				GameSingleton<LocalizationManager>.Instance.GetText("COMMON_ACHIVE_COMMENT", name),
				list,
				new MockCardInfoRepository(),
				titleRepo,
				null
				);
		}
	}
}
