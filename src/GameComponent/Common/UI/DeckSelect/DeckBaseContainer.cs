/*
 * Drives one deck panel in the deck-selection UI. It shows a UserDeck's name, alliance, guardian,
 * card counts and mana curve, and moves the panel between the Initial, List, Detail, Edit and
 * EditableDetail states by playing animator triggers. Callers run Initialize first, optionally
 * passing a detail card list whose card events are routed back out through this component. They
 * then call SetData before any redraw, since UpdateView asserts a deck is set, and then drive
 * Transit. The frame's sprites, badge and clickability are recomputed from card count, ban cards,
 * CurrentState and _editMode, and clicks leave through public events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mana.GameComponent;
using Mana.Framework;
using Mana.Library.Animation;
using Mana.Resource;
using Mana.Model.Card;
using Mana.GameComponent.Deck.UI.DeckSelect;
using Mana.Framework.GameComponent;
using Mana.Model.Deck;
using Mana.Model;
using Mana.Model.PlayerData;
using Mana.GameComponent.Common.UI.ManaCurve;
using Mana.GameComponent.Common.UI.UGUICustom;

namespace Mana.GameComponent.Common.UI.DeckSelect
{
    // デッキ編集を行うコンテナUI
    public class DeckBaseContainer : GameBehaviour
    {
        /// <summary>
        /// Stage the panel is in. Transit handles each target only from certain previous states,
        /// and any other pair throws NotImplementedException. Initial is set only by
        /// InitializeState and serves only as a source state.
        /// </summary>
        public enum DeckState
        {
            Initial,
            List,
            Detail,
            Edit,
            EditableDetail,
        }

        /// <summary>
        /// SetData treats None as "keep the current mode", and SetEditableMode has no branch for
        /// None, so passing None there only stores the value.
        /// </summary>
        public enum EditMode
        {
            None,
            Editable,           // 通常編集可能
            DetailReadable,     // 詳細閲覧可能、編集不可
            SimpleRead,         // 詳細閲覧不可、編集不可
        }

        enum _UsableState
        {
            Normal,
            Invalid,
        }

        /// <summary>
        /// Members are passed to the container's AnimatorHandler by name through ToString, so
        /// renaming a member changes the trigger string that is played.
        /// </summary>
        enum _ContainerTrigger
        {
            SlideIn,
            Open,
            Close,
            ListDefault,
            ToEditFromList,
            ToListFromEdit,
            ToEditDetailsFromEdit,
            ToEditFromDetails,
            ToEditFromEditDetails,
            ToListFromEditDetails,
        }

        /// <summary>
        /// Played by name in UpdateView, and only when withAnimation is true.
        /// </summary>
        enum _CardNumTrigger
        {
            PopUp,
        }

        enum _FrameEffectTrigger
        {
            SelectStart,
            SelectEnd,
        }

        /// <summary>
        /// Localization keys for the detail button label, which shows "detail" while the card list
        /// is closed and "close" while it is open.
        /// </summary>
        const string _DETAIL_BUTTON_TEXT_KEY = "DECK_SCENE_DECK_DETAIL";
        const string _CLOSE_BUTTON_TEXT_KEY = "COMMON_BUTTON_NAME_CLOSE";

        [SerializeField] Text _deckText;
        [SerializeField] RawImage _allianceIconImage;
        [SerializeField] Image _allianceNameImage;
        [SerializeField] RawImage _guardianImage;
        [SerializeField] GameObject _detailButton;
        [SerializeField] CanvasGroup _resetButtonCanvasGroup;
        [SerializeField] Text _totalCardNumText;
        [SerializeField] Text _detailButtonText;
        [SerializeField] Text _unitNumText;
        [SerializeField] Text _othersNumText;
        [SerializeField] PatternButton _deckNameButton;
        [SerializeField] PatternButton _guardianButton;
        [SerializeField] Pattern05Button _frameButton;
        [SerializeField] ManaCurveContainer _manaCurveContainer;
        [SerializeField] AnimatorHandler _deckBaseContainerHandler;
        [SerializeField] AnimatorHandler _cardNumHandler;
        [SerializeField] GameObject _deckDisabledBadgeImage;
        [SerializeField] TextLocalization _deckDisabledBadgeText;
        [SerializeField] AnimatorHandler _deckChangedAnimatorHandler;
        [SerializeField] CanvasGroup _guardianButtonCanvasGroup;
        [SerializeField] CanvasGroup _deckNameButtonCanvasGroup;
        /// <summary>
        /// Each valid/invalid pair is swapped onto _frameButton by _UpdateFrameView, depending on
        /// whether the card count matches Config.VALID_DECK_CARD_NUM and whether the deck has ban
        /// or invalid guardian cards.
        /// </summary>
        [SerializeField] Sprite _validNumBackSprite;
        [SerializeField] Sprite _invalidNumBackSprite;
        [SerializeField] Sprite _validNumNormalFrameSprite;
        [SerializeField] Sprite _invalidNumNormalFrameSprite;
        [SerializeField] Sprite _validNumDisabledFrameSprite;
        [SerializeField] Sprite _invalidNumDisabledFrameSprite;
        [SerializeField] Sprite _validNumPressedFrameSprite;
        [SerializeField] Sprite _invalidNumPressedFrameSprite;
        [SerializeField] Sprite _validNumHeadAndFootSprite;
        [SerializeField] Sprite _invalidNumHeadAndFootSprite;
        [SerializeField] ResourceStore _allianceNameResourceStore;
        /// <summary>
        /// Color of the total card count text, red whenever _UpdateFrameView judges the deck
        /// invalid and black otherwise.
        /// </summary>
        [SerializeField] Color _disabledDeckNumColor = GameColor.Red;
        [SerializeField] Color _enabledDeckNumColor = GameColor.Black;

        // コンテナのコンポーネント
        AnimatorHandler _containerAnimatorHandler;

        // コンテナ自身が保持するコンポーネント
        private CanvasGroup _canvasGroup;

        // デッキ詳細のカード一覧表示ビュー
        DeckDetailCardContainerList _deckDetailCardContainerList;

        // デッキ情報
        UserDeck _userDeck;

        // カード所持情報
        public UserCardPossession UserCardPossession { get; set; }

        // 編集モード
        EditMode _editMode = EditMode.Editable;

        /// <summary>
        /// Each event starts with a no-op handler, so the raising methods below can invoke them
        /// without a null check even when nothing has subscribed.
        /// </summary>
        public event Action<DeckBaseContainer> onFrameSelected = _ => { };
        public event Action<DeckBaseContainer> onGuardianClicked = _ => { };
        public event Action<DeckBaseContainer> onResetClicked = _ => { };
        public event Action<DeckBaseContainer> onRenameClicked = _ => { };
        public event Action<DeckBaseContainer> onDeckDetailClicked = _ => { };
        public event Action<CardInfo> onDeckCardClicked = _ => { };
        public event Action<CardInfo> onDeckCardPositiveFlicked = _ => { };
        public event Action<CardInfo> onDeckCardNegativeFlicked = _ => { };
        public event Action<UserDeck> onPublishDeckCodeButtonClicked = _ => { };

        bool _visible;
        /// <summary>
        /// Hides the panel through CanvasGroup alpha and raycast blocking, not SetActive, so the
        /// object keeps its layout space. Before Initialize has fetched _canvasGroup, only the flag
        /// is stored.
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                if (_canvasGroup != null)
                {
                    _canvasGroup.alpha = _visible ? 1 : 0;
                    _canvasGroup.blocksRaycasts = _visible;
                }
            }
        }

        bool _deckDetailCardContainerListVisible;
        /// <summary>
        /// Reads and writes the detail list directly, so it needs
        /// Initialize(DeckDetailCardContainerList) to have run, or the list field is null.
        /// </summary>
        public bool DeckDetailCardContainerListVisible
        {
            get { return _deckDetailCardContainerList.Visible; }
            set { _deckDetailCardContainerList.Visible = value; }
        }

        [SerializeField] GameObject _publishDeckCodeButtonContainer;

        void Awake()
        {
            // Caches the AnimatorHandler on this same GameObject, which every container transition
            // plays its triggers on.
            _containerAnimatorHandler = GetComponent<AnimatorHandler>();
        }

        /// <summary>
        /// Must run before SetData, Show or Transit. It fetches the CanvasGroup and LayoutElement
        /// from this GameObject, exposes the layout's starting minHeight as InitialMinHeight, and
        /// resets CurrentState to Initial.
        /// </summary>
        public void Initialize()
        {
            _allianceNameResourceStore.Initialize();
            _manaCurveContainer.Initialize();
            _canvasGroup = GetComponent<CanvasGroup>();
            LayoutElement = GetComponent<LayoutElement>();
            InitialMinHeight = LayoutElement.minHeight;
            InitializeState();
            _detailButtonText.text = LocalizationManager.Instance.GetText(_DETAIL_BUTTON_TEXT_KEY);
        }

        // ビューを指定して、デッキ情報を設定する形での初期化
        public void Initialize(DeckDetailCardContainerList deckDetailCardContainerList)
        {
            _deckDetailCardContainerList = deckDetailCardContainerList;
            // Wires the list's flick and click callbacks to private relays that re-raise the
            // onDeckCard events, so subscribers only need to listen to this container. This is
            // wired before the shared Initialize runs.
            _deckDetailCardContainerList.SetEvents(_OnDeckCardPositiveFlicked, _OnDeckCardNegativeFlicked, _OnDeckCardClicked);
            Initialize();
        }

        public void InitializeState()
        {
            // Resets only the state value. No animation is played, so the visible pose stays
            // whatever the animator last showed.
            CurrentState = DeckState.Initial;
        }

        public DeckState CurrentState { get; private set; }

        public LayoutElement LayoutElement { get; private set; }

        public float InitialMinHeight { get; private set; }

        public UserDeck GetDeck()
        {
            return _userDeck;
        }

        public void SetData(UserDeck userDeck, EditMode editMode = EditMode.None, UserCardPossession userCardPossesion = null)
        {
            _userDeck = userDeck;
            // A null possession is replaced with an empty one, so Show and Reload later always
            // pass a non-null possession to the detail list.
            UserCardPossession = (userCardPossesion != null) ? userCardPossesion : new UserCardPossession(new List<UserCardPossessionModel>());

            // UpdateView draws the frame with the edit mode stored before this call.
            // SetEditableMode below changes the buttons but does not redraw the frame.
            UpdateView();

            // None keeps the previously stored mode, which starts as Editable.
            if (editMode != EditMode.None)
            {
                SetEditableMode(editMode);
            }

            // デッキ公開ボタンを有効化して良い場合は有効化する
            EnablePublishDeckCodeButtonContainer(true);
        }

        /// <summary>
        /// デッキ公開ボタンコンテナに与えられた
        /// 有効情報を元にアクティブ化が可能かを判定してアクティブ化する
        /// </summary>
        public void EnablePublishDeckCodeButtonContainer(bool enable)
        {

            // The publish button can be active only when the panel is in List, the mode is
            // Editable, the card count is valid and there is no invalid guardian card. Otherwise
            // it is forced off whatever enable says; for example, a call with true in Detail
            // deactivates it. Because && short-circuits, _userDeck is read only once the first two
            // checks pass.
            if (
                CurrentState == DeckState.List &&
                _editMode == EditMode.Editable &&
                _userDeck.IsValidDeckCardNum &&
                !_userDeck.HasInvalidDeckGuardianIdCard()
            )
            {
                _publishDeckCodeButtonContainer.SetActive(enable);
            }
            else
            {
                _publishDeckCodeButtonContainer.SetActive(false);
            }
        }

        /// <summary>
        /// Redraws every header element from _userDeck. It resets the mana curve graph to hidden on
        /// every call, and it pops up the card number only when asked.
        /// </summary>
        public void UpdateView(bool withAnimation = false)
        {
            MANA_ASSERT.IsNotNull(_userDeck, "SetDeckされていません");

            _deckText.text = _userDeck.Name;
            _allianceNameImage.sprite = _allianceNameResourceStore.GetResource(_userDeck.AllianceId).Sprite;
            _allianceIconImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.AllianceMedium, _userDeck.AllianceModel.ID);
            // With no selected guardian, the guardian texture is left untouched, so the image from
            // a previously shown deck remains.
            if (_userDeck.SelectedGuardianModel != null)
            {
                _guardianImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.CharacterMedium, _userDeck.SelectedGuardianModel.CharacterId);
            }
            _UpdateFrameView();
            _manaCurveContainer.SetDeck(_userDeck);
            // The unit and other counts are read back from the mana curve container after SetDeck,
            // so they reflect the deck just passed to it.
            _unitNumText.text = _manaCurveContainer.TotalUnitNum.ToString();
            _othersNumText.text = _manaCurveContainer.TotalOthersNum.ToString();

            // 使用率グラフの初期表示はOFF
            _manaCurveContainer.ShowManaCurve(false);

            // カード数を表示するハンドラをトリガー
            if (withAnimation)
            { 
                _cardNumHandler.Play(_CardNumTrigger.PopUp.ToString());
            }
        }

        /// <summary>
        /// 選択中のデッキに変更が生じた場合に
        /// 変更されたアニメーションを再生
        /// </summary>
        public void PlayDeckChangedAnimation()
        {
            // The overlay is activated before playing and deactivated in the completion callback,
            // so it exists only while the "Changed" clip runs. PlayDeckCanceledAnimation uses the
            // same handler and object.
            _deckChangedAnimatorHandler.CachedGameObject.SetActive(true);
            _deckChangedAnimatorHandler.Play("Changed", () => {
                _deckChangedAnimatorHandler.CachedGameObject.SetActive(false);
            });
        }

        /// <summary>
        /// 選択中のデッキに変更がなくなった時に
        /// キャンセルされたアニメーションを再生
        /// </summary>
        public void PlayDeckCanceledAnimation()
        {
            _deckChangedAnimatorHandler.CachedGameObject.SetActive(true);
            _deckChangedAnimatorHandler.Play("Canceled", () => {
                _deckChangedAnimatorHandler.CachedGameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Works in two passes. The first picks sprites, badge and button state from the card count
        /// and edit mode; the second overrides them when the deck has ban or invalid guardian
        /// cards. For example, with a valid count, one ban card and state List, the first pass sets
        /// valid sprites and enables the button, and the second swaps to invalid sprites and shows
        /// the ban badge.
        /// </summary>
        private void _UpdateFrameView()
        {
            var cardNum = _userDeck.CardIdList.Count;

            _totalCardNumText.text = cardNum.ToString();


            // Any count other than the exact valid number takes the invalid path, whether it is
            // too low or too high.
            if (Config.VALID_DECK_CARD_NUM != cardNum)
            {
                _totalCardNumText.color = _disabledDeckNumColor;
                _frameButton.UpdateBackSprite(_invalidNumBackSprite);
                _frameButton.UpdateDisabledSprite(_invalidNumDisabledFrameSprite);
                _frameButton.UpdateNormalSprite(_invalidNumNormalFrameSprite);
                _frameButton.UpdatePressedSprite(_invalidNumPressedFrameSprite);
                _frameButton.UpdateHeaderAndFooterSprites(_invalidNumHeadAndFootSprite);
                // In Editable mode a wrong count shows no badge, and the frame stays clickable
                // only while the panel is in List.
                if (_editMode == EditMode.Editable)
                {
                    _deckDisabledBadgeImage.SetActive(false);
                    var isOverraid = (CurrentState == DeckState.List);
                    _frameButton.SetButtonEnabled(isOverraid);
                    _frameButton.GotoNormalState();
                }
                else
                {
                    // In read-only modes the badge is shown outside Edit and EditableDetail, and
                    // the frame is always disabled here, though the ban pass below can enable it
                    // again.
                    var deckDisabledBadgeShouldBeVisible = CurrentState != DeckState.Edit && CurrentState != DeckState.EditableDetail;
                    _deckDisabledBadgeImage.SetActive(deckDisabledBadgeShouldBeVisible);
                    _deckDisabledBadgeText.ReplaceTextByKey("DECK_SCENE_DECK_BASE_ALERT_NOT_BATTLE");
                    _frameButton.SetButtonEnabled(false);
                    _frameButton.GotoDisableState();
                }
            }
            else
            {
                _totalCardNumText.color = _enabledDeckNumColor;

                _frameButton.UpdateBackSprite(_validNumBackSprite);
                _frameButton.UpdateDisabledSprite(_validNumDisabledFrameSprite);
                _frameButton.UpdateNormalSprite(_validNumNormalFrameSprite);
                _frameButton.UpdatePressedSprite(_validNumPressedFrameSprite);
                _frameButton.UpdateHeaderAndFooterSprites(_validNumHeadAndFootSprite);
                _frameButton.GotoNormalState();
                _deckDisabledBadgeImage.SetActive(false);
                // With a valid count, the frame is clickable only in List; every other state
                // leaves it disabled.
                var isOverraid = (CurrentState == DeckState.List);
                _frameButton.SetButtonEnabled(isOverraid);
            }

            // BANカードや無効なガーディアン用カードを含む場合
            if (_userDeck.BanCardInfoListCache.Count > 0 || _userDeck.HasInvalidDeckGuardianIdCard())
            {
                _totalCardNumText.color = _disabledDeckNumColor;
                _frameButton.UpdateBackSprite(_invalidNumBackSprite);
                _frameButton.UpdateDisabledSprite(_invalidNumDisabledFrameSprite);
                _frameButton.UpdateNormalSprite(_invalidNumNormalFrameSprite);
                _frameButton.UpdatePressedSprite(_invalidNumPressedFrameSprite);
                _frameButton.UpdateHeaderAndFooterSprites(_invalidNumHeadAndFootSprite);
                if (CurrentState != DeckState.Edit && CurrentState != DeckState.EditableDetail)
                {
                    _deckDisabledBadgeImage.SetActive(true);
                    _deckDisabledBadgeText.ReplaceTextByKey("DECK_SCENE_DECK_BASE_ALERT_INCLUDE_BAN_CARD");
                    _frameButton.SetButtonEnabled(true);
                    _frameButton.GotoNormalState();
                }
            }
        }

        /// <summary>
        /// Reactivates the GameObject and makes the panel visible. It reopens the detail list when
        /// the state is Detail or EditableDetail, which needs that list to be set, then redraws the
        /// header.
        /// </summary>
        public void Show()
        {
            CachedGameObject.SetActive(true);
            Visible = true;
            switch (CurrentState)
            {
                case DeckState.Detail:
                case DeckState.EditableDetail:
                    _deckDetailCardContainerList.Show();
                    break;
            }
            UpdateView();
        }

        /// <summary>
        /// Redraws the header and refills the detail list from the deck's unique card list and the
        /// current possession; the detail list must be set.
        /// </summary>
        public void Reload()
        {
            UpdateView();
            _deckDetailCardContainerList.Reload(_userDeck.UniqueCardInfoList, _userDeck, UserCardPossession);
        }

        /// <summary>
        /// Forwards only to the detail list. Header counts and frame stay as they are until
        /// UpdateView or Reload runs.
        /// </summary>
        public void AddCardInDeck(CardInfo cardInfo)
        {
            _deckDetailCardContainerList.AddCardInDeck(cardInfo);
        }

        public void RemoveCardInDeck(CardInfo cardInfo)
        {
            _deckDetailCardContainerList.RemoveCardInDeck(cardInfo);
        }

        /// <summary>
        /// These public handlers re-raise their events with this container as the argument, so
        /// listeners can tell which panel was used.
        /// </summary>
        public void OnFrameClicked()
        {
            onFrameSelected(this);
        }

        public void OnGuardianClicked()
        {
            onGuardianClicked(this);
        }

        public void OnResetClicked()
        {
            onResetClicked(this);
        }

        public void OnRenameClicked()
        {
            onRenameClicked(this);
        }

        /// <summary>
        /// Stores the mode and applies button visibility. The Editable branch only turns on the
        /// detail and reset buttons, so it does not re-enable the deck name button or restore its
        /// raycasts after a read-only mode disabled them.
        /// </summary>
        public void SetEditableMode(EditMode editMode)
        {
            _editMode = editMode;

            // The reset button is hidden through its CanvasGroup, not SetActive, so it keeps its
            // layout slot while ignoring touches.
            var setResetButtonVisibility = new Action<bool>(visible =>
            {
                _resetButtonCanvasGroup.alpha = visible ? 1 : 0;
                _resetButtonCanvasGroup.blocksRaycasts = visible;
            });

            switch (_editMode)
            {
                case EditMode.Editable:
                    _detailButton.SetActive(true);
                    setResetButtonVisibility(true);
                    break;
                case EditMode.DetailReadable:
                    _detailButton.SetActive(true);
                    setResetButtonVisibility(false);
                    _deckNameButton.SetButtonEnabled(false, true);
                    _deckNameButtonCanvasGroup.blocksRaycasts = false;
                    break;
                case EditMode.SimpleRead:
                    _detailButton.SetActive(false);
                    setResetButtonVisibility(false);
                    _deckNameButton.SetButtonEnabled(false, true);
                    _frameButton.SetButtonEnabled(false);
                    _deckNameButtonCanvasGroup.blocksRaycasts = false;
                    break;
            }
        }

        /// <summary>
        /// デッキ内容を見るボタンクリック
        /// </summary>
        public void OnDeckDetailClicked()
        {
            onDeckDetailClicked(this);
        }

        /// <summary>
        /// CurrentState is updated before dispatch, so _UpdateFrameView in the List path sees List
        /// and enables the frame, and the exception messages report the target. The publish button
        /// is turned off first and turned back on only for List, before that transition's animation
        /// starts. Initial as a target only changes the state and hides the button.
        /// </summary>
        public void Transit(DeckState nextState, Action callback = null)
        {
            var before = CurrentState;
            CurrentState = nextState;

            // まずボタンの無効化を行い
            // List への遷移時のみボタンの有効化を行う
            EnablePublishDeckCodeButtonContainer(false);

            switch (nextState)
            {
                case DeckState.List:
                    EnablePublishDeckCodeButtonContainer(true);
                    _TransitToList(before, callback);
                    break;
                case DeckState.Detail:
                    _TransitToDetail(before, callback);
                    break;
                case DeckState.Edit:
                    _TransitToEdit(before, callback);
                    break;
                case DeckState.EditableDetail:
                    _TransitToEditableDetail(before, callback);
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// The frame is recomputed first, making it clickable under List. From Initial, the edit
        /// mode is reapplied and the callback runs once ListDefault completes. From Detail or
        /// EditableDetail, the container animation waits until the card list has finished hiding. A
        /// List to List call throws.
        /// </summary>
        private void _TransitToList(DeckState prevState, Action callback = null)
        {
            _UpdateFrameView();
            switch (prevState)
            {
                case DeckState.Initial:
                    _containerAnimatorHandler.Play(_ContainerTrigger.ListDefault.ToString(), () =>
                    {
                        SetEditableMode(_editMode);
                        if (callback != null)
                        {
                            callback();
                        }
                    });
                    break;
                case DeckState.Detail:
                    _deckDetailCardContainerList.Hide(() =>
                    {
                        _containerAnimatorHandler.Play(_ContainerTrigger.Close.ToString(), callback);
                    });
                    _detailButtonText.text = LocalizationManager.Instance.GetText(_DETAIL_BUTTON_TEXT_KEY);
                    break;
                case DeckState.Edit:
                    _containerAnimatorHandler.Play(_ContainerTrigger.ToListFromEdit.ToString(), callback);
                    _detailButtonText.text = LocalizationManager.Instance.GetText(_DETAIL_BUTTON_TEXT_KEY);
                    break;
                case DeckState.EditableDetail:
                    _deckDetailCardContainerList.Hide(() =>
                    {
                        _containerAnimatorHandler.Play(_ContainerTrigger.ToListFromEditDetails.ToString(), callback);
                    });
                    _detailButtonText.text = LocalizationManager.Instance.GetText(_DETAIL_BUTTON_TEXT_KEY);
                    break;
                default:
                    throw new NotImplementedException("未定義の遷移です: 遷移元 = " + prevState + " 遷移先 = " + CurrentState);
            }
        }

        /// <summary>
        /// Reachable only from List. The card list is shown only after the Open animation
        /// completes, with false as the fourth argument, and the label switches to "close" at once
        /// rather than after the animation.
        /// </summary>
        private void _TransitToDetail(DeckState prevState, Action callback = null)
        {
            _frameButton.SetButtonEnabled(false);

            switch (prevState)
            {
                case DeckState.List:
                    var displayMode = _editMode == EditMode.Editable ? DeckDetailCardContainerList.DisplayMode.EditableDeck : DeckDetailCardContainerList.DisplayMode.ReadableDeck;
                    _containerAnimatorHandler.Play(_ContainerTrigger.Open.ToString(), () =>
                    {
                        _deckDetailCardContainerList.Show(_userDeck.UniqueCardInfoList, _userDeck, UserCardPossession, false, displayMode);
                        if (callback != null)
                        {
                            callback();
                        }
                    });
                    _detailButtonText.text = LocalizationManager.Instance.GetText(_CLOSE_BUTTON_TEXT_KEY);
                    break;
                default:
                    throw new NotImplementedException("未定義の遷移です: 遷移元 = " + prevState + " 遷移先 = " + CurrentState);
            }

        }

        /// <summary>
        /// Initial reuses the ToEditFromDetails trigger. From Detail or EditableDetail, Hide(null)
        /// is called right after the animation starts, so both run together, unlike the List path,
        /// which waits for Hide to finish.
        /// </summary>
        private void _TransitToEdit(DeckState prevState, Action callback = null)
        {
            _frameButton.SetButtonEnabled(false);
            _deckDisabledBadgeImage.SetActive(false);
            switch (prevState)
            {
                case DeckState.Initial:
                    _containerAnimatorHandler.Play(_ContainerTrigger.ToEditFromDetails.ToString(), callback);
                    break;
                case DeckState.List:
                    _containerAnimatorHandler.Play(_ContainerTrigger.ToEditFromList.ToString(), callback);
                    break;
                case DeckState.Detail:
                    _containerAnimatorHandler.Play(_ContainerTrigger.ToEditFromDetails.ToString(), callback);
                    _deckDetailCardContainerList.Hide(null);
                    break;
                case DeckState.EditableDetail:
                    _containerAnimatorHandler.Play(_ContainerTrigger.ToEditFromEditDetails.ToString(), callback);
                    _deckDetailCardContainerList.Hide(null);
                    break;
                default:
                    throw new NotImplementedException("未定義の遷移です: 遷移元 = " + prevState + " 遷移先 = " + CurrentState);
            }
            _detailButtonText.text = LocalizationManager.Instance.GetText(_DETAIL_BUTTON_TEXT_KEY);
        }

        /// <summary>
        /// Reachable only from Edit. It mirrors the Detail transition but passes true as the fourth
        /// Show argument, and the display mode still follows _editMode.
        /// </summary>
        private void _TransitToEditableDetail(DeckState prevState, Action callback = null)
        {
            _frameButton.SetButtonEnabled(false);

            switch (prevState)
            {
                case DeckState.Edit:
                    var displayMode = _editMode == EditMode.Editable ? DeckDetailCardContainerList.DisplayMode.EditableDeck : DeckDetailCardContainerList.DisplayMode.ReadableDeck;
                    _containerAnimatorHandler.Play(_ContainerTrigger.ToEditDetailsFromEdit.ToString(), () =>
                    {
                        _deckDetailCardContainerList.Show(_userDeck.UniqueCardInfoList, _userDeck, UserCardPossession, true, displayMode);
                        if (callback != null)
                        {
                            callback();
                        }
                    });
                    _detailButtonText.text = LocalizationManager.Instance.GetText(_CLOSE_BUTTON_TEXT_KEY);
                    break;
                default:
                    throw new NotImplementedException("未定義の遷移です: 遷移元 = " + prevState + " 遷移先 = " + CurrentState);
            }
        }

        /// <summary>
        /// These private relays receive the detail list's callbacks and re-raise them as this
        /// container's public card events.
        /// </summary>
        private void _OnDeckCardClicked(CardInfo cardInfo)
        {
            onDeckCardClicked(cardInfo);
        }

        private void _OnDeckCardPositiveFlicked(CardInfo cardInfo)
        {
            onDeckCardPositiveFlicked(cardInfo);
        }

        private void _OnDeckCardNegativeFlicked(CardInfo cardInfo)
        {
            onDeckCardNegativeFlicked(cardInfo);
        }

        /// <summary>
        /// Raises the event with the deck stored by SetData, which is null if SetData has not run.
        /// </summary>
        public void OnPublishDeckCodeButtonClicked()
        {
            onPublishDeckCodeButtonClicked(_userDeck);
        }
    }
}
