/*
 * Drives a toggleable config item. Turning it on swaps its icon for the back sprite, fades in a
 * white backdrop and plays the toggle animation forward; turning it off reverses each of these
 * steps. OnClickOutSide closes the item when it is on. A modal window in this namespace notifies
 * its close subscribers before it hides.
 */
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Library.Animation;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using DG.Tweening;

namespace Mana.GameComponent.MainMenu.UI
{
    public class HeadsUpModalWindow : ModalWindow
    {
        private Subject<Unit> _onCloseClickedSubject = new Subject<Unit>();
        /// <summary>
        /// Subscribers are notified before Hide runs.
        /// </summary>
        public virtual void OnCloseClicked()
        {
            _onCloseClickedSubject.OnNext(Unit.Default);
            Hide();
        }

        private Subject<Unit> _onNoClickedSubject = new Subject<Unit>();

        public IObservable<Unit> OnCloseObservable()
        {
            return _onCloseClickedSubject.AsObservable();
        }
    }

    public class ConfigItem : GameBehaviour
    {
        [SerializeField]
        private UIGameButton _infoButton;
        [SerializeField]
        private Animator _configItemAnimator;

        [SerializeField]
        private Sprite _pressedImage;
        [SerializeField]
        private Sprite _normalImage;

        [SerializeField]
        private Image _frameImage;
        [SerializeField]
        private Image _iconImage;
        [SerializeField]
        private Image _configBaseWhiteImage;
        [SerializeField]
        private float _configBaseWhiteFadeDuration = 0.5f;
        /// <summary>
        /// Alpha set on the image in the inspector. Start captures it before clearing the image,
        /// and it becomes the fade-in target.
        /// </summary>
        private float _originalConfigBaseWhiteAlpha;
        [SerializeField]
        private Ease _configBaseWhiteTweenEaseType;
        [SerializeField]
        private Sprite _iconSprite;
        [SerializeField]
        private Sprite _backButtonSprite;
        [SerializeField]
        private string _toggleAnimationName;
        [SerializeField]
        private Transform _innerParticleContainerTransform;
        [SerializeField]
        private Transform _outerParticleContainerTransform;

        private Toggle _toggle;
        private UIGameButton _configBaseWhiteButton;

        private void Start()
        {
            _toggle = GetComponent<Toggle>();
            _configBaseWhiteButton = _configBaseWhiteImage.GetComponent<UIGameButton>();

            // The backdrop starts white, fully transparent and inactive, so it neither shows nor
            // takes clicks until the item is first opened.
            _originalConfigBaseWhiteAlpha = _configBaseWhiteImage.color.a;
            _configBaseWhiteImage.color = new Color(1f, 1f, 1f, 0f);
            _configBaseWhiteImage.gameObject.SetActive(false); 

            // Endless linear spins around z: the inner container turns once every 3 seconds and
            // the outer once every 4.
            _innerParticleContainerTransform.DOLocalRotate(new Vector3(0f, 0f, -360f), 3f, RotateMode.LocalAxisAdd).SetLoops(-1).SetEase(Ease.Linear);
            _outerParticleContainerTransform.DOLocalRotate(new Vector3(0f, 0f, -360f), 4f, RotateMode.LocalAxisAdd).SetLoops(-1).SetEase(Ease.Linear);
        }

        public void OnToggle(bool isOn)
        {
            _iconImage.sprite = isOn ? _backButtonSprite : _iconSprite;

            if(isOn)
            {
                // The backdrop is activated when the fade starts, so it is visible while fading
                // in.
                _configBaseWhiteImage.DOFade(_originalConfigBaseWhiteAlpha, _configBaseWhiteFadeDuration)
                    .SetEase(_configBaseWhiteTweenEaseType)
                    .OnStart(() =>
                    {
                        _toggleConfigBaseWhiteImage(true);
                    });

                // Plays from time 0 at normal speed.
                _configItemAnimator.speed = 1f;
                AnimatorHandler.EnableAnimator(_configItemAnimator, true);
                _configItemAnimator.Play(_toggleAnimationName, 0, 0f);
                _infoButton.image.color = Color.clear;
            }
            else
            {
                // The backdrop stays active until the fade-out completes and is deactivated only
                // then.
                _configBaseWhiteImage.DOFade(0f, _configBaseWhiteFadeDuration)
                    .SetEase(_configBaseWhiteTweenEaseType)
                    .OnComplete(()=>
                    {
                        _toggleConfigBaseWhiteImage(false);
                    });

                // Starting at normalized time 1 with speed -2 plays the same clip backwards at
                // double speed; for example, a 1-second clip closes in 0.5 seconds.
                _configItemAnimator.speed = -2f;
                AnimatorHandler.EnableAnimator(_configItemAnimator, true);
                _configItemAnimator.Play(_toggleAnimationName, 0, 1f);
                _infoButton.image.color = Color.white;
            }
        }

        public void OnClickOutSide()
        {
            if (!_toggle.isOn)
            {
                return;
            }

            // OnToggle is called directly, so the visuals close along with the toggle state.
            _toggle.isOn = false;
            OnToggle(false);
        }

        /// <summary>
        /// Visibility and button interactivity change together, so the backdrop accepts clicks only
        /// while it is shown.
        /// </summary>
        private void _toggleConfigBaseWhiteImage(bool isActive)
        {
            _configBaseWhiteImage.gameObject.SetActive(isActive);

            _configBaseWhiteButton.interactable = isActive;
        }
    }
}
