using System;
using System.Collections.Generic;
using Mana.GameComponent.Common.UI;
using Mana.Model.MainMenu;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.MainMenu.UI
{
	/// <summary>
	/// Shows one login bonus: its name, the login count and the calendar of its rewards, with today's reward
	/// marked; closing it reports onHide.
	/// </summary>
	public class LoginBonusWindow : ModalWindow
	{
		[SerializeField] private Text _nameText;
		[SerializeField] private Text _countText;
		[SerializeField] private Text _todayRewardText;

		public event Action onHide;

		public LoginBonusViewModel ViewModel { get; private set; }

		/// <summary>
		/// The reward got with this login (null when none is due today).
		/// </summary>
		public LoginBonusItemListCell TodayItem { get; private set; }

		public void Show(LoginBonusViewModel viewModel)
		{
			ViewModel = viewModel;
			TodayItem = viewModel.GetNewestItem();
			if (_nameText != null)
			{
				_nameText.text = viewModel.Name;
			}
			if (_countText != null)
			{
				_countText.text = viewModel.CurrentCount.ToString();
			}
			if (_todayRewardText != null && TodayItem != null)
			{
				_todayRewardText.text = TodayItem.RewardType + " x" + TodayItem.Amount;
			}
			CachedGameObject.SetActive(true);
			Show();
		}

		/// <summary>
		/// The close button.
		/// </summary>
		public void OnClickClose()
		{
			Hide();
			if (onHide != null)
			{
				onHide();
			}
		}
	}
}
