/*
 * Builds the broadcast overlay from a prefab and connects its menu window and menu button to
 * ReplayKitBridge and the player preferences. OnCreated instantiates the canvas, then _Initialize
 * loads the microphone setting. Only when the broadcasting API exists does it cross-subscribe the
 * window, button and bridge events. Update polls until the button has a settled position, then
 * applies the saved menu visibility once.
 */
namespace Mana.GameComponent.Common.UI.Broadcast
{
	using Mana.Framework.GameComponent;
	using Object = UnityEngine.Object;
	using PreferenceAccessor;
	using System;
	using UnityEngine;

	public class BroadcastManager : GameSingleton<BroadcastManager>
	{
		private BroadcastCanvas _broadcastCanvas;
		private RectTransform _canvasRectTransform;
		private string _BROADCAST_CANVAS_PREFAB = "Prefabs/Common/Broadcast/BroadcastCanvas";

		private IPreferenceAccessor _preference;
		private bool _hasMenuButtonDefaultPos;

		public BroadcastManager()
		{
		}

		public void Update()
		{
			if (!_hasMenuButtonDefaultPos)
			{
				// Stays false while the button's position is still zero, so this call repeats
				// every frame. Once it is true, the outer check skips the whole block on later
				// frames.
				_hasMenuButtonDefaultPos = _broadcastCanvas.MenuButton.CheckHasDefaultPos();
				if (_hasMenuButtonDefaultPos)
				{
					bool isBroadcastMenuSettingsAvailable = ReplayKitBridge.IsBroadcastingAPIAvailable;
					bool isBroadcastMenuSettingsOn = _preference.GetBool(PlayerPreferenceKey.BroadcastMenuSettings.ToString(), false);
					// When this is false, because either the API is missing or the setting is off,
					// the button is hidden, its saved position is reset to the default and the
					// setting is stored as off.
					bool isBroadcastMenuDisplayable = isBroadcastMenuSettingsAvailable && isBroadcastMenuSettingsOn;
					ChangeBroadcastMenuSettings(isBroadcastMenuDisplayable);
				}
			}
		}

		protected override void OnCreated()
		{
			base.OnCreated();

			GameObject gameObject = Object.Instantiate(Resources.Load<GameObject>(_BROADCAST_CANVAS_PREFAB));
			_broadcastCanvas = gameObject.GetComponent<BroadcastCanvas>();
			_canvasRectTransform = gameObject.GetComponent<RectTransform>();
			_canvasRectTransform.SetParent(CachedTransform);
			// _broadcastCanvas must already be assigned here, because _Initialize subscribes to
			// its window and button.
			_Initialize();
		}


		private void _Initialize()
		{
			// Assigned before the availability check so that Update and
			// ChangeBroadcastMenuSettings can still use preferences when broadcasting is
			// unavailable.
			_preference = PreferenceAccessor.Instance;

			bool isBroadcastingAPIAvailable = ReplayKitBridge.IsBroadcastingAPIAvailable;
			if (!isBroadcastingAPIAvailable)
			{
				return;
			}

			bool isBroadcasting = ReplayKitBridge.IsBroadcasting;
			bool isMicrophoneEnabled = _preference.GetBool(PlayerPreferenceKey.MicrophoneEnabled.ToString(), false);
			_OnChangeMicrophoneEnabled(isMicrophoneEnabled);
			_broadcastCanvas.MenuModalWindow.onChangeBroadcasting += _OnChangeBroadcasting;
			_broadcastCanvas.MenuModalWindow.onChangeMicrophoneEnabled += _OnChangeMicrophoneEnabled;
			// Closing the window returns the button's touch state machine to Default, which clears
			// its selection so that the next click opens the window again.
			_broadcastCanvas.MenuModalWindow.onHide += () => _broadcastCanvas.MenuButton.TouchHandler.OnBroadcastMenuModalWindowClosed();
			_broadcastCanvas.MenuModalWindow.Initialize(isBroadcasting, isMicrophoneEnabled);

			_broadcastCanvas.MenuButton.onPointerClick += () => _broadcastCanvas.MenuModalWindow.Show();

			ReplayKitBridge.Instance.onStartBroadcastingSuccessCallback += () =>
			{
				_broadcastCanvas.MenuModalWindow.OnStartBroadcastingSuccess();
				_broadcastCanvas.MenuButton.OnStartBroadcastingSuccess();
			};

			ReplayKitBridge.Instance.onStartBroadcastingFailureCallback += () =>
			{
				_broadcastCanvas.MenuModalWindow.OnStartBroadcastingFailure();
				_broadcastCanvas.MenuButton.OnStartBroadcastingFailure();
			};

			ReplayKitBridge.Instance.onStopBroadcastingCallback += () =>
			{
				_broadcastCanvas.MenuModalWindow.OnStopBroadcasting();
				_broadcastCanvas.MenuButton.OnStopBroadcasting();
			};

			ReplayKitBridge.SetRestartBroadcastingAlertText(GameSingleton<LocalizationManager>.Instance.GetText("BROADCAST_SCENE_ALERT_TITLE"),
															GameSingleton<LocalizationManager>.Instance.GetText("BROADCAST_SCENE_ALERT_MESSAGE"),
															GameSingleton<LocalizationManager>.Instance.GetText("BROADCAST_SCENE_ALERT_STOP"),
															GameSingleton<LocalizationManager>.Instance.GetText("BROADCAST_SCENE_ALERT_RESTART"));
		}

		/// <summary>
		/// Toggles from ReplayKitBridge's current state rather than from a value passed by the
		/// window; the button and window visuals follow through the start and stop callbacks
		/// registered in _Initialize.
		/// </summary>
		private void _OnChangeBroadcasting()
		{
			if (ReplayKitBridge.IsBroadcasting)
			{
				ReplayKitBridge.StopBroadcasting();
			}
			else
			{
				ReplayKitBridge.StartBroadcasting();
			}
		}

		private void _OnChangeMicrophoneEnabled(bool isOn)
		{
			ReplayKitBridge.IsMicrophoneEnabled = isOn;

			_preference.SetBool(PlayerPreferenceKey.MicrophoneEnabled.ToString(), isOn);
			_preference.Save();
		}

		/// <summary>
		/// Shows or hides the menu button. Showing moves it to the saved position, and hiding
		/// overwrites the saved position with the default captured by CheckHasDefaultPos. The
		/// choice is persisted either way.
		/// </summary>
		public void ChangeBroadcastMenuSettings(bool isOn)
		{
			if (!_hasMenuButtonDefaultPos)
			{
				return;
			}

			_broadcastCanvas.MenuButton.CachedGameObject.SetActive(isOn);

			if (isOn)
			{
				_broadcastCanvas.MenuButton.ReflectPreferencePosition();
			}
			else
			{
				_broadcastCanvas.MenuButton.ResetPreferencePosition();
			}

			_preference.SetBool(PlayerPreferenceKey.BroadcastMenuSettings.ToString(), isOn);
			_preference.Save();
		}
	}
}
