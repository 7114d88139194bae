/*
 * Coordinates the arena landing screen. Open fills in the reward banner and the currency counts.
 * It then shows either the in-challenge panel with retire and point display or the entry panel,
 * depending on whether a challenge is entered. Clicks from both panels and from this screen's own
 * buttons are raised again as events for an outer controller. After the main timeline plays,
 * queued steps run in order, with the point effect first and onAnimationEnd last. Close hides
 * whichever panel Open chose and plays an Out animation, unless PlayEntryEffect has already faded
 * the UI.
 */
namespace Mana.GameComponent.Arena.UI.Landing
{
    using System;
    using Mana.GameComponent.Common;
    using Mana.GameComponent.Common.UI;
    using Mana.Library;
    using Mana.Library.Animation;
    using Mana.Model.Arena;
    using Mana.Model.MasterData;
    using Mana.Model.PlayerData;
    using Mana.Model.Profile;
    using Mana.Resource;
    using UnityEngine;
    using UnityEngine.UI;

    public class ArenaLandingContainer : GameBehaviour
    {
        #region Attribute

        [SerializeField]
        private AnimatorHandler _animatorHandler;

        [SerializeField]
        private ArenaLandingCloseContainer _arenaLandingCloseContainer;

        [SerializeField]
        private ArenaLandingOpenContainer _arenaLandingOpenContainer;

        [SerializeField]
        private RawImage _arenaRewardBannerRawImage;

        [SerializeField]
        private Text _gemNumText;

        [SerializeField]
        private Text _arenaChipNumText;

        [SerializeField]
        private GameObject _retireButtonContainerGameObject;

        [SerializeField]
        private Transform _effectParentTransform;

        [SerializeField]
        private GameObject _arenaDoorOpenPrefab;

        /// <summary>
        /// Reward banner ID used when there is no banner model or when no localized texture exists
        /// for the banner's ID.
        /// </summary>
        private static readonly string _COMMON_ARENA_REWARD_IMAGE_ID_STR = "common";

        /// <summary>
        /// Set by Open to close whichever panel it showed, so Close must not be called before Open.
        /// </summary>
        private Action _onClosed;
        /// <summary>
        /// True after Open; PlayEntryEffect clears it so that Close skips the Out animation once
        /// the entry effect has run.
        /// </summary>
        private bool _shouldPlayCloseAnimation;

        #endregion


        #region Property

        public event Action onEnterByGemButtonClicked = () => {};
        public event Action onEnterByArenaChipButtonClicked = () => {};
        public event Action onBattleStartButtonClicked = () => {};
        public event Action onDeckDetailButtonClicked = () => {};
        public event Action onArenaRewardButtonClicked = () => {};
        public event Action onArenaExplainSelectButtonClicked = () => {};
        public event Action onArenaChipButtonClicked = () => {};
        public event Action onGemButtonClicked = () => {};
        public event Action onTokushohoButtonClicked = () => {};
        public event Action onRetireButtonClicked = () => {};

        #endregion


        #region Public Method

        public void Initialize()
        {
            // Only forwards panel clicks; calling Initialize twice would raise each outer event
            // twice.
            _arenaLandingCloseContainer.onEnterByGemButtonClicked += _OnEnterByGemButtonClicked;
            _arenaLandingCloseContainer.onEnterByArenaChipButtonClicked += _OnEnterByArenaChipButtonClicked;

            _arenaLandingOpenContainer.onBattleStartButtonClicked += _OnBattleStartButtonClicked;
            _arenaLandingOpenContainer.onDeckDetailButtonClicked += _OnDeckDetailButtonClicked;
        }

