/*
 * Drives the title screen panel: it shows the user id, version, inquiry badge and
 * language-specific logo, and plays fade and logo animations. Button clicks are passed on as
 * events to whoever subscribed. Awake caches the title animator, Initialize sets up the platform
 * area and ties the subscriptions to this object, and Show fills the panel and fades it in.
 */
using System;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.Modal;
using Mana.Library.Animation;
using Mana.Model.PlayerData;
using Mana.Service.Profile;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
namespace Mana.GameComponent.Title.Container
{
	public class TitleContainer : GameBehaviour
	{
		/// <summary>
		/// Animations are triggered by the enum names' ToString text, so these names must match the
		/// animator triggers.
		/// </summary>
		private enum TitleAnimationTrigger
		{
			FadeIn,
			FadeOut
		}
		private enum LogoAnimationTrigger
		{
			Play
		}
		[SerializeField]
		private Text _userIdText;
		[SerializeField]
		private Text _versionText;
		[SerializeField]
		private GameObject _inquiryResponseBadgeGameObject;
		[SerializeField]
		private AnimatorHandler _logoAnimatorHandler;
		[SerializeField]
		private Image _katakanaLogoTextImage;
		[SerializeField]
		private PlatformContainer _platformContainer;
		private CompositeDisposable _subscriptions = new CompositeDisposable();
		public event Action onStartButtonClicked = delegate
		{
		};
		public event Action onSupportButtonClicked = delegate
		{
		};
		public event Action onAchievementButtonClicked = delegate
		{
		};
		private AnimatorHandler _titleAnimatorHandler;
		/// <summary>
		/// Uses activeInHierarchy, so it is also false when a parent object is inactive.
		/// </summary>
		public bool IsOpened
		{
			get
			{
				return base.CachedGameObject.activeInHierarchy;
			}
		}
		private void Awake()
		{
			this._titleAnimatorHandler = base.GetComponent<AnimatorHandler>();
		}
		public void Initialize(ModalWindowManager modalWindowManager)
		{
			this._platformContainer.Initialize(modalWindowManager);
			// AddTo ties the subscriptions to this GameObject, so they are disposed when it is
			// destroyed.
			this._subscriptions.AddTo(this);
		}
		public void Show(UserProfileModel userProfileModel, bool isPlatformActivate)
		{
			this._platformContainer.CachedGameObject.SetActive(isPlatformActivate);
			base.CachedGameObject.SetActive(true);
			// Falls back to the login setting's player id when no profile is given.
			this._userIdText.text = ((userProfileModel == null) ? SakashoLoginSetting.PlayerId.ToString() : userProfileModel.SakashoUserId.ToString());
			this._versionText.text = Version.Organized;
			this.UpdateInquiryResponseCount(false);
			// The katakana logo text is shown only for Japanese.
			this._katakanaLogoTextImage.gameObject.SetActive(GameSingleton<LocalizationManager>.Instance.IsJapanese());
			// The logo animation is started from the callback given with the fade-in.
			this._titleAnimatorHandler.PlayWithNext(TitleContainer.TitleAnimationTrigger.FadeIn.ToString(), delegate
			{
				this._logoAnimatorHandler.Play(TitleContainer.LogoAnimationTrigger.Play.ToString(), false);
			}, null, false);
		}
		public void Hide()
		{
			base.CachedGameObject.SetActive(false);
		}
		/// <summary>
		/// Only plays the fade-out; the GameObject stays active, unlike Hide.
		/// </summary>
		public void HideWithAnimation(Action onAnimationEnd)
		{
			this._titleAnimatorHandler.Play(TitleContainer.TitleAnimationTrigger.FadeOut.ToString(), onAnimationEnd, false);
		}
		public void OnStartButtonClicked()
		{
			this.onStartButtonClicked();
		}
		public void UpdateInquiryResponseCount(bool shouldReload)
		{
			// Each call adds another subscription; the badge is shown only when the count is above
			// 0.
			PlayerGetCommonBadgeCountService playerGetCommonBadgeCountService = new PlayerGetCommonBadgeCountService();
			this._subscriptions.Add(playerGetCommonBadgeCountService.GetInquiriesBadgeCount(shouldReload).Subscribe(delegate(int num)
			{
				this._inquiryResponseBadgeGameObject.SetActive(num > 0);
			}));
		}
		public void OnSupportButtonClicked()
		{
			this.onSupportButtonClicked();
		}
	}
}
