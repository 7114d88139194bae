using Mana.GameComponent.Common.UI.UGUICustom;
using UnityEngine;

namespace Mana.GameComponent.MainMenu.UI
{
	/// <summary>
	/// The news button of the main menu; its click opens the news list.
	/// </summary>
	public class InfoButton : UIGameButton
	{
		[SerializeField] private GameObject _newBadgeObject;

		public void Initialize()
		{
			interactable = true;
			SetNewBadge(false);
		}

		/// <summary>
		/// Marks that there is news the player has not read.
		/// </summary>
		public void SetNewBadge(bool isShow)
		{
			if (_newBadgeObject != null)
			{
				_newBadgeObject.SetActive(isShow);
			}
		}
	}
}
