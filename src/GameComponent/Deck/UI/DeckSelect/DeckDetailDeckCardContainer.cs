/*
 * A pooled view that shows one card with its in-deck counts, in either read-only or flick-editable
 * mode. The list calls one of the two initialize methods each time it reuses the container; each
 * sets the callbacks, mode and display mode, then passes the counts to the base Initialize. The
 * increment and decrement methods clamp counts to 0 through _maxNumInDeck and redraw through
 * UpdateView, which chooses the limit label, the count text and the grayout. Flicks play a sound
 * and then report this container to the list.
 */
using System;
using Mana.GameComponent.Common.Sound;
using UnityEngine;
using UnityEngine.UI;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Framework.GameComponent;

namespace Mana.GameComponent.Deck.UI.DeckSelect
{
    /// <summary>カードを大きく表示するクラス</summary>
    public class DeckDetailDeckCardContainer : DeckCardContainerBase
    {
        /// <summary>
        /// Shows the count text once at least one copy is in the deck.
        /// </summary>
        private const int _CARD_NUM_TEXT_DISPLAY_NUM_THRESHOLD = 1; // カードの枚数を表示する最低枚数

        private enum Mode
        {
            Readonly, // 読み取り専用
            Editable, // 編集可能
        }

        [SerializeField]
        private UIFlick _uiFlick; // UIFlickコンポーネント

        private Mode _mode;
        private bool _isInitializedEditableDetail;

        /// <summary>
        /// The no-op defaults let the flick handlers and OnClicked invoke these callbacks without
        /// null checks.
        /// </summary>
        private Action<DeckDetailDeckCardContainer> _onPositiveFlicked = a => { };
        private Action<DeckDetailDeckCardContainer> _onNegativeFlicked = a => { };
        private Action<DeckDetailDeckCardContainer> _onClicked = a => { };

        private DeckDetailCardContainerList.DisplayMode _displayMode;

        /// <summary>読み取り専用で詳細を初期化する</summary>
        public void InitializeDetail(Mana.Model.Card.CardInfo cardInfo, int cardNumInDeck, int cardStatusNumInDeck, int numInPossession, bool isValidDeckGuardianId, Action<DeckDetailDeckCardContainer> onClicked, DeckDetailCardContainerList.DisplayMode displayMode = DeckDetailCardContainerList.DisplayMode.BeforeBattle)
        {
            _onClicked = onClicked;
            _displayMode = displayMode;

            _mode = Mode.Readonly;
            // Turning off the flick component in read-only mode keeps swipes from adding or
            // removing cards.
            _uiFlick.enabled = false;

            Initialize(cardInfo, cardNumInDeck, cardStatusNumInDeck, numInPossession, isValidDeckGuardianId);
        }

        /// <summary>編集可能なイベントで詳細を初期化する</summary>
        public void InitializeEditableDetail(Mana.Model.Card.CardInfo cardInfo, int cardNumInDeck, int cardStatusNumInDeck, int numInPossession, bool isValidDeckGuardianId, Action<DeckDetailDeckCardContainer> onPositiveFlicked, Action<DeckDetailDeckCardContainer> onNegativeFlicked, Action<DeckDetailDeckCardContainer> onClicked)
        {
            _onPositiveFlicked = onPositiveFlicked;
            _onNegativeFlicked = onNegativeFlicked;
            _onClicked = onClicked;
            // Editable mode always uses EditableDetail, so UpdateView shows limit labels here and
            // never takes the BeforeBattle branch.
            _displayMode = DeckDetailCardContainerList.DisplayMode.EditableDetail;

            // Reused containers are initialized many times, so this flag subscribes the flick
            // handlers only once. Later calls just swap the callback fields.
            if (!_isInitializedEditableDetail)
            {
                _uiFlick.onPositiveFlicked += _OnPositiveFlicked;
                _uiFlick.onNegativeFlicked += _OnNegativeFlicked;
                _uiFlick.onBeginDrag += _OnBeginDrag;
                _isInitializedEditableDetail = true;
            }

            _mode = Mode.Editable;
            _uiFlick.enabled = true;

            Initialize(cardInfo, cardNumInDeck, cardStatusNumInDeck, numInPossession, isValidDeckGuardianId);
        }

