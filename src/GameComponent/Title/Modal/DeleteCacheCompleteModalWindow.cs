/*
 * Tells the player the cache was deleted and raises onConfirmed from Confirm. Opening it clears
 * the back-key stack.
 */
using System;
using Mana.GameComponent.Common.UI;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.BackKey;

namespace Mana.GameComponent.Title.Modal
{
	/// <summary>
	/// キャッシュ削除完了モーダルウインドウ
	/// </summary>
	public class DeleteCacheCompleteModalWindow : ModalWindow
	{
		/// <summary>
		/// The empty default handler lets Confirm run with no subscriber.
		/// </summary>
		public event Action onConfirmed = () => { };

		protected override void SetBackKeyAfterOpen()
		{
			BackKeyManager.Instance.ClearBackKeyStack();
		}

		/// <summary>
		/// アクションセット
		/// </summary>
		public void Confirm()
		{
			this.onConfirmed();
		}
	}
}
