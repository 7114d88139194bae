/*
 * Confirms the deck a player is about to battle with. Initialize spawns a read-only deck container
 * once, and Show fills the mode text, the stage title area and the confirm text for a ModalType
 * before opening. Initialize must therefore run before Show. Yes, No and guardian taps are
 * forwarded as events. The back key is registered on open to act like No, and that registration is
 * removed when No is chosen.
 */
using System;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.DeckSelect;
using Mana.Model.Deck;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.Modal
{
	public class ConfirmDeckModalWindow : ModalWindow
	{
		[SerializeField]
		private Text _battleModeText;

		[SerializeField]
		private Text _selectedStageLeadText;

		[SerializeField]
		private Text _mainStageNameText;

		[SerializeField]
		private Text _subStageNameText;

		[SerializeField]
		private GameObject _subStageNameObject;

		[SerializeField]
		private Text _confirmText;

		[SerializeField]
		private GameObject _stageTitleBaseObject;

		[SerializeField]
		private Transform _deckContainerTransform;

		[SerializeField]
		private GameObject _deckBaseContainerPrefab;

		/// <summary>
		/// Created in Initialize; Show dereferences it, so Initialize must come first.
		/// </summary>
		private DeckBaseContainer _deckBaseContainer;

		/// <summary>
		/// The empty default delegates let the Click methods invoke the events without null checks.
		/// </summary>
		public event Action onYesButtonClicked = delegate
		{
		};

		public event Action onNoButtonClicked = delegate
		{
		};

		public event Action<DeckBaseContainer> onGuardianClicked = delegate
		{
		};

		public override void Initialize()
		{
			base.Initialize();
			// Spawned once per Initialize; guardian taps inside the container are relayed through
			// _OnGuardianClicked.
			_deckBaseContainer = CommonUITools.SpawnPrefab<DeckBaseContainer>(_deckBaseContainerPrefab, _deckContainerTransform);
			_deckBaseContainer.Initialize();
			_deckBaseContainer.onGuardianClicked += _OnGuardianClicked;
		}

		public void Show(ModalType modalType, UserDeck userDeck, string mainStageName = "", string subStateName = "")
		{
			// Texts are set before base.Show so the window opens with its content already filled
			// in.
			_battleModeText.text = _GetBattleModeText(modalType);
			_SyncStageTitleBase(modalType, mainStageName, subStateName);
			_confirmText.text = _GetConfirmText(modalType);
			// SimpleRead shows the deck for viewing, not editing.
			_deckBaseContainer.SetData(userDeck, DeckBaseContainer.EditMode.SimpleRead);
			base.Show();
		}

		private string _GetBattleModeText(ModalType modalType)
		{
			// The key is built from the enum member name in upper case, e.g. ModalType.Rank gives
			// "CONFIRM_DECK_RANK_BATTLE_MODE", so renaming a member changes which text is looked
			// up.
			string arg = $"CONFIRM_DECK_{modalType.ToString().ToUpper()}_BATTLE_MODE";
			return GameSingleton<LocalizationManager>.Instance.GetText(arg);
		}

		private void _SyncStageTitleBase(ModalType modalType, string mainStageName, string subStateName)
		{
			// Story, Rank and Event show the stage title area, and Free and Private hide it. No
			// other value has a case, so it would leave the area as it was.
			switch (modalType)
			{
			case ModalType.Story:
			case ModalType.Rank:
			case ModalType.Event:
				_selectedStageLeadText.text = _GetStageLeadText(modalType);
				_mainStageNameText.text = mainStageName;
				// The sub-stage row is hidden first and shown again only for a non-empty name, so
				// a name from an earlier Show does not linger.
				_subStageNameObject.SetActive(false);
				if (!string.IsNullOrEmpty(subStateName))
				{
					_subStageNameText.text = subStateName;
					_subStageNameObject.SetActive(true);
				}
				_stageTitleBaseObject.SetActive(true);
				break;
			case ModalType.Free:
			case ModalType.Private:
				_stageTitleBaseObject.SetActive(false);
				break;
			}
		}

		private string _GetStageLeadText(ModalType modalType)
		{
			switch (modalType)
			{
			case ModalType.Story:
			case ModalType.Rank:
			case ModalType.Event:
			{
				string arg = $"CONFIRM_DECK_{modalType.ToString().ToUpper()}_STAGE_TITLE";
				return GameSingleton<LocalizationManager>.Instance.GetText(arg);
			}
			// Reached only from values outside Story, Rank and Event; _SyncStageTitleBase calls
			// this only for those three.
			default:
				return string.Empty;
			}
		}

		private string _GetConfirmText(ModalType modalType)
		{
			string arg = $"CONFIRM_DECK_{modalType.ToString().ToUpper()}_CONFIRM_TEXT";
			return GameSingleton<LocalizationManager>.Instance.GetText(arg);
		}

		public void ClickYesButton()
		{
			onYesButtonClicked();
		}

		public void ClickNoButton()
		{
			// The back-key entry is removed before the event fires, so handlers see the back key
			// already released.
			GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);
			onNoButtonClicked();
		}

		private void _OnGuardianClicked(DeckBaseContainer container)
		{
			onGuardianClicked(container);
		}

		protected override void SetBackKeyAfterOpen()
		{
			// The back key calls ClickNoButton, so pressing back is the same as tapping No. The
			// returned sequence is kept for removal in ClickNoButton.
			_backKeySeq = GameSingleton<BackKeyManager>.Instance.PushBackKey(ClickNoButton, true);
		}

		public enum ModalType
		{
			Story = 0,
			Rank = 1,
			Event = 2,
			Free = 3,
			Private = 4
		}
	}
}
