using System;
using Mana.Framework.GameComponent;
using UnityEngine;

namespace Mana.GameComponent.MainMenu.UI
{
	/// <summary>
	/// The mission button of the main menu, with the badge that marks daily or limited missions to play.
	/// </summary>
	public class MissionButton : GameBehaviour
	{
		[SerializeField] private GameObject _badgeObject;

		private bool _isInitialized;

		public event Action onClickMissionButton;

		public bool IsBadgeShown { get; private set; }

		public void Initialize()
		{
			_isInitialized = true;
			ShowBadge(false);
		}

		public void ShowBadge(bool isShow)
		{
			IsBadgeShown = isShow;
			if (_badgeObject != null)
			{
				_badgeObject.SetActive(isShow);
			}
		}

		public void OnClickMissionButton()
		{
			// Clicks before Initialize are ignored.
			if (!_isInitialized || onClickMissionButton == null)
			{
				return;
			}
			onClickMissionButton();
		}
	}
}
