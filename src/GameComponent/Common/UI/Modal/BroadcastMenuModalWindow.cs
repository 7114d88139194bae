/*
 * Modal for controlling a live broadcast. Initialize sets the start/stop controls and title for
 * the current state and hooks the microphone toggle to onChangeMicrophoneEnabled. Pressing start
 * or stop disables both buttons and raises onChangeBroadcasting. The result comes back through
 * OnStartBroadcastingSuccess, OnStartBroadcastingFailure or OnStopBroadcasting. Each of these
 * redraws the state through _ChangeBroadcastObjectState, which also re-enables the buttons. Show
 * picks the background sprite by the active scene, and Hide raises onHide after the base hide.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.Model;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.Modal
{
    /// <summary>
	/// 生放送モーダルウィンドウ
	/// </summary>
	public class BroadcastMenuModalWindow : ModalWindow
	{
		#region ゲームオブジェクト変数

		// 背景
		[SerializeField]
		private Image _backLayerImage;
		[SerializeField]
		private Sprite _backLayerNormalSprite;
		[SerializeField]
		private Sprite _backLayerMatchingSprite;

		// ボタン
		[SerializeField]
		private GameObject _broadcastStartButtonParent;
		[SerializeField]
		private GameObject _broadcastStopButtonParent;
		[SerializeField]
		private PatternButton _broadcastStartButton;
		[SerializeField]
		private PatternButton _broadcastStopButton;
		[SerializeField]
		private ToggleButton _microphoneButton;

		// アイコン
		[SerializeField]
		private GameObject _broadcastStartIcon;
		[SerializeField]
		private GameObject _broadcastStopIcon;

		// テキスト
		[SerializeField]
		private Text _broadcastText;

		#endregion

		#region 生成時関数

		private enum _BroadcastingSwitchAnimationTrigger
		{
			ToOn,
			ToOff,
		}

		#endregion

		#region メソッド

		// プレイヤーが配信開始/終了ボタンを押した時に処理を行うアクションを定義する
		public event System.Action onChangeBroadcasting = ()=>{ };
		// プレイヤーがマイクのON/OFFボタンを押した時に処理を行うアクションを定義する
		public event System.Action<bool> onChangeMicrophoneEnabled = (_)=>{ };
		// プレイヤーがモーダルウィンドウを閉じた時に処理を行うアクションを定義する
		public event System.Action onHide = ()=>{ };

		/// <summary>
		/// 表示
		/// </summary>
		public override void Show()
		{
			// The background is chosen on every show, after the base show, by comparing the active
			// scene's name with the Battle scene name.
			base.Show();

			// シーンが決闘場なら配信用背景を表示
		if (SceneManager.GetActiveScene().name == SceneSwitcher.GetSceneName(Scenes.Battle))
			{
				_backLayerImage.sprite = _backLayerMatchingSprite;
			} else {
				_backLayerImage.sprite = _backLayerNormalSprite;
			}
		}

		/// <summary>
		/// 非表示
		/// </summary>
		public override void Hide()
		{
			// onHide is raised only after base.Hide has run.
			base.Hide();
			onHide();
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="isBroadcasting"> 配信中なら <c>true</c>、配信中でなければ <c>false</c> </param>
		/// <param name="isMicrophoneEnabled"> マイクが有効なら <c>true</c>、マイクが無効であれば <c>false</c> </param>
		public void Initialize(bool isBroadcasting, bool isMicrophoneEnabled)
		{
			// 初期化
			base.Initialize();

			// 配信中かどうかでボタンの状態を変更する
			_ChangeBroadcastObjectState(isBroadcasting);

			// onChangeのアクションを挿入する
			_microphoneButton.onChanged+=(this.onChangeMicrophoneEnabled);

			// マイク有効状態を挿入する
			_microphoneButton.Initialize(isMicrophoneEnabled);
		}

		/// <summary>
		/// 配信開始ボタンが押された時にアクションを実行する
		/// </summary>
		public void OnChangeBroadcasting()
		{
			// 処理中はボタンを無効にする
			_broadcastStartButton.SetButtonEnabled(false, false);
			// Both buttons stay disabled until a result callback reaches
			// _ChangeBroadcastObjectState, so repeated presses are ignored while the request is
			// pending.
			_broadcastStopButton.SetButtonEnabled(false, false);

			// 配信処理
			onChangeBroadcasting();
		}

		/// <summary>
		/// 配信開始処理完了時の表示処理
		/// </summary>
		public void OnStartBroadcastingSuccess()
		{
			_ChangeBroadcastObjectState(true);
		}

		/// <summary>
		/// 配信開始失敗時の表示処理
		/// </summary>
		public void OnStartBroadcastingFailure()
		{
			_ChangeBroadcastObjectState(false);
		}

		/// <summary>
		/// 配信終了時の表示処理
		/// </summary>
		public void OnStopBroadcasting()
		{
			_ChangeBroadcastObjectState(false);
		}

		#endregion

		#region 非メソッド関数

		// 配信状態を切り替える
		private void _ChangeBroadcastObjectState(bool isBroadcasting)
		{
			// Exactly one of the start and stop button parents, and one of the two icons, is
			// active. true shows the stop controls and the on-air title.
			if (isBroadcasting)
			{
				_broadcastStartButtonParent.SetActive(false);
				_broadcastStopButtonParent.SetActive(true);

				_broadcastStartIcon.SetActive(false);
				_broadcastStopIcon.SetActive(true);

				_broadcastText.text = GameSingleton<LocalizationManager>.Instance.GetText("BROADCAST_SCENE_MODAL_TITLE_ON_AIR");
			}
			else
			{
				_broadcastStartButtonParent.SetActive(true);
				_broadcastStopButtonParent.SetActive(false);

				_broadcastStartIcon.SetActive(true);
				_broadcastStopIcon.SetActive(false);

				_broadcastText.text = GameSingleton<LocalizationManager>.Instance.GetText("BROADCAST_SCENE_MODAL_TITLE");
			}

			// ボタンを有効にする
			_broadcastStartButton.SetButtonEnabled(true, false);
			// Re-enabled on every state change, including failure, so the user can press again.
			_broadcastStopButton.SetButtonEnabled(true, false);
		}
		#endregion
	}
}
