/*
 * Displays one card row of a deck being edited, choosing its limit label, crafting cost, count
 * text and colour from three counts: copies in the deck, the status count, and copies owned.
 * Initialize replaces the caller's flick and click callbacks on every call, but subscribes to the
 * UIFlick events only on the first call. A reused container therefore keeps one subscription while
 * its callbacks change. Each flick plays a sound and then passes this container to the stored
 * callback. The increment and decrement methods clamp one count and then redraw through
 * UpdateView.
 */
using UnityEngine;
using UnityEngine.UI;
using Mana.Model.Card;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Framework.GameComponent;

using LocalizationManager = Mana.Framework.GameComponent.GameSingleton<Mana.LocalizationManager>;

namespace Mana.GameComponent.Deck.UI.DeckSelect
{
    public class DeckEditDeckCardContainer : DeckCardContainerBase
    {
        /// <summary>
        /// Count at which the in-deck number text becomes visible. With 1, a card with zero copies
        /// in the deck has its number hidden, unless it is unowned.
        /// </summary>
        private const int _CARD_NUM_TEXT_DISPLAY_NUM_THRESHOLD = 1;

        [SerializeField]
        private UIFlick _uiFlick;

        private bool _isInitialized;

        /// <summary>
        /// These no-op defaults let a callback be invoked before Initialize without a null check.
        /// </summary>
        private System.Action<DeckEditDeckCardContainer> _onPositiveFlicked = (a) => { };
        private System.Action<DeckEditDeckCardContainer> _onNegativeFlicked = (a) => { };
        private System.Action<DeckEditDeckCardContainer> _onClicked = (a) => { };

        public void Initialize(
            CardInfo cardInfo,
            int cardNumInDeck,
            int cardStatusNumInDeck,
            int numInPossession,
            bool isValidDeckGuardianId,
            System.Action<DeckEditDeckCardContainer> onPositiveFlicked,
            System.Action<DeckEditDeckCardContainer> onNegativeFlicked,
            System.Action<DeckEditDeckCardContainer> onClicked
        )
        {

            // フリックイベントの登録は一つのコンテナにつき最初の一回だけ行う
            _onPositiveFlicked = onPositiveFlicked;
            _onNegativeFlicked = onNegativeFlicked;
            _onClicked = onClicked;
            // Without this guard, each later Initialize would add another handler, and one flick
            // would fire the callback once per call made so far.
            if (!_isInitialized)
            {
                _uiFlick.onPositiveFlicked += _OnPositiveFlicked;
                _uiFlick.onNegativeFlicked += _OnNegativeFlicked;
                _uiFlick.onBeginDrag += _OnBeginDrag;
                _isInitialized = true;
            }
            // Copies owned beyond the deck maximum are treated as the maximum. For example, 5
            // owned with MaxNumInDeck 3 becomes 3, so the owned-equals-in-deck branch in
            // UpdateView fires when 3 are in the deck.
            numInPossession = System.Math.Min(cardInfo.MaxNumInDeck, numInPossession);

            Initialize(cardInfo, cardNumInDeck, cardStatusNumInDeck, numInPossession, isValidDeckGuardianId);
        }

