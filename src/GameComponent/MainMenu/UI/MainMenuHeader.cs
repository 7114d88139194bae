/*
 * Fills the main menu header from the player's profile, rank and gem balance, and writes the
 * ticker line from a localization key. It also switches between the default header object and the
 * present box header object. Initialize runs the whole fill once and selects the default header
 * and the main ticker. UpdateData refreshes only the name, coins, dust and, when a currency model
 * is given, the gems. Each text is written only when its reference is set, so an unwired field is
 * skipped.
 */
using System;
using Mana.Framework.GameComponent;
using Mana.GameComponent.MainMenu.Controller;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Model.Profile;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.MainMenu.UI
{
	/// <summary>
	/// The header of the main menu: player name, rank, gems, coins and dust, and the ticker line;
	/// in the present box it shows the present box header instead.
	/// </summary>
	public class MainMenuHeader : GameBehaviour, PresentBoxController.IPresentBoxObserver
	{
		/// <summary>
		/// Each member's name is passed as is to the localization lookup, so renaming a member
		/// changes the key that is read.
		/// </summary>
		public enum TickerTextKey
		{
			MAIN_MENU_TICKER,
			MAIN_MENU_PRESENT_BOX_TICKER,
		}

		[SerializeField] private Text _userNameText;
		[SerializeField] private Text _rankText;
		[SerializeField] private Text _gemText;
		[SerializeField] private Text _coinText;
		[SerializeField] private Text _dustText;
		[SerializeField] private Text _tickerText;
		[SerializeField] private GameObject _defaultHeaderObject;
		[SerializeField] private GameObject _presentBoxHeaderObject;

		public event Action onGemPurchaseClicked;

		public TickerTextKey CurrentTickerTextKey { get; private set; }

		public void Initialize(UserProfile userProfile, RankModel rankModel, UserVirtualCurrencyModel gem)
		{
			if (_rankText != null && rankModel != null)
			{
				_rankText.text = rankModel.RankName;
			}
			// The rank text is set only here; later UpdateData calls leave it as it is.
			UpdateData(userProfile, gem);
			SetTickerTextKey(TickerTextKey.MAIN_MENU_TICKER);
			ShowDefaultHeader();
		}

		public void UpdateData(UserProfile userProfile, UserVirtualCurrencyModel userVirtualCurrencyModel)
		{
			UpdateData(userProfile);
			if (_gemText != null && userVirtualCurrencyModel != null)
			{
				_gemText.text = userVirtualCurrencyModel.Balance.ToString();
			}
		}

		public void UpdateData(UserProfile userProfile)
		{
			// Unlike the rank and gem inputs, userProfile and its model are read without a null
			// check, so they must be given.
			var model = userProfile.UserProfileModel;
			if (_userNameText != null)
			{
				_userNameText.text = model.UserName;
			}
			if (_coinText != null)
			{
				_coinText.text = model.CoinNum.ToString();
			}
			if (_dustText != null)
			{
				_dustText.text = model.DustNum.ToString();
			}
		}

		public void SetTickerTextKey(TickerTextKey key)
		{
			CurrentTickerTextKey = key;
			if (_tickerText != null)
			{
				_tickerText.text = LocalizationManager.Instance.GetText(key.ToString());
			}
		}

		public void ShowPresentBoxHeader()
		{
			_SwitchHeader(isPresentBox: true);
		}

		public void ShowDefaultHeader()
		{
			_SwitchHeader(isPresentBox: false);
		}

		public void OnGemPurchaseClicked()
		{
			if (onGemPurchaseClicked != null)
			{
				onGemPurchaseClicked();
			}
		}

		/// <summary>
		/// The two header objects are set to opposite states, so exactly one is active when both
		/// are wired.
		/// </summary>
		private void _SwitchHeader(bool isPresentBox)
		{
			if (_defaultHeaderObject != null)
			{
				_defaultHeaderObject.SetActive(!isPresentBox);
			}
			if (_presentBoxHeaderObject != null)
			{
				_presentBoxHeaderObject.SetActive(isPresentBox);
			}
		}
	}
}