        public override void UpdateView()
        {
            _deckCard.SetOverlap(_cardNumInDeck);

            // Checks run in order: BeforeBattle hides the label, then a full status count shows
            // the edit limit, then owning no more copies shows the ownership limit. For example,
            // with a maximum of 3, a status count of 3 shows the edit limit even when every owned
            // copy is in the deck.
            if (_displayMode == DeckDetailCardContainerList.DisplayMode.BeforeBattle)
            {
                _deckCard.HideNumLimit();
            }
            else if (_cardStatusNumInDeck == _maxNumInDeck)
            {
                _deckCard.ShowNumLimit();
                _deckCard.SetNumLimitText(GameSingleton<LocalizationManager>.Instance.GetText("DECK_SCENE_DECK_LIST_CARD_STATE_EDIT_LIMIT"));
            }
            else if (_numInPossession == _cardNumInDeck)
            {
                _deckCard.ShowNumLimit();
                _deckCard.SetNumLimitText(GameSingleton<LocalizationManager>.Instance.GetText("DECK_SCENE_DECK_LIST_CARD_STATE_OWNED_LIMIT"));
            }
            else
            {
                _deckCard.HideNumLimit();
            }

            if (_cardNumInDeck >= _CARD_NUM_TEXT_DISPLAY_NUM_THRESHOLD)
            {
                _deckCard.ShowNumText(_cardNumInDeck);
            }
            else
            {
                _deckCard.HideNumText();
            }

            var isBannedCardInfo = _deckCard.CardInfo.IsBanned();
            // The card is grayed when no copy is in the deck, when it is banned, or when the
            // guardian check failed; the banned flag is passed along to the grayout.
            if (_cardNumInDeck == 0 || isBannedCardInfo || !_isValidDeckGuardianId)
            {
                _deckCard.ChangeToGrayoutColor(isBannedCardInfo);
            }
            else
            {
                _deckCard.ChangeToNormalColor();
            }
        }

        /// <summary>クリックしたとき</summary>
        public void OnClicked()
        {
            _onClicked(this);
        }

        /// <summary>カードの保持数を増やす</summary>
        public void IncrementCardNumInDeck()
        {
            // The count is clamped to the maximum, so with a maximum of 3 and a count of 3 it
            // stays 3 while the view still redraws.
            _cardNumInDeck = Mathf.Min(_cardNumInDeck + 1, _maxNumInDeck);

            UpdateView();
        }

        /// <summary>カードの保持数を減らす</summary>
        public void DecrementCardNumInDeck()
        {
            // The count is clamped at 0, so an extra removal leaves it at 0.
            _cardNumInDeck = Mathf.Max(_cardNumInDeck - 1, 0);

            UpdateView();
        }

        /// <summary>ステータス加算のカードの保持数を増やす</summary>
        public void IncrementCardStatusNumInDeck()
        {
            _cardStatusNumInDeck = Mathf.Min(_cardStatusNumInDeck + 1, _maxNumInDeck);

            UpdateView();
        }

        /// <summary>ステータス加算のカードの保持数を減らす</summary>
        public void DecrementCardStatusNumInDeck()
        {
            _cardStatusNumInDeck = Mathf.Max(_cardStatusNumInDeck - 1, 0);

            UpdateView();
        }

        /// <summary>Positive方向にFlickしたとき</summary>
        private void _OnPositiveFlicked(GameObject go)
        {
            // Plays the set-card sound before reporting the positive flick to the list.
            TeldaRel.Singleton<GameAudioManager>.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "cmn_set-card_1");

            _onPositiveFlicked.Invoke(this);
        }

        /// <summary>Negative方向にFlickしたとき</summary>
        private void _OnNegativeFlicked(GameObject go)
        {
            TeldaRel.Singleton<GameAudioManager>.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "cmn_release_2");

            _onNegativeFlicked.Invoke(this);
        }

        /// <summary>OnBeginDrag したとき</summary>
        private void _OnBeginDrag(GameObject go)
        {
            // Only plays a sound; a drag start is not reported to the list.
            TeldaRel.Singleton<GameAudioManager>.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "cmn_release_1");
        }
    }
}
