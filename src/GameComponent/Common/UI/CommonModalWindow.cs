using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.UGUICustom;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI
{
	/// <summary>
	/// 共通モーダルウィンドウ
	/// </summary>
	public class CommonModalWindow : ModalWindow
	{
		/// <summary>
		/// テキストエリアのサイズ
		/// </summary>
		public enum BodyTextAreaSize
		{
			Small,
			Large,
		}
		/// <summary>
		/// Preferred heights for the body text area, chosen by BodyTextAreaSize.
		/// </summary>
		private static int LARGE_BODY_TEXT_AREA_SIZE = 568;
		private static int SMALL_BODY_TEXT_AREA_SIZE = 188;

		/// <summary>
		/// モーダルウィンドウの内容のタイプ
		/// </summary>
		public enum ModalType
		{
			Normal,
			Alert
		}

		/// <summary>
		/// メッセージテキスト
		/// </summary>
		public Text BodyText
		{
			get { return _bodyText; }
		}

		#region ゲームオブジェクト変数

		/// <summary>
		/// タイトルテキスト
		/// </summary>
		[SerializeField]
		private Text _titleText;

		/// <summary>
		/// メッセージテキスト
		/// </summary>
		[SerializeField]
		private Text _bodyText;

		/// <summary>
		/// アラート（警告マーク）画像
		/// </summary>
		[SerializeField]
		private Image _alertImage;

		/// <summary>
		/// OKボタンコンテナ
		/// </summary>
		[SerializeField]
		private GameObject _okButtonContainerGameObject;

		/// <summary>
		/// キャンセルボタンコンテナ
		/// </summary>
		[SerializeField]
		private GameObject _cancelButtonContainerGameObject;

		/// <summary>
		/// OKボタン
		/// </summary>
		[SerializeField]
		private UIGameButton _okButton;

		/// <summary>
		/// キャンセルボタン
		/// </summary>
		[SerializeField]
		private UIGameButton _cancelButton;

		//テキストエリアのレイアウト（表示時に高さを設定する）
		[SerializeField]
		private LayoutElement _textLayoutElement;
		#endregion

		#region 変数

		/// <summary>
		/// OKボタンがクリックされたら呼ばれるメソッド
		/// </summary>
		private System.Action _onOkClicked;

		/// <summary>
		/// キャンセルボタンがクリックされたら呼ばれるメソッド
		/// </summary>
		private System.Action _onCancelClicked;

		#endregion

		#region メソッド

		/// <summary>
		/// 初期化
		/// </summary>
		public override void Initialize()
		{
			// ボタンクリックのリスナーを設定します
			_okButton.onClick.AddListener(this._OnOkClicked);
			// Listeners are added on each Initialize call, so calling it twice runs each callback
			// twice per click.
			_cancelButton.onClick.AddListener(this._OnCancelClicked);
			base.Initialize();
		}

		/// <summary>
		/// モーダルウィンドウの表示
		/// </summary>
		/// <param name="titleText"> タイトル </param>
		/// <param name="bodyText"> テキスト </param>
		/// <param name="modalType"> モーダルの内容タイプ </param>
		/// <param name="bodyTextAreaSize"> テキストエリアのサイズ </param>
		/// <param name="onOK"> OKボタンのコールバック </param>
		/// <param name="onCancel"> キャンセルボタンのコールバック </param>
		/// <param name="okTextKey"> OKボタンに表示するテキスト用ローカライズキー </param>
		/// <param name="cancelTextKey"> キャンセルボタンに表示するテキスト用ローカライズキー </param>
		/// <param name="pushBackKey"> 表示時に BackKey を積むかどうか </param>
		public void Show(
			string titleText,
			string bodyText,
			ModalType modalType,
			BodyTextAreaSize bodyTextAreaSize = BodyTextAreaSize.Small,
			System.Action onOK = null,
			System.Action onCancel = null,
			string okTextKey = null,
			string cancelTextKey = null,
			bool pushBackKey = true)
		{
			_titleText.text = titleText;
			_bodyText.text = bodyText;

			switch (modalType)
			{
				// アラートボタン
				case ModalType.Alert:
                    _alertImage.gameObject.SetActive(true);
                break;
                default:
                    _alertImage.gameObject.SetActive(false);
                break;
			}

			switch (bodyTextAreaSize)
			{
				// テキストエリアを小さくする
				case BodyTextAreaSize.Small:
					_textLayoutElement.preferredHeight = SMALL_BODY_TEXT_AREA_SIZE;
				break;
				// テキストエリアを大きくする
				case BodyTextAreaSize.Large:
					_textLayoutElement.preferredHeight = LARGE_BODY_TEXT_AREA_SIZE;
				break;
			}

			// A button is shown only when it has a callback. With no callbacks at all, neither
			// button appears.
			_okButtonContainerGameObject.SetActive(onOK != null);
			_onOkClicked = onOK;
			// A null key keeps the button's current label, which may still be the text set by an
			// earlier Show.
			if(okTextKey != null)
			{
				// ボタン内の TextLocalization を取得して、キーでテキストを置き換えます
				TextLocalization okButtonText = _okButton.gameObject.GetComponentInChildren<TextLocalization>(true);
				okButtonText.ReplaceTextByKey(okTextKey);
			}

			_cancelButtonContainerGameObject.SetActive(onCancel != null);
			_onCancelClicked = onCancel;
			if(cancelTextKey != null)
			{
				// キャンセルボタン内の TextLocalization を取得して、キーでテキストを置き換えます
				var cancelButtonText = _cancelButton.gameObject.GetComponentInChildren<TextLocalization>(true);
				cancelButtonText.ReplaceTextByKey(cancelTextKey);
			}

			// pushBackKey decides whether the back key is registered for this dialog.
			base.Show(pushBackKey);
		}

		#region ボタンイベント関数

		/// <summary>
		/// OKボタンがクリックされたら呼ばれるメソッドです。
		/// </summary>
		private void _OnOkClicked()
		{
			if (_onOkClicked != null)
			{
				_onOkClicked();
			}
		}

		/// <summary>
		/// キャンセルボタンがクリックされたら呼ばれるメソッドです。
		/// </summary>
		private void _OnCancelClicked()
		{
			if (_onCancelClicked != null)
			{
				_onCancelClicked();
			}
		}
		#endregion
		#endregion

	}

}
