/*
 * Shows sound-volume sliders, push-notification and broadcast toggles, and a two-step language
 * change. Each volume setter keeps the slider, GameAudioManager, SoundVolumeModel and mute icon in
 * step, and slider moves feed back through those setters. A language change goes from a pulldown
 * to a confirm window, then changes the language, unloads all master data and switches to the
 * PreProcess scene. Initialize must run first, because the setters write to _soundVolumeModel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UniRx;
using Mana.GameComponent.Common.UI;
using UnityEngine.UI;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.Sound;
using Mana.Model;
using System.Linq;
using Mana.GameComponent.Common;
using Mana.Framework.Exception;
using Mana.Resource;
using MIDEFEN.Repository;

namespace Mana.GameComponent.MainMenu.UI {
	public class PlayerSettingModalWindow : ModalWindow {
		/// <summary>
		/// The ordinal indexes _volumeMuteObject (BGM 0, SE 1, Voice 2), so that list needs three
		/// entries in this order.
		/// </summary>
		private enum VolumeType {
			BGM,
			SE,
			Voice
		}

		[SerializeField]
		private GameObject _changeLanguageModalWindowPrefab;
		[SerializeField]
		private GameObject _changeLanguageConfirmModalWindowPrefab;
		[SerializeField]
		private UnityEngine.UI.Slider _bgmVolumeSlider;
		[SerializeField]
		private UnityEngine.UI.Slider _seVolumeSlider;
		[SerializeField]
		private UnityEngine.UI.Slider _voiceVolumeSlider;
		[SerializeField]
		private List<GameObject> _volumeMuteObject;
		[SerializeField]
		private ToggleButton _notificationToggleButton;
		[SerializeField]
		private ToggleButton _broadcastToggleButton;
		[SerializeField]
		private GameObject _broadcastSection;


		/// <summary>
		/// Empty default handlers keep the delegates non-null. Initialize adds the delegate values
		/// these events hold at that moment to the toggles, so handlers subscribed after Initialize
		/// are not forwarded.
		/// </summary>
		public event Action<bool> onPushNotificationChanged = (_) => {};
		public event Action<bool> onBroadcastChanged = (_) => {};


		private PulldownYesOrNoModalWindow _changeLanguageModalWindow;
		private YesOrNoModalWindow _changeLanguageConfirmModalWindow;
		private IRollItemListCell _selectedLanguageCell;
		private Transform _screenModalCanvasTransform;
		private SoundVolumeModel _soundVolumeModel;

		public IObservable<float> BgmVolumeChangedAsObservable {
			get {
				return _bgmVolumeSlider.OnValueChangedAsObservable();
			}
		}

		/// <summary>
		/// Setting the slider value raises its change event only when the value differs. That event
		/// calls this setter again with the same value, which ends the loop. The mute icon shows
		/// only at exactly 0.
		/// </summary>
		public float BgmVolume {
			set {
				_bgmVolumeSlider.value = value;
				GameAudioManager.Instance.SetBgmVolume (value);
				_soundVolumeModel.BgmCurrent = value;
				_volumeMuteObject[(int)VolumeType.BGM].SetActive (value == 0 ? true : false);
			}
		}

		public IObservable<float> SeVolumeChangedAsObservable {
			get {
				return _seVolumeSlider.OnValueChangedAsObservable();
			}
		}

		public float SeVolume {
			set {
				_seVolumeSlider.value = value;
				GameAudioManager.Instance.SetSeVolume (value);
				_soundVolumeModel.SeCurrent = value;
				_volumeMuteObject[(int)VolumeType.SE].SetActive (value == 0 ? true : false);
			}
		}

		public IObservable<float> VoiceVolumeChangedAsObservable {
			get {
				return _voiceVolumeSlider.OnValueChangedAsObservable();
			}
		}

		public float VoiceVolume {
			set {
				_voiceVolumeSlider.value = value;
				GameAudioManager.Instance.SetVoiceVolume (value);
				_soundVolumeModel.VoiceCurrent = value;
				_volumeMuteObject[(int)VolumeType.Voice].SetActive (value == 0 ? true : false);
			}
		}



		public void Initialize(Transform screenModalCanvasTransform) {
			_soundVolumeModel = new SoundVolumeModel ();

			// These run before the subscriptions below exist, so loading the stored values does
			// not pass through the slider observables.
			BgmVolume = _soundVolumeModel.BgmCurrent;
			SeVolume = _soundVolumeModel.SeCurrent;
			VoiceVolume = _soundVolumeModel.VoiceCurrent;

			BgmVolumeChangedAsObservable.Subscribe (value => {
				BgmVolume = value;
			}).AddTo(this);

			SeVolumeChangedAsObservable.Subscribe (value => {
				SeVolume = value;
			}).AddTo(this);

			VoiceVolumeChangedAsObservable.Subscribe (value => {
				VoiceVolume = value;
			}).AddTo(this);

			_notificationToggleButton.onChanged += onPushNotificationChanged;
			var prefs = PreferenceAccessor.PreferenceAccessor.Instance;
			// Notifications default to on and broadcasting to off when no preference is stored.
			_notificationToggleButton.Initialize(prefs.GetBool(PlayerPreferenceKey.PushNotificationSettings.ToString(), true));
			// When the broadcasting API is unavailable, the section is hidden and the broadcast
			// event is never wired to the toggle.
			if (ReplayKitBridge.IsBroadcastingAPIAvailable) {
				_broadcastToggleButton.onChanged += onBroadcastChanged;
				_broadcastToggleButton.Initialize(prefs.GetBool(PlayerPreferenceKey.BroadcastMenuSettings.ToString(), false));
			} else {
				_broadcastSection.SetActive (false);
			}

			_screenModalCanvasTransform = screenModalCanvasTransform;
		}

		public void OnChangeLanguageButton ()
		{
			var current = LocalizationManager.Instance.CurrentLanguageId;
			// The pulldown is created once and reused; later presses only reset its selection to
			// the current language. Its options are the keys of ID_TO_TEXT_KEY.
			if (_changeLanguageModalWindow == null) {
				_changeLanguageModalWindow = CommonUITools.SpawnPrefab<PulldownYesOrNoModalWindow> (_changeLanguageModalWindowPrefab, _screenModalCanvasTransform, true);
				_changeLanguageModalWindow.Initialize (Config.Language.ID_TO_TEXT_KEY.Keys.ToArray (), current);
				// On Yes, the confirm window opens for the picked cell and then the pulldown
				// hides.
				_changeLanguageModalWindow.OnYesObservable()
					.Do(rollItemListCell => ShowChangeLanguageConfirmModalWindow(rollItemListCell))
					.ShowDialogIfGameException(ExceptionDialogType.Retry)
					.Subscribe (_ => _changeLanguageModalWindow.Hide ())
					.AddTo (this);
			} else {
				_changeLanguageModalWindow.SetCurrent (current);
			}
			_changeLanguageModalWindow.Show ();
		}

		public void ShowChangeLanguageConfirmModalWindow (IRollItemListCell rollItemListCell)
		{
			if (rollItemListCell == null)
				return;
			// Kept in a field because the confirm window's subscription is made only once and
			// reads this field when Yes is pressed, so it always uses the latest pick.
			_selectedLanguageCell = rollItemListCell;
			if (_changeLanguageConfirmModalWindow == null) {
				_changeLanguageConfirmModalWindow = CommonUITools.SpawnPrefab<YesOrNoModalWindow>(_changeLanguageConfirmModalWindowPrefab, _screenModalCanvasTransform, true);
				// On Yes, the language changes first, master data is unloaded and the PreProcess
				// scene loads, presumably so data is reloaded in the new language.
				_changeLanguageConfirmModalWindow.OnYesObservable()
				.Do(_ => LocalizationManager.Instance.ChangeLanguage(_selectedLanguageCell.Id))
				.Do(_ => MasterContextMap.UnloadAll())
				.ShowDialogIfGameException(ExceptionDialogType.Retry)
				.Subscribe(_ => SceneSwitcher.SwitchScene (Scenes.PreProcess))
				.AddTo(this);
			}
			_changeLanguageConfirmModalWindow.Show();
		}

		public void DisableNotificationToggle() {
			_notificationToggleButton.Initialize(false);
		}
	}
}
