/*
 * Lifts the global touch guard when the sibling UIGameButton is clicked by calling
 * TouchGuardManager.Clear with no key, which releases the guard only if no keyed guards remain.
 */
using Mana.GameComponent.Common.UI.UGUICustom;
using UnityEngine;

namespace Mana.GameComponent.Common.UI.TouchGuard
{
	/// <summary>
	/// タッチ抑止ボタン.
	/// </summary>
	[RequireComponent(typeof(UIGameButton))]
	public class ButtonTouchGuardEraser : GameBehaviour
	{
		// 以下、public メソッド.

		/// <summary>
		/// 開始処理.
		/// </summary>
		void Start()
		{
			var button = GetComponent<UIGameButton>();
			button.onPointerClickHandler += OnPointerClickTouchGuardButton;
		}

		/// <summary>
		/// タッチ抑止ボタンがクリックされた時のイベントハンドラ.
		/// </summary>
		public void OnPointerClickTouchGuardButton()
		{
			TouchGuardManager.Instance.Clear();
		}
	}
}