        public void Open(
            UserArenaChallengeModel userArenaChallengeModel,
            UserProfile userProfile,
            UserVirtualCurrencyModel userVirtualCurrencyModel,
            BannerModel bannerModel,
            ArenaPointTransition arenaPointTransition,
            Action onAnimationEnd = null)
        {
            // Reset on every Open, so an earlier entry effect does not suppress the next Out
            // animation.
            _shouldPlayCloseAnimation = true;

            ActionSequencer actionSequencer = new ActionSequencer();

            // For example, a banner with ID 12 looks up texture "12", and a null banner looks up
            // "common".
            string arenaRewardImageIdStr = bannerModel == null ? _COMMON_ARENA_REWARD_IMAGE_ID_STR : bannerModel.ID.ToString();
            Texture arenaRewardImage =  ResourceManager.Instance.LoadLocalizedTexture<Texture>(ResourceManager.TextureType.ArenaReward, arenaRewardImageIdStr);
            // A banner with no localized texture falls back to the common reward image.
            if (arenaRewardImage == null)
            {
                arenaRewardImageIdStr = _COMMON_ARENA_REWARD_IMAGE_ID_STR;
                arenaRewardImage = ResourceManager.Instance.LoadLocalizedTexture<Texture>(ResourceManager.TextureType.ArenaReward, arenaRewardImageIdStr);
            }

            SetArenaChipNum(userProfile.UserProfileModel.ArenaChipNum);
            // A missing currency model shows 0; otherwise N0 prints the balance with the culture's
            // group separators and no decimals.
            _gemNumText.text = userVirtualCurrencyModel == null ? "0" : userVirtualCurrencyModel.Balance.ToString("N0");
            _arenaRewardBannerRawImage.texture = arenaRewardImage;

            // 挑戦中(Open)か、挑戦していない(Close)か
            bool isPlayingChallenge = userArenaChallengeModel != null && userArenaChallengeModel.IsEntered;
            // A null challenge model counts as not entered.
            if (isPlayingChallenge)
            {
                _retireButtonContainerGameObject.SetActive(true);
                _onClosed = () => _arenaLandingOpenContainer.Close();

                // 開始ボタンとデッキ編成ボタン、直近の挑戦に対するポイントを表示
                _arenaLandingOpenContainer.Open(arenaPointTransition);
                // The point effect is only queued here; it runs once the main timeline's Play
                // callback starts the sequencer.
                actionSequencer.AddSequence(onNext => _arenaLandingOpenContainer.PlayPointEffect(arenaPointTransition, onNext));
            }
            else
            {
                _retireButtonContainerGameObject.SetActive(false);
                _onClosed = () => _arenaLandingCloseContainer.Close();

                // 参加ボタンを表示
                _arenaLandingCloseContainer.Open(userProfile.UserProfileModel.ArenaChipNum);
            }

            // The root is activated before Play so that its animator can run.
            CachedGameObject.SetActive(true);

            // 最後にコンテンツをタップ出来るようにするのを入れる
            actionSequencer.AddSequence(_ => CallbackUtil.Run(onAnimationEnd));

            // The timeline name follows the same branch, and no queued step, onAnimationEnd
            // included, runs before the timeline calls back.
            string animationNameStr = isPlayingChallenge ? "LandingOpenMainTimeline" : "LandingCloseMainTimeline";
            _animatorHandler.Play(animationNameStr, () => { actionSequencer.Execute(); });
        }

        public void Close(Action onAnimationEnd = null)
        {
            _onClosed();

            if (_shouldPlayCloseAnimation)
            {
                _animatorHandler.Play("Out", onAnimationEnd);
            }
            else
            {
                CallbackUtil.Run(onAnimationEnd);
            }
        }

        public void SetArenaChipNum(int arenaChipNum)
        {
            // For example, 12345 is shown as 12,345 under an English culture.
            _arenaChipNumText.text = arenaChipNum.ToString("N0");
        }

        public void SetGemEntryFee(int gemEntryFee)
        {
            _arenaLandingCloseContainer.SetGemEntryFee(gemEntryFee);
        }

        public void PlayEntryEffect(Action onNext)
        {
            _shouldPlayCloseAnimation = false;

            // Fades the landing UI first, then spawns the door-open prefab under the effect
            // parent. The first callback of its animation continues with onNext, and the second
            // destroys the spawned effect.
            _animatorHandler.PlayWithNext("FadeOutUI", () =>
            {
                var arenaDoorOpenAnimatorHandler = CommonUITools.SpawnPrefab<AnimatorHandler>(_arenaDoorOpenPrefab, _effectParentTransform);
                arenaDoorOpenAnimatorHandler.PlayWithNext("ArenaDoorOpen", () => { onNext(); }, () => { Destroy(arenaDoorOpenAnimatorHandler.CachedGameObject); });
            });
        }

        public void OnArenaRewardButtonClicked()
        {
            onArenaRewardButtonClicked();
        }

        public void OnArenaChipButtonClicked()
        {
            onArenaChipButtonClicked();
        }

        public void OnGemButtonClicked()
        {
            onGemButtonClicked();
        }

        public void OnTokushohoButtonClicked()
        {
            onTokushohoButtonClicked();
        }

        public void OnRetireButtonClicked()
        {
            onRetireButtonClicked();
        }

        public void OnArenaExplainSelectButtonClicked()
        {
            onArenaExplainSelectButtonClicked();
        }


        #endregion


        #region Private Method

        private void _OnEnterByGemButtonClicked()
        {
            onEnterByGemButtonClicked();
        }

        private void _OnEnterByArenaChipButtonClicked()
        {
            onEnterByArenaChipButtonClicked();
        }

        private void _OnBattleStartButtonClicked()
        {
            onBattleStartButtonClicked();
        }

        private void _OnDeckDetailButtonClicked()
        {
            onDeckDetailButtonClicked();
        }

        #endregion
    }
}