        public override void UpdateView()
        {
            // The overlap is the count of copies still free to add. For example, 3 owned with 1 in
            // the deck gives 2.
            _deckCard.SetOverlap(_numInPossession - _cardNumInDeck);
            var isNotOwned = false;

            // Branch order matters: the status-limit test comes first, so a card at its limit
            // shows the limit label even if the owned count is 0 or equals the in-deck count.
            if (_cardStatusNumInDeck == _maxNumInDeck)
            {
                // 編成限界なら生成コスト非表示
                _deckCard.ShowNumLimit();
                _deckCard.SetNumLimitText(LocalizationManager.Instance.GetText("DECK_SCENE_DECK_LIST_CARD_STATE_EDIT_LIMIT"));

                _deckCard.HideDustNum();
            }
            else if (_numInPossession == 0)
            {
                // 所持0枚なら未所持表示と生成コスト表示
                isNotOwned = true;
                _deckCard.ShowNumLimit();
                // This 0 stays visible because isNotOwned stops the count block below from hiding
                // it.
                _deckCard.ShowNumText(0);
                _deckCard.SetNumLimitText(LocalizationManager.Instance.GetText("DECK_SCENE_DECK_LIST_CARD_STATE_NOT_OWNED"));

                _deckCard.ShowDustNum(_deckCard.CardInfo.DustNumForBuy);
            }
            else if (_numInPossession == _cardNumInDeck)
            {
                // 所持数とデッキ内編成数が一致→所持数限界
                _deckCard.ShowNumLimit();
                _deckCard.SetNumLimitText(LocalizationManager.Instance.GetText("DECK_SCENE_DECK_LIST_CARD_STATE_OWNED_LIMIT"));

                // 生成コスト非表示
                _deckCard.HideDustNum();
            }
            else
            {
                // ここに入るなら所持していて編成は限界ではないカード
                if (_deckCard.CardInfo.IsCraftable)
                {
                    _deckCard.ShowDustNum(_deckCard.CardInfo.DustNumForBuy);
                }
                else
                {
                    _deckCard.HideDustNum();
                }
                // This branch is the only one that hides the limit label; every other branch shows
                // it with its own text.
                _deckCard.HideNumLimit();
            }

            // カード枚数が1以上なら枚数が見えるように
            if (_cardNumInDeck >= _CARD_NUM_TEXT_DISPLAY_NUM_THRESHOLD)
            {
                _deckCard.ShowNumText(_cardNumInDeck);
            }
            else
            {
                // ただし未所持カードは上で0枚表示しているので非表示にしない
                if (!isNotOwned)
                {
                    _deckCard.HideNumText();
                }
            }

            var isBanned = _deckCard.CardInfo.IsBanned();
            // 残り所持枚数なし、編成限界、使用禁止、デッキのガーディアンに合わない→灰色表示
            if (_numInPossession - _cardNumInDeck <= 0 || _cardStatusNumInDeck == _maxNumInDeck || isBanned || !_isValidDeckGuardianId)
            {
                // isBanned is passed on so that a banned card can be greyed differently from one
                // that is merely unavailable.
                _deckCard.ChangeToGrayoutColor(isBanned);
            }
            else
            {
                _deckCard.ChangeToNormalColor();
            }
        }

        public void OnClicked()
        {
            _onClicked.Invoke(this);
        }

        // カードのnumを加算
        public void IncrementCardNumInDeck()
        {
            // Clamped to the deck maximum, so repeated increments past the limit leave the count
            // unchanged. The card count and the status count are separate, and the limit branch in
            // UpdateView tests only the status count.
            _cardNumInDeck = Mathf.Min(_cardNumInDeck + 1, _maxNumInDeck);
            UpdateView();
        }

        // カードのnumを減算
        public void DecrementCardNumInDeck()
        {
            // Clamped at 0, so extra decrements cannot make the count negative.
            _cardNumInDeck = Mathf.Max(_cardNumInDeck - 1, 0);
            UpdateView();
        }

        // カードのステータスnumを加算
        public void IncrementCardStatusNumInDeck()
        {
            // The status count is clamped to the same maximum that UpdateView compares against for
            // the limit label.
            _cardStatusNumInDeck = Mathf.Min(_cardStatusNumInDeck + 1, _maxNumInDeck);
            UpdateView();
        }

        // カードのステータスnumを減算
        public void DecrementCardStatusNumInDeck()
        {
            _cardStatusNumInDeck = Mathf.Max(_cardStatusNumInDeck - 1, 0);
            UpdateView();
        }

        private void _OnPositiveFlicked(GameObject go)
        {
            // Each flick direction plays its own sound cue before forwarding to the callback.
            Mana.GameComponent.Common.Sound.GameAudioManager.Instance.PlaySE(Mana.GameComponent.Common.Sound.GameAudioManager.BankType.SE_Common, "cmn_set-card_1");
            _onPositiveFlicked.Invoke(this);
        }

        private void _OnNegativeFlicked(GameObject go)
        {
            Mana.GameComponent.Common.Sound.GameAudioManager.Instance.PlaySE(Mana.GameComponent.Common.Sound.GameAudioManager.BankType.SE_Common, "cmn_release_2");
            _onNegativeFlicked.Invoke(this);
        }

        private void _OnBeginDrag(GameObject go)
        {
            // Starting a drag only plays a sound; no callback is raised.
            Mana.GameComponent.Common.Sound.GameAudioManager.Instance.PlaySE(Mana.GameComponent.Common.Sound.GameAudioManager.BankType.SE_Common, "cmn_release_1");
        }
    }
}
