using Mana.GameComponent.Common.UI.DeckSelect;
using Mana.Model.Deck;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.Modal
{
	/// <summary>
	/// Shows a deck that cannot be edited here (its guardian and card list) in a deck frame; the close
	/// button hides it.
	/// </summary>
	public class DeckCardListModalWindow : ModalWindow
	{
		[SerializeField]
		private Transform _deckContainerTransform;

		[SerializeField]
		private GameObject _deckBaseContainerPrefab;

		[SerializeField]
		private Button _closeButton;

		private DeckBaseContainer _deckBaseContainer;

		public override void Initialize()
		{
			base.Initialize();
			// The deck frame is spawned once; each Show refills it.
			_deckBaseContainer = CommonUITools.SpawnPrefab<DeckBaseContainer>(_deckBaseContainerPrefab, _deckContainerTransform);
			_deckBaseContainer.Initialize();
			_closeButton.onClick.AddListener(Hide);
		}

		/// <summary>
		/// canReadDetail lets the card list be opened from the frame; canPublishDeckCode shows the deck code
		/// button.
		/// </summary>
		public void Show(UserDeck userDeck, bool canReadDetail, bool canPublishDeckCode = false)
		{
			_deckBaseContainer.SetData(userDeck, canReadDetail ? DeckBaseContainer.EditMode.DetailReadable : DeckBaseContainer.EditMode.SimpleRead);
			_deckBaseContainer.EnablePublishDeckCodeButtonContainer(canPublishDeckCode);
			base.Show();
		}
	}
}
