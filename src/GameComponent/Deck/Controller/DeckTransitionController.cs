/*
 * Every screen method follows the same steps: _HideAll hides the other containers, the target
 * container is shown, _SetDisplayState tells the header and footer which state is showing, and the
 * footer's main, back and search buttons are bound again to the methods for the next step. Edits
 * are tracked in three shared fields (_editingDeck, _editingDeckBaseContainer and _isNewDeck).
 * Adding and removing cards goes through the root's DeckEditController. Each write builds a
 * StorableDaoTransaction, lets a deck service add its work to it, and passes it to _Commit. The
 * follow-up work (reloading decks and owned cards, refreshing views, showing toasts) sits in a Do
 * on the returned stream, so it runs only after a subscriber's commit succeeds. The modal windows
 * are looked up by type, and their Yes buttons, wired in _InitializeModalWindows, call back into
 * the public methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MIDEFEN.Repository;
using Mana.Framework.Exception;
using Mana.Framework.GameComponent;
using Mana.Framework.UI;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.DeckSelect;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Deck.UI;
using Mana.GameComponent.Deck.UI.AllianceSelection;
using Mana.GameComponent.Deck.UI.CardList;
using Mana.GameComponent.Deck.UI.Common;
using Mana.GameComponent.Deck.UI.DeckEdit;
using Mana.GameComponent.Deck.UI.DeckSelect;
using Mana.GameComponent.Deck.UI.Landing;
using Mana.GameComponent.Deck.UI.Main;
using Mana.GameComponent.Deck.UI.Modal;
using Mana.GameComponent.Deck.UI.Recipe;
using Mana.Model;
using Mana.Model.Battle;
using Mana.Model.Card;
using Mana.Model.Deck;
using Mana.Model.Deck.Recipe;
using Mana.Model.DeckCode;
using Mana.Model.MasterData;
using Mana.Model.SceneParameter;
using Mana.Service.Deck.Logic;
using UniRx;
using UnityEngine;
using static Mana.GameComponent.Deck.UI.ViewState;

namespace Mana.GameComponent.Deck.Controller
{
    /// <summary>
    /// Moves the deck scene between its screens (landing, deck list, alliance and guardian choice, deck edit, card list,
    /// recipes) and runs what their buttons and windows ask for through the deck services: new deck, add and remove
    /// cards under the deck's rules, save, delete, buy and sell cards, recipes and deck codes.
    /// </summary>
    public class DeckTransitionController : GameBehaviour
    {
        #region serialize field

        /// <summary>
        /// Told the current DisplayState by _SetDisplayState on each screen change, together with
        /// the footer.
        /// </summary>
        [SerializeField]
        private DeckMainHeader _mainHeader;

        /// <summary>
        /// Its main, back and search buttons are bound again by each screen method, so a button
        /// always runs the action of the screen that set it last.
        /// </summary>
        [SerializeField]
        private DeckMainFooter _mainFooter;

        [SerializeField]
        private DeckLandingContainer _landingContainer;

        /// <summary>
        /// Shown and hidden together with _deckSelectContainer, except that ShowDeckEdit keeps both
        /// on screen.
        /// </summary>
        [SerializeField]
        private DeckListContainer _deckListContainer;

        /// <summary>
        /// Holds one entry (DeckBaseContainer) per deck; the edit of a deck runs on the deck its
        /// entry holds.
        /// </summary>
        [SerializeField]
        private EditableDeckSelectContainer _deckSelectContainer;

        [SerializeField]
        private DeckEditContainer _deckEditContainer;

        /// <summary>
        /// The owned cards under the deck being edited: a flick up puts one in, a flick down takes one out.
        /// </summary>
        [SerializeField]
        private DeckCardContainerList _deckCardContainerList;

        [SerializeField]
        private DeckAllianceContainer _allianceContainer;

        [SerializeField]
        private DeckGuardianContainer _guardianContainer;

        [SerializeField]
        private CardListContainer _cardListContainer;

        [SerializeField]
        private DeckRecipeContainer _deckRecipeContainer;

        /// <summary>
        /// Windows are fetched by type with Get&lt;T&gt;; the handlers each type needs are
        /// registered in _InitializeModalWindows.
        /// </summary>
        [SerializeField]
        private ModalWindowManager _modalWindowManager;

        #endregion

        #region private field

        /// <summary>
        /// Gives the services, the scene parameter, the DeckController that reads stored data, and
        /// the DeckEditController that changes the edited deck.
        /// </summary>
        private DeckSceneController _rootController;

        /// <summary>
        /// The owned cards; _ReloadUserData swaps in a new object after each commit and passes it
        /// on to the deck select container.
        /// </summary>
        private UserCardPossession _userCardPossession;

        /// <summary>
        /// Replaced as a whole by _ReloadUserData; new deck ids are derived from the largest ID in
        /// it.
        /// </summary>
        private List<UserDeck> _userDeckList = new List<UserDeck>();

        /// <summary>
        /// The deck being edited (the deck its list entry shows; the player's data keeps the stored deck until the save
        /// commits).
        /// </summary>
        private UserDeck _editingDeck;

        /// <summary>
        /// The list entry of the deck being edited, handed to the DeckEditController; null for a
        /// deck that has no entry and outside editing.
        /// </summary>
        private DeckBaseContainer _editingDeckBaseContainer;

        /// <summary>
        /// Set by StartNewDeck and cleared by EditDeck or after a successful _Save. It picks the
        /// back target on the guardian screen, the display state of the edit screen, and whether
        /// CancelEdit drops the entry or reloads the stored deck.
        /// </summary>
        private bool _isNewDeck;

        /// <summary>
        /// Updated by the guardian container's onGuardianChanged, so the footer's main button on
        /// the guardian screen commits whichever guardian is showing when it is pressed.
        /// </summary>
        private uint _selectedGuardianId;

        /// <summary>
        /// The recipe that the recipe windows act on; set by the detail and ConfirmUseRecipe, and
        /// cleared whenever the list is shown.
        /// </summary>
        private DeckRecipe _selectedRecipe;

        /// <summary>
        /// Created on the first ShowCardList and kept for later visits; the card list search window
        /// replaces it with the condition it returns.
        /// </summary>
        private UserCardSearchCondition _cardListSearchCondition;

        /// <summary>
        /// A separate condition for the edit screen's owned-card list, so filters on the card list
        /// screen don't leak into editing; read through _EditSearchCondition.
        /// </summary>
        private UserCardSearchCondition _editSearchCondition;

        private CardListContainer.TabType _cardListTab = CardListContainer.TabType.PossessionOnly;

        private List<uint> _cardListAllianceIdList;

        /// <summary>
        /// Read through _RecipeSearchCondition, which creates it on first use; the recipe search
        /// window replaces it.
        /// </summary>
        private UserRecipeSearchCondition _recipeSearchCondition;

        #endregion

        #region property

        /// <summary>
        /// Written only by _SetDisplayState, so it always matches what the header and footer were
        /// last told.
        /// </summary>
        public DisplayState CurrentDisplayState { get; private set; }

        /// <summary>
        /// The deck in the edit screen, or null outside it.
        /// </summary>
        public UserDeck EditingDeck
        {
            get { return _editingDeck; }
        }

        /// <summary>
        /// The decks as last read from the deck service.
        /// </summary>
        public IList<UserDeck> UserDeckList
        {
            // A read-only wrapper around the list object of the moment; a wrapper taken before a
            // _ReloadUserData keeps showing the old list.
            get { return _userDeckList.AsReadOnly(); }
        }

        public UserCardPossession UserCardPossession
        {
            get { return _userCardPossession; }
        }

        /// <summary>
        /// The code the deck code server gave for the last published deck.
        /// </summary>
        public string LastPublishedDeckCode { get; private set; }

        public int DustNum
        {
            get
            {
                // Read again on every access rather than cached, so a value taken after a commit
                // reflects what the profile service returns then; with no profile it is 0.
                var profile = _rootController.ServiceManager.UserProfileService.GetUserProfileModel();
                return profile == null ? 0 : profile.DustNum;
            }
        }

        #endregion

        #region public method

        /// <summary>
        /// Wires the containers' and windows' events and reads the decks and the cards owned; runs once, after the
        /// deck and edit controllers are initialized.
        /// </summary>
        public void Initialize(DeckSceneController rootController)
        {
            _rootController = rootController;
            // Initialized before _InitializeModalWindows registers its handlers and before any
            // window is fetched.
            _modalWindowManager.Initialize();

            _mainHeader.Initialize();
            _mainFooter.Initialize();

            // The landing's three buttons go straight to their screens; the recipe button of the
            // deck list opens the same recipe list.
            _landingContainer.onDeckListButtonClicked += ShowDeckSelect;
            _landingContainer.onCardListButtonClicked += ShowCardList;
            _landingContainer.onDeckRecipeButtonClicked += ShowDeckRecipeList;
            _deckListContainer.onRecipeButtonClicked += ShowDeckRecipeList;

            _deckSelectContainer.Initialize();
            _deckSelectContainer.onNewDeckClicked += StartNewDeck;
            _deckSelectContainer.onDeckDetailClickedEnd += _OnDeckDetailClicked;
            // A reset does not delete right away: ConfirmDeleteDeck keeps the deck and opens the
            // confirm window, whose Yes deletes it.
            _deckSelectContainer.onResetClicked += deckBaseContainer => ConfirmDeleteDeck(deckBaseContainer.GetDeck());
            // The guardian of the deck being edited is changed on the guardian screen of its alliance.
            _deckSelectContainer.onGuardianClicked += deckBaseContainer =>
            {
                // Only the entry of the deck being edited reacts. SelectAlliance then starts from
                // the deck's own guardian as long as _isNewDeck is false.
                if (_editingDeck != null && deckBaseContainer.GetDeck().ID == _editingDeck.ID)
                {
                    SelectAlliance(_editingDeck.AllianceId);
                }
            };
            _deckSelectContainer.onDeckCardClicked += _ShowCardDetail;
            // The bool that AddCard and RemoveCard return is dropped here; a refused flick only
            // logs.
            _deckSelectContainer.onDeckCardPositiveFlicked += cardInfo => AddCard(cardInfo);
            _deckSelectContainer.onDeckCardNegativeFlicked += cardInfo => RemoveCard(cardInfo);
            // Subscribe is what sends the request; the returned code lands in
            // LastPublishedDeckCode and is shown in a window.
            _deckSelectContainer.onPublishDeckCodeButtonClicked += userDeck => PublishDeckCode(userDeck).Subscribe();

            _deckEditContainer.onCardPositiveFlicked += cardInfo => AddCard(cardInfo);
            _deckEditContainer.onCardNegativeFlicked += cardInfo => RemoveCard(cardInfo);
            _deckEditContainer.onCardClicked += _ShowCardDetailForEdit;
            _deckEditContainer.onPublishDeckCodeButtonClicked += userDeck => PublishDeckCode(userDeck).Subscribe();
            _deckEditContainer.onHelpButtonClicked += () => _modalWindowManager.Get<DeckHelpModalWindow>().Show();
            _deckEditContainer.onAllianceFilterChanged += allianceIdList =>
            {
                // The alliance filter changes the edit condition in place, and the owned-card list
                // is built again from it.
                _EditSearchCondition.SetAllianceFilter(allianceIdList);
                _ShowOwnedCardsForEdit();
            };

            _deckCardContainerList.Initialize();
            _deckCardContainerList.onCardPositiveFlicked += cardInfo => AddCard(cardInfo);
            _deckCardContainerList.onCardNegativeFlicked += cardInfo => RemoveCard(cardInfo);
            _deckCardContainerList.onDeckCardForEditClicked += _ShowCardDetailForEdit;

            _guardianContainer.Initialize(_modalWindowManager);
            _guardianContainer.onGuardianChanged += guardian => _selectedGuardianId = guardian.ID;

            // The card list's alliance filter is offered every alliance the service marks
            // selectable.
            _cardListContainer.Initialize(_rootController.ServiceManager.AllianceService.CreateSelectableAll());
            _cardListContainer.onDeckCardClicked += _ShowCardDetail;
            _cardListContainer.onTabClick += tabType =>
            {
                _cardListTab = tabType;
                // Rebuilding through ShowCardList hides and shows the card list again with the
                // current possession and condition.
                ShowCardList();
            };
            _cardListContainer.onAllianceFilterChanged += allianceIdList =>
            {
                _cardListAllianceIdList = allianceIdList;
                ShowCardList();
            };

            _deckRecipeContainer.Initialize();
            // Opening a recipe only switches the header, footer and buttons to its detail; closing
            // it reruns ShowDeckRecipeList, which reloads the visible list in place.
            _deckRecipeContainer.onDeckRecipeOpened += recipeContainer => _ShowDeckRecipeDetail(recipeContainer.DeckRecipe);
            _deckRecipeContainer.onDeckRecipeClosed += _ => ShowDeckRecipeList();
            _deckRecipeContainer.onDeckRecipeCardClicked += _ShowCardDetail;
            _deckRecipeContainer.onTabClick += userType =>
            {
                // Changing the tab sets the user type on the shared recipe condition (creating it
                // on first use) and lists again.
                _RecipeSearchCondition.UserType = userType;
                ShowDeckRecipeList();
            };

            _InitializeModalWindows();

            // Stored data is read only after all wiring, and the deck select container gets the
            // possession before its Initialize takes the deck list.
            _ReloadUserData();
            _deckSelectContainer.UserCardPossession = _userCardPossession;
            _deckSelectContainer.Initialize(_userDeckList);
            // The edit controller starts without an entry; _BeginEdit hands it one when an edit
            // starts.
            _rootController.DeckEditController.SetDeckBaseContainer(null);
        }

        /// <summary>
        /// The first screen: the deck list when another scene sent the player here to pick a deck, the landing
        /// otherwise.
        /// </summary>
        public void ShowInit()
        {
            var sceneParam = _rootController.SceneParam;
            // This is the same test as _IsReturnToOtherScene; when it holds, the deck list's back
            // button also leaves the scene.
            if (sceneParam != null && sceneParam.SceneInitType == DeckSceneParam.SceneType.DeckSelect)
            {
                ShowDeckSelect();
            }
            else
            {
                ShowLanding();
            }
        }

        public void ShowLanding()
        {
            _HideAll();
            _landingContainer.Show();
            _SetDisplayState(DisplayState.DeckLanding);
            // From the landing, back leaves the deck scene through GoBackScene.
            _mainFooter.SetBackButtonAction(GoBackScene);
        }

        public void ShowDeckSelect()
        {
            _HideAll();
            // Showing the list ends any edit state: the deck and its entry are dropped, though
            // _isNewDeck is left as it is.
            _editingDeck = null;
            _editingDeckBaseContainer = null;
            _deckListContainer.Show();
            _deckSelectContainer.Show();
            _SetDisplayState(DisplayState.DeckSelect);
            // When another scene sent the player to pick a deck, back returns there; otherwise it
            // goes to the landing.
            _mainFooter.SetBackButtonAction(_IsReturnToOtherScene() ? (Action)GoBackScene : ShowLanding);
        }

        /// <summary>
        /// New deck: the alliance comes first, then the guardian, then the edit screen.
        /// </summary>
        public void StartNewDeck()
        {
            // At the limit only a warning is logged and no screen changes, so the button looks as
            // if it does nothing.
            if (_userDeckList.Count >= Config.MAX_DECK_NUM)
            {
                Debug.LogWarning("DeckTransitionController: the deck limit is reached (" + Config.MAX_DECK_NUM + ")");
                return;
            }
            _isNewDeck = true;
            ShowAllianceSelection();
        }

        public void ShowAllianceSelection()
        {
            _HideAll();
            var allianceModelList = _rootController.ServiceManager.AllianceService.CreateSelectableAll();
            // The container starts on the first selectable alliance, or on id 1 when the service
            // returns none.
            _allianceContainer.Initialize(allianceModelList, allianceModelList.Count > 0 ? allianceModelList[0].ID : 1u);
            _allianceContainer.Show();
            _SetDisplayState(DisplayState.AllianceSelection);
            // The lambda reads the container's selection when the button is pressed, not when the
            // screen opens.
            _mainFooter.SetMainButtonAction(() => SelectAlliance(_allianceContainer.SelectedAllianceId));
            _mainFooter.SetBackButtonAction(ShowDeckSelect);
        }

        /// <summary>
        /// The alliance of the new deck is chosen: the guardians of that alliance are offered next.
        /// </summary>
        public void SelectAlliance(uint allianceId)
        {
            var allianceModel = _rootController.ServiceManager.AllianceService.CreateById(allianceId);
            var guardianList = _rootController.ServiceManager.GuardianService.CreateByAllianceId(allianceId);
            // For example, guardians [A unusable, B usable] give B; with no usable guardian the id
            // is 0.
            var firstUsable = guardianList.FirstOrDefault(guardian => guardian.IsUsable);
            // A deck being edited starts from its own guardian; a new deck from the first one the player may use.
            _selectedGuardianId = !_isNewDeck && _editingDeck != null ? _editingDeck.GuardianId : (firstUsable == null ? 0u : firstUsable.ID);

            _allianceContainer.Hide();
            _guardianContainer.Show(allianceModel, guardianList, _selectedGuardianId);
            _SetDisplayState(DisplayState.GuardianDetail);
            _mainFooter.SetMainButtonAction(() => SelectGuardian(_selectedGuardianId));
            // A new deck steps back to the alliance screen, while a deck being edited goes back to
            // its edit screen unchanged.
            _mainFooter.SetBackButtonAction(_isNewDeck ? (Action)ShowAllianceSelection : ShowDeckEdit);
        }

        /// <summary>
        /// The guardian is chosen: a new deck gets its entry in the list and opens for editing; an edited deck takes
        /// the guardian and goes back to its edit screen.
        /// </summary>
        public void SelectGuardian(uint guardianId)
        {
            var guardian = _rootController.ServiceManager.GuardianService.CreateById(guardianId);
            // The guardian is read again by id, so an id that is unknown or not usable stops here
            // with only a log.
            if (guardian == null || !guardian.IsUsable)
            {
                Debug.LogWarning("DeckTransitionController: guardian " + guardianId + " is not usable");
                return;
            }
            // The hide is given an empty callback; the next screen is shown right after without
            // waiting for it.
            _guardianContainer.Hide(() => { });

            if (_isNewDeck)
            {
                // The alliance comes from the guardian, not from the alliance screen, so the
                // deck's alliance always matches its guardian.
                var allianceId = _rootController.ServiceManager.GuardianService.GetAllianceIdByGuardianId(guardianId);
                var allianceModel = _rootController.ServiceManager.AllianceService.CreateById(allianceId);
                // The new id is the largest id plus one: decks with ids 1, 2 and 5 give 6, and an
                // empty list gives 1.
                uint newDeckId = _userDeckList.Count == 0 ? 1u : _userDeckList.Max(deck => deck.ID) + 1u;
                // A new deck starts with the alliance's name, no cards and the current time text.
                var newDeck = new UserDeck(newDeckId, allianceModel.Name, allianceId, guardianId, new List<uint>(), _CurrentDateTimeText());
                // The entry is added to the list before editing starts so that _BeginEdit can hand
                // it to the edit controller.
                _editingDeckBaseContainer = _deckSelectContainer.AddDeckBaseContainer(newDeck);
                _deckSelectContainer.TransitNewDeckEdit(_editingDeckBaseContainer);
                _BeginEdit(newDeck);
            }
            else
            {
                // The guardian is set on the deck held by the list entry. Cards the new guardian
                // can't use stay in the deck, and SaveDeck then refuses to save it.
                _editingDeck.GuardianId = guardianId;
                ShowDeckEdit();
            }
        }

        /// <summary>
        /// An existing deck opens for editing.
        /// </summary>
        public void EditDeck(uint userDeckId)
        {
            var userDeck = _userDeckList.FirstOrDefault(deck => deck.ID == userDeckId);
            if (userDeck == null)
            {
                Debug.LogWarning("DeckTransitionController: no deck " + userDeckId);
                return;
            }
            _isNewDeck = false;
            // The list's entry is preferred, because the edit controller changes the deck the
            // entry holds.
            _editingDeckBaseContainer = _deckSelectContainer.GetDeckBaseContainer(userDeckId);
            if (_editingDeckBaseContainer != null)
            {
                _deckSelectContainer.TransitFromListToEdit(_editingDeckBaseContainer);
            }
            // The edit controller changes the deck its list entry holds; the stored deck is read again on a cancel.
            _BeginEdit(_editingDeckBaseContainer != null ? _editingDeckBaseContainer.GetDeck() : userDeck);
        }

        public void ShowDeckEdit()
        {
            // keepDeckSelect leaves the list and its entry on screen while the edit container and
            // owned-card list open.
            _HideAll(keepDeckSelect: true);
            _deckEditContainer.Show(_editingDeck, DustNum);
            _ShowOwnedCardsForEdit();
            // Only the state differs for a new deck, so the header and footer can tell the two
            // edits apart.
            _SetDisplayState(_isNewDeck ? DisplayState.DeckEditForNew : DisplayState.DeckEdit);
            _mainFooter.SetMainButtonAction(() => SaveDeck());
            _mainFooter.SetBackButtonAction(ConfirmCancelEdit);
            _mainFooter.SetSearchButtonAction(_ShowCardSearch);
        }

        /// <summary>
        /// Puts a card into the deck being edited when the deck's rules allow it: copies of one card status under
        /// its limit, fewer copies than owned, the deck not full and the card usable with the deck's guardian.
        /// Returns whether the card went in.
        /// </summary>
        public bool AddCard(CardInfo cardInfo)
        {
            // The first rule that fails in _CheckAddCard gives the logged reason; nothing is shown
            // to the player.
            string reason = _CheckAddCard(cardInfo);
            if (reason != null)
            {
                Debug.Log("DeckTransitionController: card " + cardInfo.ID + " not added: " + reason);
                return false;
            }
            // The deck and its views are changed by the edit controller, not here.
            _rootController.DeckEditController.AddCardToDeck(cardInfo);
            return true;
        }

        /// <summary>
        /// Takes one copy of a card out of the deck being edited; false when the deck holds none.
        /// </summary>
        public bool RemoveCard(CardInfo cardInfo)
        {
            // With no deck in edit, or no copy of the card in it, nothing changes and false is
            // returned.
            if (_editingDeck == null || !_editingDeck.CanRemoveCard(cardInfo))
            {
                return false;
            }
            _rootController.DeckEditController.RemoveCardFromDeck(cardInfo);
            return true;
        }

        /// <summary>
        /// The edit screen's "fix" button: a deck without the full count of cards asks first (DeckIllegalModalWindow,
        /// Yes saves as it is); a deck with cards its guardian can't use is not saved.
        /// </summary>
        public void SaveDeck()
        {
            if (_editingDeck == null)
            {
                return;
            }
            // The guardian check runs before the count check, so the illegal-count window, whose
            // Yes saves, is never offered for such a deck.
            if (_editingDeck.HasInvalidDeckGuardianIdCard())
            {
                Debug.LogWarning("DeckTransitionController: the deck holds cards its guardian can't use");
                return;
            }
            // A count that is off opens the window; its Yes (wired in _InitializeModalWindows)
            // calls _CommitSave with the deck being edited at that moment.
            if (!_editingDeck.IsValidDeckCardNum)
            {
                _modalWindowManager.Get<DeckIllegalModalWindow>().Show();
                return;
            }
            _CommitSave(_editingDeck);
        }

        public void ConfirmCancelEdit()
        {
            _modalWindowManager.Get<DeckEditCancelConfirmModalWindow>().Show();
        }

        /// <summary>
        /// Leaves the edit screen without saving: a new deck is dropped from the list, an edited one keeps what was
        /// stored.
        /// </summary>
        public void CancelEdit()
        {
            if (_editingDeck == null)
            {
                return;
            }
            // The id is kept because the reload below replaces the deck objects, and
            // ShowDeckSelect clears _editingDeck.
            uint deckId = _editingDeck.ID;
            if (_isNewDeck && _editingDeckBaseContainer != null)
            {
                // A new deck only has to lose its list entry.
                _deckSelectContainer.DeleteDeckBaseContainer(_editingDeckBaseContainer);
            }
            else
            {
                // The edits went into the list entry's deck: the stored one is read back from the player's data.
                _ReloadUserData();
                var stored = _userDeckList.FirstOrDefault(deck => deck.ID == deckId);
                if (stored != null)
                {
                    // The entry is given back the stored deck, throwing away the changes made to
                    // the deck it held.
                    _deckSelectContainer.UpdateDeckBaseContainer(deckId, stored);
                }
                _deckSelectContainer.PlayEditCanceledAnimation(deckId);
            }
            ShowDeckSelect();
        }

        public void ConfirmDeleteDeck(UserDeck userDeck)
        {
            var window = _modalWindowManager.Get<DeckResetConfirmModalWindow>();
            // Kept for the confirm window's Yes; a later reset on another deck replaces it before
            // the player answers.
            _deckToDelete = userDeck;
            window.Show(userDeck.Name);
        }

        /// <summary>
        /// Deletes a deck from the player's data and from the list.
        /// </summary>
        public IObservable<Unit> DeleteDeck(UserDeck userDeck)
        {
            // The delete service adds its work to the transaction; nothing is written until
            // _Commit's stream is subscribed.
            var tx = new StorableDaoTransaction();
            new DeleteDeckService(userDeck, _rootController.ServiceManager.DeckService).Execute(tx);
            // Reloading, removing the entry and the toast all run only after the commit succeeds;
            // the window's Yes is what subscribes.
            return _Commit(tx).Do(_ =>
            {
                _ReloadUserData();
                _deckSelectContainer.DeleteDeckBaseContainer(userDeck.ID);
                _modalWindowManager.Get<DeckResetToastWindow>().Show(userDeck.Name);
            });
        }

        /// <summary>
        /// Asks to make one copy of a card from dust (CardListCreateConfirmModalWindow); false, with no window, when
        /// the card can't be made or the dust is short.
        /// </summary>
        public bool ConfirmBuyCard(CardInfo cardInfo)
        {
            // Both a card that can't be made and short dust end here with a log and no window. For
            // example, 90 dust against a card needing 100 returns false.
            if (!cardInfo.IsCraftable || DustNum < cardInfo.DustNumForBuy)
            {
                Debug.Log("DeckTransitionController: card " + cardInfo.ID + " can't be made (craftable " + cardInfo.IsCraftable + ", dust " + DustNum + " of " + cardInfo.DustNumForBuy + ")");
                return false;
            }
            // The window gets the dust from before the purchase so it can show the balance.
            _modalWindowManager.Get<CardListCreateConfirmModalWindow>().Show(cardInfo, DustNum);
            return true;
        }

        /// <summary>
        /// Makes one copy of a card for its dust.
        /// </summary>
        public IObservable<Unit> BuyCard(CardInfo cardInfo)
        {
            // BuyCard makes the same check itself, so a call that does not come through the
            // confirm window is gated too; a failure arrives as an error on the stream.
            if (!cardInfo.IsCraftable || DustNum < cardInfo.DustNumForBuy)
            {
                return Observable.Throw<Unit>(new InvalidOperationException("card " + cardInfo.ID + " can't be made with " + DustNum + " dust"));
            }
            var tx = new StorableDaoTransaction();
            new BuyCardService(cardInfo, _rootController.ServiceManager.UserProfileService, _rootController.ServiceManager.CardPossessionService).Execute(tx);
            return _Commit(tx).Do(_ =>
            {
                _ReloadUserData();
                // Both the card list and the edit screen's dust display are refreshed, each only
                // if visible.
                _RefreshCardViews();
                _modalWindowManager.Get<CardListCreateToastWindow>().Show(cardInfo.Name);
            });
        }

        /// <summary>
        /// Asks to break one copy of a card for dust: when decks hold more copies than would be left, the alert
        /// listing them comes first (CardListBreakAlertModalWindow), then the confirm window.
        /// </summary>
        public bool ConfirmSellCard(CardInfo cardInfo)
        {
            int possession = _userCardPossession.GetCardNumByCardId(cardInfo.ID);
            // With no copy owned, nothing is shown and false is returned.
            if (possession <= 0)
            {
                return false;
            }
            // Decks holding more copies than would be left are listed. Owning 3 leaves 2: a deck
            // with 3 copies is listed, a deck with 2 is not.
            var deckNameList = _userDeckList.Where(deck => deck.GetCardNumByCardId(cardInfo.ID) > possession - 1)
                                            .Select(deck => deck.Name).ToList();
            if (deckNameList.Count > 0)
            {
                // The alert's Yes opens the same confirm window as the branch below, with the same
                // card.
                _modalWindowManager.Get<CardListBreakAlertModalWindow>().Show(deckNameList, cardInfo);
            }
            else
            {
                _modalWindowManager.Get<CardListBreakConfirmModalWindow>().Show(cardInfo, DustNum);
            }
            return true;
        }

        /// <summary>
        /// Breaks the given cards (one copy per entry) for dust; decks lose the copies no longer owned.
        /// </summary>
        public IObservable<Unit> SellCards(IList<CardInfo> cardInfoList)
        {
            // Entries are counted per card id against copies owned. Two entries of a card owned
            // once fail before any transaction is built.
            foreach (var group in cardInfoList.GroupBy(cardInfo => cardInfo.ID))
            {
                if (_userCardPossession.GetCardNumByCardId(group.Key) < group.Count())
                {
                    return Observable.Throw<Unit>(new InvalidOperationException("card " + group.Key + " is not owned " + group.Count() + " times"));
                }
            }
            var tx = new StorableDaoTransaction();
            // The deck service goes in as well, since selling takes the copies no longer owned out
            // of the decks.
            new SellCardService(cardInfoList, _rootController.ServiceManager.UserProfileService, _rootController.ServiceManager.CardPossessionService, _rootController.ServiceManager.DeckService).Execute(tx);
            return _Commit(tx).Do(_ =>
            {
                _ReloadUserData();
                _RefreshCardViews();
                if (_editingDeck != null && _deckEditContainer.Visible)
                {
                    // The edit view is updated once per distinct card sold, using its first entry,
                    // with the possession just reloaded.
                    foreach (var sold in cardInfoList.GroupBy(cardInfo => cardInfo.ID).Select(group => group.First()))
                    {
                        _rootController.DeckEditController.UpdateViewBySellInDeckEdit(sold, _userCardPossession, _EditSearchCondition, _UsableCardInfoList());
                    }
                }
                // The toast counts entries (copies broken), not distinct cards.
                _modalWindowManager.Get<CardListBreakToastWindow>().Show(cardInfoList.Count);
            });
        }

        public void ShowCardList()
        {
            _HideAll();
            // The condition survives between visits, but it gets the current possession on each
            // show.
            _cardListSearchCondition = _cardListSearchCondition ?? _NewSearchCondition();
            _cardListSearchCondition.UserCardPossession = _userCardPossession;
            _cardListContainer.Show(_UsableCardInfoList(), _userCardPossession, DustNum, _cardListSearchCondition.IsDisplayDustNum);
            _SetDisplayState(DisplayState.CardList);
            // On the card list, the main button breaks all the cards the possession reports for
            // bulk selling.
            _mainFooter.SetMainButtonAction(_ConfirmSellAll);
            _mainFooter.SetBackButtonAction(ShowLanding);
            _mainFooter.SetSearchButtonAction(_ShowCardListSearch);
        }

        public void ShowDeckRecipeList()
        {
            // Leaving a recipe detail clears the recipe, so the set-deck window's Yes does nothing
            // until another recipe is chosen.
            _selectedRecipe = null;
            // All recipes are read each time and then sorted and filtered by the shared condition.
            var recipeList = _RecipeSearchCondition.SortAndFilter(_rootController.ServiceManager.DeckRecipeService.CreateAllDeckRecipe());
            // Shown already (a recipe's detail left, another tab): the list reloads in place, as a hide's fade would
            // end after the new show and take its recipes down.
            if (_deckRecipeContainer.Visible)
            {
                _deckRecipeContainer.Reload(recipeList, _userCardPossession, DustNum, _RecipeSearchCondition.UserType);
            }
            else
            {
                _HideAll();
                _deckRecipeContainer.Show(recipeList, _userCardPossession, DustNum, _RecipeSearchCondition.UserType);
            }
            _SetDisplayState(DisplayState.DeckRecipeList);
            _mainFooter.SetBackButtonAction(ShowLanding);
            // The search window works on the shared condition object, and on its OK that object
            // becomes the condition.
            _mainFooter.SetSearchButtonAction(() =>
                _modalWindowManager.Get<RecipeSearchModalWindow>().Show(_RecipeSearchCondition, _rootController.ServiceManager.DeckRecipeService.CreateAllDeckRecipe()));
        }

        /// <summary>
        /// The recipe's "use" button: a recipe whose cards the player lacks says how many are short
        /// (RecipeCardShortModalWindow); otherwise the player picks the deck to fill (RecipeSetDeckModalWindow).
        /// </summary>
        public bool ConfirmUseRecipe(DeckRecipe deckRecipe)
        {
            _selectedRecipe = deckRecipe;
            // The guardian is checked first; an unusable one shows the shortage window with reason
            // GUARDIAN and a count of 1.
            var guardian = _rootController.ServiceManager.GuardianService.CreateById(deckRecipe.GuardianModel.ID);
            if (guardian == null || !guardian.IsUsable)
            {
                _modalWindowManager.Get<RecipeCardShortModalWindow>().Show(RecipeCardShortModalWindow.ShortageReason.GUARDIAN, 1);
                return false;
            }
            // The shortage counts recipe slots not covered by owned copies: 40 card ids with 37
            // covered give 3.
            int shortCards = deckRecipe.CardIdList.Count - deckRecipe.GetSufficientCardNumInRecipe(_userCardPossession);
            if (shortCards > 0)
            {
                _modalWindowManager.Get<RecipeCardShortModalWindow>().Show(RecipeCardShortModalWindow.ShortageReason.CARD, shortCards);
                return false;
            }
            // The window lists the player's decks; its Yes calls UseRecipe with _selectedRecipe
            // and the deck the window selects.
            _modalWindowManager.Get<RecipeSetDeckModalWindow>().Show(_userDeckList);
            return true;
        }

        /// <summary>
        /// Fills a deck with a recipe (deck 0: a new deck) and saves it.
        /// </summary>
        public IObservable<Unit> UseRecipe(DeckRecipe deckRecipe, uint userDeckId)
        {
            var model = deckRecipe.DeckRecipeModel;
            var target = _userDeckList.FirstOrDefault(deck => deck.ID == userDeckId);
            // A deck that is not found gets the largest id plus one (1 for an empty list), the
            // same rule as SelectGuardian.
            uint deckId = target != null ? target.ID : (_userDeckList.Count == 0 ? 1u : _userDeckList.Max(deck => deck.ID) + 1u);
            // The limit applies only when the recipe makes a new deck; filling an existing deck is
            // always allowed.
            if (target == null && _userDeckList.Count >= Config.MAX_DECK_NUM)
            {
                return Observable.Throw<Unit>(new InvalidOperationException("the deck limit is reached"));
            }
            // An existing deck keeps its name; a new one is named after the recipe's alliance.
            string name = target != null ? target.Name : deckRecipe.AllianceModel.Name;
            // The recipe's card ids are copied into a new list, and alliance, guardian and time
            // are all taken from the recipe.
            var userDeck = new UserDeck(deckId, name, deckRecipe.AllianceModel.ID, deckRecipe.GuardianModel.ID, deckRecipe.CardIdList.ToList(), _CurrentDateTimeText());
            return _Save(userDeck, target == null);
        }

        /// <summary>
        /// Asks the deck code server for a code of the deck; the code is kept in LastPublishedDeckCode and shown in the common window.
        /// </summary>
        public IObservable<string> PublishDeckCode(UserDeck userDeck)
        {
            // Nothing is requested until the stream is subscribed; the Do runs for each code the
            // stream delivers.
            var observable = DeckCodeHelper.GetDeckCode(userDeck.AllianceId, userDeck.GuardianId, userDeck.CardIdList.ToArray())
                                           .Do(code =>
                                           {
                                               LastPublishedDeckCode = code;
                                               var window = _modalWindowManager.Get<CommonModalWindow>();
                                               // OK only hides the window; the code stays in
                                               // LastPublishedDeckCode.
                                               window.Show(userDeck.Name, code, CommonModalWindow.ModalType.Normal, onOK: window.Hide);
                                           });
            return observable;
        }

        /// <summary>
        /// Back to the scene that sent the player here (the main menu by default).
        /// </summary>
        public void GoBackScene()
        {
            var sceneParam = _rootController.SceneParam;
            if (sceneParam == null)
            {
                // Without a scene parameter there is nothing to return to, so the player goes to
                // the main menu.
                SceneSwitcher.SwitchScene(Scenes.MainMenu);
                return;
            }
            SceneSwitcher.SwitchScene(sceneParam.ReturnSceneType, sceneParam.ReturnSceneParam);
        }

        #endregion

        #region private method

        /// <summary>
        /// Set by ConfirmDeleteDeck and read by the reset window's Yes; it is not cleared after the
        /// delete.
        /// </summary>
        private UserDeck _deckToDelete;

        private void _InitializeModalWindows()
        {
            // Each window type gets its handlers here; the handlers call public methods and read
            // fields when clicked, not when registered.
            _modalWindowManager.SetInitializer<DeckIllegalModalWindow>(window =>
            {
                window.onYesButtonClicked += () =>
                {
                    window.Hide();
                    // Saves without the count check SaveDeck made, and takes _editingDeck as it is
                    // when Yes is pressed.
                    _CommitSave(_editingDeck);
                };
                window.onNoButtonClicked += window.Hide;
            });
            _modalWindowManager.SetInitializer<DeckEditCancelConfirmModalWindow>(window =>
            {
                window.onYesButtonClicked += () =>
                {
                    window.Hide();
                    CancelEdit();
                };
                window.onNoButtonClicked += window.Hide;
            });
            _modalWindowManager.SetInitializer<DeckResetConfirmModalWindow>(window =>
            {
                window.onYesButtonClicked += () =>
                {
                    window.Hide();
                    if (_deckToDelete != null)
                    {
                        // DeleteDeck builds a cold stream; this Subscribe is what commits the
                        // delete.
                        DeleteDeck(_deckToDelete).Subscribe();
                    }
                };
                window.onNoButtonClicked += window.Hide;
            });
            _modalWindowManager.SetInitializer<CardListSearchModalWindow>(window =>
            {
                window.onSearchButtonClicked += condition =>
                {
                    window.Hide();
                    // The window's condition becomes the card list condition, and the card list is
                    // shown again with it.
                    _cardListSearchCondition = condition;
                    ShowCardList();
                };
                window.onCancelButtonClicked += window.Hide;
            });
            _modalWindowManager.SetInitializer<RecipeSearchModalWindow>(window =>
            {
                window.Initialize(_rootController.ServiceManager.AllianceService.CreateSelectableAll(),
                                  _rootController.ServiceManager.DeckRecipeService.CreateAllDeckRecipeLabelModel());
                window.onOkButtonClicked += () =>
                {
                    window.Hide();
                    _recipeSearchCondition = window.UserRecipeSearchCondition;
                    ShowDeckRecipeList();
                };
                window.onCancelButtonClicked += window.Hide;
            });
            _modalWindowManager.SetInitializer<CardSearchModalWindow>(window =>
            {
                window.onSearchButtonClicked += condition =>
                {
                    window.Hide();
                    // Only the edit screen's condition changes here; the card list's is left
                    // alone.
                    _editSearchCondition = condition;
                    _ShowOwnedCardsForEdit();
                };
                window.onCancelButtonClicked += window.Hide;
            });
            _modalWindowManager.SetInitializer<CardDetailModalWindow>(window =>
            {
                // The detail's make and break buttons only open the confirm windows; the bool
                // results are dropped.
                window.onCardBuyButtonClicked += cardInfo => ConfirmBuyCard(cardInfo);
                window.onCardSellButtonClicked += cardInfo => ConfirmSellCard(cardInfo);
            });
            _modalWindowManager.SetInitializer<CardDetailEditModalWindow>(window =>
            {
                // Plus and minus put a copy in and take one out, under the deck's rules.
                window.onPlusButtonClicked += cardInfo => AddCard(cardInfo);
                window.onMinusButtonClicked += cardInfo => RemoveCard(cardInfo);
                window.onOkButtonClicked += window.Hide;
                window.onCardBuyButtonClicked += cardInfo => ConfirmBuyCard(cardInfo);
                window.onCardSellButtonClicked += cardInfo => ConfirmSellCard(cardInfo);
            });
            _modalWindowManager.SetInitializer<CardListCreateConfirmModalWindow>(window =>
            {
                window.OnYesObservable().Subscribe(_ =>
                {
                    window.Hide();
                    // The window's own card is bought; BuyCard checks the dust again before
                    // committing.
                    BuyCard(window.CardInfo).Subscribe();
                });
            });
            _modalWindowManager.SetInitializer<CardListBreakAlertModalWindow>(window =>
            {
                window.OnYesObservable().Subscribe(_ =>
                {
                    window.Hide();
                    // After the alert the same card moves on to the break confirm, with the dust
                    // at this moment.
                    _modalWindowManager.Get<CardListBreakConfirmModalWindow>().Show(window.CardInfo, DustNum);
                });
            });
            _modalWindowManager.SetInitializer<CardListBreakConfirmModalWindow>(window =>
            {
                window.OnYesObservable().Subscribe(_ =>
                {
                    window.Hide();
                    // The window's cards are copied into a new list before SellCards groups and
                    // checks them.
                    SellCards(window.CardInfoList.ToList()).Subscribe();
                });
            });
            _modalWindowManager.SetInitializer<RecipeSetDeckModalWindow>(window =>
            {
                window.OnYesObservable().Subscribe(_ =>
                {
                    window.Hide();
                    if (_selectedRecipe != null)
                    {
                        // With no recipe selected, Yes only closes the window.
                        UseRecipe(_selectedRecipe, window.SelectedDeckId).Subscribe();
                    }
                });
            });
        }

        private void _BeginEdit(UserDeck userDeck)
        {
            // The deck is set before ShowDeckEdit, which shows _editingDeck and lists owned cards
            // against it.
            _editingDeck = userDeck;
            if (_editingDeckBaseContainer != null)
            {
                // Without an entry, the edit controller is not given one here.
                _rootController.DeckEditController.SetDeckBaseContainer(_editingDeckBaseContainer);
            }
            ShowDeckEdit();
        }

        /// <summary>
        /// Why a card may not go into the deck being edited, or null when it may.
        /// </summary>
        private string _CheckAddCard(CardInfo cardInfo)
        {
            if (_editingDeck == null)
            {
                return "no deck is being edited";
            }
            // The checks run in this order, and the first that fails is the reason: with a full
            // deck, the per-card limit is not checked.
            if (_editingDeck.IsReachedMaxDeckCardNum)
            {
                return "the deck is full";
            }
            if (!_editingDeck.CanAddCard(cardInfo))
            {
                return "the deck holds " + cardInfo.MaxNumInDeck + " of this card already";
            }
            // Copies in the deck may not pass copies owned: with 2 owned and 2 in the deck, a
            // third is refused.
            if (_editingDeck.GetCardNumByCardId(cardInfo.ID) >= _userCardPossession.GetCardNumByCardId(cardInfo.ID))
            {
                return "every owned copy is in the deck";
            }
            if (!cardInfo.IsValidDeckGuardianId(_editingDeck.GuardianId))
            {
                return "the deck's guardian can't use it";
            }
            return null;
        }

        private void _CommitSave(UserDeck userDeck)
        {
            // Subscribes right away. Only on success does the entry play its animation before the
            // list is shown, which ends the edit state.
            _Save(userDeck, _isNewDeck).Subscribe(_ =>
            {
                _deckSelectContainer.PlayEditedAnimation(userDeck.ID);
                ShowDeckSelect();
            });
        }

        private IObservable<Unit> _Save(UserDeck userDeck, bool isNew)
        {
            var tx = new StorableDaoTransaction();
            new SaveDeckService(userDeck, _rootController.ServiceManager.DeckService).Execute(tx);
            // The entry is refreshed only after the commit succeeds and the stored data has been
            // read back.
            return _Commit(tx).Do(_ =>
            {
                _ReloadUserData();
                // The entry gets the deck as read back from storage, or the given deck when the
                // reload does not contain it.
                var saved = _userDeckList.FirstOrDefault(deck => deck.ID == userDeck.ID) ?? userDeck;
                // A deck without an entry (one made from a recipe) gets a new one; otherwise the
                // existing entry is updated.
                if (_deckSelectContainer.GetDeckBaseContainer(userDeck.ID) == null)
                {
                    _deckSelectContainer.AddDeckBaseContainer(saved);
                }
                else
                {
                    _deckSelectContainer.UpdateDeckBaseContainer(userDeck.ID, saved);
                }
                // After any successful save the next edit starts as an edit of a stored deck.
                _isNewDeck = false;
            });
        }

        /// <summary>
        /// Commits a transaction behind the connecting overlay when the returned stream is subscribed; a server error
        /// shows the retry dialog.
        /// </summary>
        private IObservable<Unit> _Commit(StorableDaoTransaction tx)
        {
            // The commit runs inside the connecting-overlay operator; errors go through the
            // exception operators, which can show the retry dialog.
            var commit = Observable.Return(Unit.Default)
                                   .UsingConnectingOverlayWith(_ => tx.Commit())
                                   .RethrowIfSakashoException()
                                   .ShowDialogIfGameException(ExceptionDialogType.Retry)
                                   .Select(_ => Unit.Default);
            // Callers get one Unit per commit result and chain their follow-up work with Do.
            return commit;
        }

        private void _ReloadUserData()
        {
            // Both lists are new objects, so views keep the old ones unless they are given the new
            // ones, as the deck select container is below.
            _userDeckList = _rootController.DeckController.CreateUserDeckList();
            _userCardPossession = _rootController.DeckController.CreateUserCardPossession();
            _deckSelectContainer.UserCardPossession = _userCardPossession;
        }

        private void _RefreshCardViews()
        {
            // Only views on screen are refreshed; a hidden card list is rebuilt on its next
            // ShowCardList.
            if (_cardListContainer.Visible)
            {
                // Before any card list condition exists, dust numbers are not shown.
                _cardListContainer.Reload(_UsableCardInfoList(), _userCardPossession, DustNum, _cardListSearchCondition != null && _cardListSearchCondition.IsDisplayDustNum);
            }
            if (_deckEditContainer.Visible)
            {
                _deckEditContainer.UpdateDustNumView(DustNum);
            }
        }

        private List<CardInfo> _UsableCardInfoList()
        {
            // Cards the player can't use are removed from every list this controller builds: the
            // card list, the edit screen and both searches.
            return _userCardPossession.GetCardInfoList().Where(cardInfo => cardInfo.IsUserUsable).ToList();
        }

        private void _ConfirmSellAll()
        {
            var targetList = _userCardPossession.GetBulkSellTargetCardInfoList();
            // With nothing to break, the main button does nothing.
            if (targetList.Count == 0)
            {
                return;
            }
            // The same confirm window as a single break, given the whole list; its Yes sells every
            // entry.
            _modalWindowManager.Get<CardListBreakConfirmModalWindow>().Show(targetList, DustNum);
        }

        private UserCardSearchCondition _NewSearchCondition()
        {
            // A new condition takes every selectable alliance as its filter, so no alliance is
            // filtered out at first.
            var allianceIdList = _rootController.ServiceManager.AllianceService.CreateSelectableAll().Select(model => model.ID).ToList();
            return new UserCardSearchCondition(allianceIdList, _userCardPossession);
        }

        private UserRecipeSearchCondition _RecipeSearchCondition
        {
            get
            {
                if (_recipeSearchCondition == null)
                {
                    // Built on first use with the possession of that moment and all alliances and
                    // recipe labels.
                    _recipeSearchCondition = new UserRecipeSearchCondition(_userCardPossession,
                        _rootController.ServiceManager.AllianceService.CreateSelectableAll(),
                        _rootController.ServiceManager.DeckRecipeService.CreateAllDeckRecipeLabelModel());
                    // The first tab (light players' recipes) is open at first.
                    _recipeSearchCondition.UserType = UserType.Light;
                }
                return _recipeSearchCondition;
            }
        }

        private UserCardSearchCondition _EditSearchCondition
        {
            // Created on first read, so the edit screen and its search window share one condition.
            get { return _editSearchCondition ?? (_editSearchCondition = _NewSearchCondition()); }
        }

        /// <summary>
        /// The owned cards the search condition lets through, under the deck being edited.
        /// </summary>
        private void _ShowOwnedCardsForEdit()
        {
            // Nothing is listed outside editing, since the list is shown against the deck being
            // edited.
            if (_editingDeck == null)
            {
                return;
            }
            // The condition is given the current possession before filtering, so a reload shows up
            // here.
            _EditSearchCondition.UserCardPossession = _userCardPossession;
            if (_deckCardContainerList.Visible)
            {
                // A list already on screen is hidden first, so Show builds it again from the new
                // filter.
                _deckCardContainerList.Hide(true);
            }
            _deckCardContainerList.Show(_EditSearchCondition.ApplyFilter(_UsableCardInfoList()), _editingDeck, _userCardPossession);
        }

        private void _ShowCardSearch()
        {
            var window = _modalWindowManager.Get<CardSearchModalWindow>();
            window.Show(_EditSearchCondition, _UsableCardInfoList());
        }

        private void _ShowCardListSearch()
        {
            var window = _modalWindowManager.Get<CardListSearchModalWindow>();
            // When no card list condition exists yet, the window gets a fresh one that is stored
            // only if the player searches.
            window.Show(_cardListSearchCondition ?? _NewSearchCondition(), _UsableCardInfoList());
        }

        private void _ShowCardDetail(CardInfo cardInfo)
        {
            // The general detail shows only copies owned and dust, with no deck counts.
            _modalWindowManager.Get<CardDetailModalWindow>().Show(cardInfo, _userCardPossession.GetCardNumByCardId(cardInfo.ID), DustNum);
        }

        /// <summary>
        /// A card tapped while editing: its detail with the copies in the deck, and plus, minus, make and break.
        /// </summary>
        private void _ShowCardDetailForEdit(CardInfo cardInfo)
        {
            // Outside editing, a tap falls back to the general detail.
            if (_editingDeck == null)
            {
                _ShowCardDetail(cardInfo);
                return;
            }
            // The window gets the copies in the deck, the deck's copies of this card status, the
            // deck's total, copies owned, dust, whether the guardian allows the card and whether
            // it can be made.
            _modalWindowManager.Get<CardDetailEditModalWindow>().Show(cardInfo,
                _editingDeck.GetCardNumByCardId(cardInfo.ID),
                _editingDeck.GetCardNumByCardStatusId(cardInfo.CardStatusId),
                _editingDeck.GetAllCardNum(),
                _userCardPossession.GetCardNumByCardId(cardInfo.ID),
                DustNum,
                cardInfo.IsValidDeckGuardianId(_editingDeck.GuardianId),
                cardInfo.IsCraftable);
        }

        private void _ShowDeckRecipeDetail(DeckRecipe deckRecipe)
        {
            _selectedRecipe = deckRecipe;
            // No container changes here; only the header, the footer and the footer's buttons
            // switch to the detail.
            _SetDisplayState(DisplayState.DeckRecipeDetail);
            _mainFooter.SetMainButtonAction(() => ConfirmUseRecipe(deckRecipe));
            _mainFooter.SetBackButtonAction(ShowDeckRecipeList);
        }

        private void _OnDeckDetailClicked(DeckBaseContainer deckBaseContainer)
        {
            // Called once the entry's click has ended, and its state at that time decides the
            // screen.
            switch (deckBaseContainer.CurrentState)
            {
                case DeckBaseContainer.DeckState.Detail:
                    _SetDisplayState(DisplayState.DeckDetail);
                    // From a stored deck's detail, the main button starts editing that deck by its
                    // id.
                    _mainFooter.SetMainButtonAction(() => EditDeck(deckBaseContainer.GetDeck().ID));
                    _mainFooter.SetBackButtonAction(ShowDeckSelect);
                    break;
                case DeckBaseContainer.DeckState.EditableDetail:
                    // The detail of the deck being edited keeps the edit screen's save and cancel.
                    _SetDisplayState(DisplayState.DeckEditableDetail);
                    _mainFooter.SetMainButtonAction(() => SaveDeck());
                    _mainFooter.SetBackButtonAction(ConfirmCancelEdit);
                    break;
                case DeckBaseContainer.DeckState.Edit:
                    ShowDeckEdit();
                    break;
                default:
                    // Any other state goes back to the plain deck list.
                    ShowDeckSelect();
                    break;
            }
        }

        private void _SetDisplayState(DisplayState displayState)
        {
            // The property is set before the header and footer are told, so handlers they raise
            // see the new state.
            CurrentDisplayState = displayState;
            _mainHeader.Show(displayState);
            _mainFooter.Show(displayState);
        }

        private void _HideAll(bool keepDeckSelect = false)
        {
            // The landing is tested by its GameObject being active; every other container is
            // tested by Visible.
            if (_landingContainer.CachedGameObject.activeSelf)
            {
                _landingContainer.Hide();
            }
            if (!keepDeckSelect)
            {
                // The deck list container is hidden without checking whether it shows.
                _deckListContainer.Hide();
                if (_deckSelectContainer.Visible)
                {
                    _deckSelectContainer.Hide();
                }
            }
            if (_deckEditContainer.Visible)
            {
                // The edit container and the owned-card list go down on every screen change,
                // including the move from one edit screen to another.
                _deckEditContainer.Hide(false);
            }
            if (_deckCardContainerList.Visible)
            {
                _deckCardContainerList.Hide();
            }
            if (_cardListContainer.Visible)
            {
                _cardListContainer.Hide();
            }
            if (_deckRecipeContainer.Visible)
            {
                _deckRecipeContainer.Hide();
            }
        }

        private bool _IsReturnToOtherScene()
        {
            var sceneParam = _rootController.SceneParam;
            // True only when a scene parameter asked for deck selection, the same test ShowInit
            // uses.
            return sceneParam != null && sceneParam.SceneInitType == DeckSceneParam.SceneType.DeckSelect;
        }

        private static string _CurrentDateTimeText()
        {
            // The time text stored with a deck made here, taken from the game's time manager.
            return GameSingleton<TimeManager>.Instance.GetCurrentJSTTime().ToString();
        }

        #endregion
    }
}
