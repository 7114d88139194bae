/*
 * Shows the result of a cleared story stage. Show stores the stage and result and, when both the
 * stage and the reward list are given, appends a world-release reward and, on a first clear with
 * an info title set, a description reward built from the stage's info text and thumbnail sprite. A
 * non-empty list is shown in an achievement window spawned under this modal's parent, whose finish
 * raises onBackClicked; otherwise onBackClicked is raised at once.
 */
using System;
using System.Collections.Generic;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.Model.Reward;
using Mana.Model.Story;
using UnityEngine;
using UniRx;
using Mana.Resource;
using Mana.GameComponent.Achivement.UI;

#region Namespace Mana.GameComponent.Scenario.UI.Result

namespace Mana.GameComponent.Scenario.UI.Result
{
	public class StoryScenarioResultModal : ModalWindow
	{
		/**
		 * サブモーダル
		 */
		private Queue<ModalWindow> _subModalQueue = new Queue<ModalWindow>();

		/**
		 * アイテムの報酬表示部分
		 */
		[SerializeField]
		private GameObject _getItemRewardPrefab;

		/**
		 * カードの報酬表示部分
		 */
		[SerializeField]
		private GameObject _getCardRewardPrefab;
		
		/**
		 * ワールド解放
		 */
		[SerializeField]
		private GameObject _releaseWorldPrefab;

		/**
		 * ステージ情報
		 */
		private StoryStage _stage;

		private StoryResult _storyResult;

		/**
		 * 戻るボタンがクリックされた時のデリゲート
		 */
		public event Action<StoryStage, StoryResult> onBackClicked = (a, b) => {};

		/**
		 * 報酬獲得
		 */
		[SerializeField]
		private GameObject _achievementWindowPrefab;
		
		private AchievedWindow _achievementWindow;

		/**
		 * 表示
		 */
		public void Show( StoryStage storyStage, StoryResult storyResult, List<RewardModel> givenRewardList ) {
			_stage = storyStage;
			_storyResult = storyResult;

			// Appending changes the caller's list in place; a null stage or list skips the rewards
			// and goes straight to onBackClicked.
			if (_stage != null && givenRewardList != null) {
				if (storyResult.HasReleaseWorld()) {
					givenRewardList.Add(RewardModel.CreateWorldReward(storyResult.GetFirstReleaseWorldId(), 0));
				}

				//初クリアの場合だけ、ミッション解禁の案内を表示する
				if( storyResult.IsStageFirstCleared ) {
					//案内文
					string infoTitle = _stage.StageModel.InfoTitle;
					// The info title decides whether a description reward is added; its sprite is
					// loaded as a localized tutorial texture named thumb_ followed by the stage's
					// InfoImageId.
					if (!string.IsNullOrEmpty(infoTitle)) {
						//説明文
						string infoDescription = _stage.StageModel.InfoDescription;
						//画像
						Sprite sprite = ResourceManager.Instance.LoadLocalizedSprite( ResourceManager.TextureType.Tutorial, "thumb_" + _stage.StageModel.InfoImageId);
						
						givenRewardList.Add( RewardModel.CreateDescriptionReward( infoTitle, infoDescription, sprite ) );
					}
				}
				
				if (givenRewardList.Count > 0) {
					_achievementWindow = CommonUITools.SpawnPrefab<AchievedWindow>( _achievementWindowPrefab, CachedTransform.parent, true );
					// onBackClicked fires only when the achievement window reports it has
					// finished, and the early return keeps it from also firing below.
					_achievementWindow.OnFinishedAsObservable.Subscribe(_ => onBackClicked(storyStage, storyResult));
					_achievementWindow.Show( AchievedWindow.AchiveType.StageClear,
					                         GameSingleton<LocalizationManager>.Instance.GetText("COMMON_ACHIVE_COMMENT", _stage.StageModel.Name), 
					                         givenRewardList, null, null, null );
					return;
				}
			}
			onBackClicked(storyStage, storyResult);
		}
	}
}
#endregion Namespace
