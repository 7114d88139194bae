/*
 * Fills and opens the story battle result modal, then uses the returned observable to tell the
 * caller when the result flow can move on. Show writes the stage's win or lose text and speaker
 * portrait. It turns a world release and a first-clear stage note into extra reward entries. If
 * any rewards exist, it opens an achievement window whose finish signals readiness; otherwise
 * readiness is signalled when the modal opens. ShowConfirm later reveals a button area, and both
 * the back and retry clicks end in onBackClicked with the stage, the result and a retry flag.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using UniRx;

using Mana.Framework;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Achivement.UI;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.Sound;
using Mana.Library;
using Mana.Library.Animation;
using Mana.Model.Card;
using Mana.Model.Story;
using Mana.Model.Reward;
using Mana.Resource;


namespace Mana.GameComponent.Battle.UI.Result {
	using AchiveType = AchievedWindow.AchiveType;

	public class StoryBattleResultModal : AbstractBattleResultModal {
		[SerializeField]
		private Text _titleText;

		[SerializeField]
		private Text _resultText;

		[SerializeField]
		private RawImage _speakerImage;

		[SerializeField]
		private GameObject _presentTextObject;

		[SerializeField]
		private AnimatorHandler _winConfirmAreaHandler;
		[SerializeField]
		private AnimatorHandler _loseConfirmAreaHandler;

		//シーンからセットする
		[SerializeField]
		private GameObject _getItemRewardPrefab;
		[SerializeField]
		private GameObject _getCardRewardPrefab;
		[SerializeField]
		private GameObject _releaseWorldPrefab;

		private bool _isInitialized = false;

		private bool _isWon = false;
		private StoryStage _stage = null;

		//勝利演出関連
		[SerializeField]
		private GameObject _achievementWindowPrefab;
		private AchievedWindow _achievementWindow;


		/// <summary>
		/// The arguments are the stage, whether the battle was won, and whether retry was chosen;
		/// the empty default delegate lets the event be raised with no subscribers.
		/// </summary>
		public event Action<StoryStage, bool, bool> onBackClicked = delegate { };

		public IObservable<Unit> Show(bool isWon, StoryStage stage, StoryResult storyResult, List<RewardModel> givenRewardList, List<uint> newCardIdList = null) {
			if(!_isInitialized) {
				_isInitialized = true;
			}

			_isWon = isWon;
			_stage = stage;

			if(givenRewardList == null) {
				// A list passed by the caller is appended to in place, so that list gains the
				// world and description entries.
				givenRewardList = new List<RewardModel>();
			}

			if(_stage != null) {
				_SetStage();

			// storyResult is read only inside this branch, so it is touched only when a stage is
			// given.
			if(storyResult.HasReleaseWorld()) {
					givenRewardList.Add(RewardModel.CreateWorldReward(storyResult.GetFirstReleaseWorldId(), 0));
				}

				if(storyResult.IsStageFirstCleared) {
					string tilteText = _stage.StageModel.InfoTitle;

					// A first clear adds a description reward only when the stage defines an info
					// title; its icon is the localized tutorial sprite named from the stage's info
					// image id.
					if(!string.IsNullOrEmpty(tilteText)) {
						string descriptionText = _stage.StageModel.InfoDescription;
						Sprite iconSprite = ResourceManager.Instance.LoadLocalizedSprite(ResourceManager.TextureType.Tutorial, "thumb_" + _stage.StageModel.InfoImageId);

						givenRewardList.Add(RewardModel.CreateDescriptionReward(tilteText, descriptionText, iconSprite));
					}
				}

				if(givenRewardList.Count > 0) {
					// The window is spawned beside the modal, under the same parent, not inside
					// it.
					_achievementWindow = CommonUITools.SpawnPrefab<AchievedWindow>(_achievementWindowPrefab, CachedTransform.parent);

					_achievementWindow.OnFinishedAsObservable.Subscribe(_ => {
						_onReadyToResultEndSubject.OnNext(Unit.Default);
					});

					_achievementWindow.Show(
						AchiveType.StageClear,
						GameSingleton<LocalizationManager>.Instance.GetText("COMMON_ACHIVE_COMMENT", _stage.StageModel.Name),
						givenRewardList,
						newCardIdList: newCardIdList
					);
				} else {
					// With no rewards to show, readiness fires as soon as the modal has opened.
					onOpened += () => _onReadyToResultEndSubject.OnNext(Unit.Default);
				}
			} else {
				onOpened += () => _onReadyToResultEndSubject.OnNext(Unit.Default);
			}

			base.Show();
			// Subscribers get one value, either when the achievement window finishes or when the
			// modal opens, depending on the branch taken above.
			return OnReadyToResultEndObservable;
		}

		private void _SetStage() {
			_titleText.text = _stage.StageModel.Name;

			// The present text is shown only after a win.
			_presentTextObject.SetActive(_isWon);

			if(_isWon) {
				_speakerImage.texture = _GetSpeakerImage(_stage.StageModel.WinCharacterId);
				_resultText.text = _stage.StageModel.WinText;
			} else {
				_speakerImage.texture = _GetSpeakerImage(_stage.StageModel.LoseCharacterId);
				_resultText.text = _stage.StageModel.LoseText;
			}
		}

		public override void ShowConfirm() {
			// Registers ClickBackButton as the base back-key handler; ClickBackButton releases
			// that sequence number again.
			_backKeySeq = GameSingleton<BackKeyManager>.Instance.SetBaseBackKey(ClickBackButton);

			GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "af_btl_result_tapnext");

			DateTime nowDate = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();

			//リトライ可能かどうかで表示枠変更
			if(_stage != null &&
				DateTimeUtil.IsInPeriod(nowDate, _stage.EpisodeModel.StartDate, _stage.EpisodeModel.EndDate, "yyyy/MM/dd HH:mm:ss")) {

				// Within the episode's open period, the area matching the result is shown, win or
				// lose; outside that period, or with no stage, the win area is shown whatever the
				// result.
				AnimatorHandler handler = _isWon ? _winConfirmAreaHandler : _loseConfirmAreaHandler;
				handler.CachedGameObject.SetActive(true);
			} else {
				_winConfirmAreaHandler.CachedGameObject.SetActive(true);
			}
		}

		private Texture _GetSpeakerImage(uint characterId) {
			return ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.CharacterStage, characterId);
		}

		public void ClickBackButton() {
			GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);

			onBackClicked(_stage, _isWon, false);
		}

		public void ClickRetryButton() {
			// Unlike the back button, this leaves the back-key registration in place and passes
			// true as the retry flag.
			onBackClicked(_stage, _isWon, true);
		}
	}
}
