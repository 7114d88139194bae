/*
 * Shows one row of the present box. SetParam picks card, ticket, title or plain item visuals by
 * reward type, then _SetParam fills in the texts, the remaining time and the button state. The
 * touch event passes the cell itself, so a listener can read its Inventory and CellIndex.
 */
using MIDEFEN.Domain.TransactionObject.Response;
using System;
using TeldaRel.Transaction;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Library;
using Mana.Model;
using Mana.Model.Card;
using Mana.Model.Reward;
using Mana.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.MainMenu.UI {
	public class PresentBoxListCellView : GameBehaviour {
		/// <summary>
		/// The empty default handler lets the event be raised with no subscribers.
		/// </summary>
		public event Action<PresentBoxListCellView> onTouchPickUpItemButton = _ => {};

		[SerializeField]
		protected Text _itemName;
		[SerializeField]
		protected Text _description;
		[SerializeField]
		protected Text _limitDate;
		[SerializeField]
		protected Text _itemNum;
		[SerializeField]
		protected Text _buttonText;
		[SerializeField]
		protected RawImage _itemImage;
		[SerializeField]
		protected GameObject _itemContainer;
		[SerializeField]
		protected RawImage _cardImage;
		[SerializeField]
		protected GameObject _cardContainer;
		[SerializeField]
		protected GameObject _goldenCardIcon;
		[SerializeField]
		protected GameObject _goldenCardFrame;
		[SerializeField]
		protected PatternButton _button;
		/// <summary>
		/// These are localization keys for the button label before and after the item is received.
		/// </summary>
		[SerializeField]
		protected string _notReceivedButtonTextKey;
		[SerializeField]
		protected string _receivedButtonTextKey;

		private string _limitDateTextKey;
		private bool _isInitialized;

		public int CellIndex { get; private set; }
		public Inventory Inventory { get; private set; }

		/// <summary>
		/// Safe to call repeatedly; only the first call caches the limit-date localization key.
		/// _SetParam calls it, so cells need no separate setup.
		/// </summary>
		public void Initialize() {
			if (_isInitialized) {
				return;
			}

			_limitDateTextKey = _limitDate.GetComponent<TextLocalization>().LocalizationKey;
			_isInitialized = true;
		}

		public void OnTouchPickUpItemButton()
		{
			onTouchPickUpItemButton(this);
		}

		public void SetParam(
			Inventory inventory,
			int index,
			string itemName,
			DateTime currentJSTTime,
			bool isShowNotReceived = true
		) {

			Inventory = inventory;
			string itemType = inventory.ItemName;
			string itemNameText = LocalizationManager.Instance.GetText (itemName);
			string descriptionText = LocalizationManager.Instance.GetText (inventory.Message);
			// For example, an ItemCount of 3 gives "x3".
			string countText = "x" + inventory.ItemCount.ToString();

			var rewardType = RewardModel.GetRewardType (itemType);
			// For cards, ItemValue is the card ID; the golden icon and frame follow IsGolden.
			if (rewardType == RewardType.Card) {
				uint cardId = (uint)inventory.ItemValue;
				_itemContainer.SetActive(false);
				_cardContainer.SetActive (true);
				var cardInfo = CardInfo.Create (cardId);
				_goldenCardIcon.SetActive (cardInfo.IsGolden);
				_goldenCardFrame.SetActive (cardInfo.IsGolden);
				_cardImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.CardSmall, cardInfo.ImageId);
			} else if (rewardType == RewardType.Ticket) {
				uint ticketId = (uint)inventory.ItemValue;
				_itemContainer.SetActive(true);
				_cardContainer.SetActive (false);
				_goldenCardIcon.SetActive (false);
				_goldenCardFrame.SetActive (false);
				_itemImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.GachaTicketThumbnail, ticketId);
			} else if (rewardType == RewardType.Title) {
				_itemContainer.SetActive(true);
				_cardContainer.SetActive (false);
				_goldenCardIcon.SetActive (false);
				_goldenCardFrame.SetActive (false);
				_itemImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.Item, Config.TITLE_ITEM_IMAGE_ID);
			} else {
				_itemContainer.SetActive(true);
				_cardContainer.SetActive (false);
				_goldenCardIcon.SetActive (false);
				_goldenCardFrame.SetActive (false);
				_itemImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.Item, (uint)rewardType);
			}

			// Both dates are converted from UTC to JST so they can be compared with
			// currentJSTTime.
			_SetParam (itemNameText,
				descriptionText,
				countText,
				index,
				isShowNotReceived,
				currentJSTTime,
				DateTimeUtil.ConvertFromUTCtoJST(inventory.CreatedAt.ToDateTime()),
				DateTimeUtil.ConvertFromUTCtoJST(inventory.ClosedAt.Value.ToDateTime())
			);
		}

		private void _SetParam (
			string itemNameText,
			string descriptionText,
			string itemNumText,
			int index,
			bool isShowNotReceived,
			DateTime currentJSTTime,
			DateTime registeredDate,
			DateTime closedDate
		) {
			Initialize ();
			_itemName.text = itemNameText;
			_description.text = descriptionText;
			_itemNum.text = itemNumText;
			if (isShowNotReceived) {
				// If the close date falls on or after the registration date plus
				// CLOSED_AT_LIMIT_DAYS, the countdown targets the registration date plus
				// FORCE_CLOSED_AT_DATE; otherwise it targets the close date. For example, with a
				// 30-day limit, a present closing on day 40 uses the forced date, while one
				// closing on day 10 counts down to day 10.
				var limitDate = registeredDate.AddDays (Config.Inventory.CLOSED_AT_LIMIT_DAYS);
				DateTime targetDate;
				if (limitDate <= closedDate) {
					targetDate = registeredDate.AddDays (Config.Inventory.FORCE_CLOSED_AT_DATE);
				} else {
					targetDate = closedDate;
				}
				// This span is negative once the target time has passed.
				TimeSpan restTimeSpan = targetDate - currentJSTTime;
				_limitDate.text = DateTimeUtil.MakeRestTimeString(restTimeSpan);
			} else {
				_limitDate.text = string.Empty;
			}
			// Received rows hide the limit date, show the received label and disable the button.
			_limitDate.gameObject.SetActive (isShowNotReceived);
			_buttonText.text = isShowNotReceived ? LocalizationManager.Instance.GetText (_notReceivedButtonTextKey) : LocalizationManager.Instance.GetText (_receivedButtonTextKey);
			_button.SetButtonEnabled (isShowNotReceived, true);
			CellIndex = index;
		}

	}
}
