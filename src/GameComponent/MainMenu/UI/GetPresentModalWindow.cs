/*
 * Stores a present count and writes it into a localized message, then opens and closes the window
 * through the ModalWindow base.
 */
using Mana.GameComponent.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.MainMenu.UI
{
	/// <summary>
	/// Tells how many presents were just received from the present box.
	/// </summary>
	public class GetPresentModalWindow : ModalWindow
	{
		[SerializeField] private Text _messageText;

		public int ReceivedCount { get; private set; }

		public void SetParam(int receivedCount)
		{
			ReceivedCount = receivedCount;
			// ReceivedCount is kept even when no message text is wired, so callers can still read
			// the count.
			if (_messageText != null)
			{
				_messageText.text = LocalizationManager.Instance.GetText("MAIN_MENU_PRESENT_BOX_RECEIVED", receivedCount);
			}
		}

		public override void Show()
		{
			CachedGameObject.SetActive(true);
			base.Show();
		}

		public void OnClickClose()
		{
			Hide();
		}
	}
}
