using System;
using Mana.Framework.GameComponent;
using UnityEngine;

namespace Mana.GameComponent.MainMenu.UI
{
	/// <summary>
	/// The footer button of the main menu: one button that opens the option menu, or closes the
	/// present box while it is open, and changes its icon to match.
	/// </summary>
	public class MainMenuFooterButton : GameBehaviour
	{
		[SerializeField] private GameObject _menuIconObject;
		[SerializeField] private GameObject _closeIconObject;

		private bool _isInitialized;

		public event Action onMainMenuFooterButtonClicked;

		public bool IsPresentBoxIcon { get; private set; }

		public void Initialize()
		{
			_isInitialized = true;
			ChangeFooterIcon(isPresentBox: false);
		}

		public void ChangeFooterIcon(bool isPresentBox)
		{
			IsPresentBoxIcon = isPresentBox;
			if (_menuIconObject != null)
			{
				_menuIconObject.SetActive(!isPresentBox);
			}
			if (_closeIconObject != null)
			{
				_closeIconObject.SetActive(isPresentBox);
			}
		}

		public void OnFooterButtonClicked()
		{
			// Clicks before Initialize are ignored.
			if (!_isInitialized)
			{
				return;
			}
			// Leaving the present box puts the menu icon back.
			if (IsPresentBoxIcon)
			{
				ChangeFooterIcon(isPresentBox: false);
			}
			if (onMainMenuFooterButtonClicked != null)
			{
				onMainMenuFooterButtonClicked();
			}
		}
	}
}
