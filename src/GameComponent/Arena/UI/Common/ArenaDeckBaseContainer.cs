/*
 * Shows one arena deck as a panel with its alliance name and icon, guardian art, total, unit and
 * other card counts, a mana curve and an expandable card list. Initialize must run first: it
 * caches the CanvasGroup, LayoutElement and animator handler and wires the card list's click
 * callback, which later calls rely on. SetData stores the deck and redraws it. Transit moves
 * CurrentState between Initial, List and Detail, playing a container animation and switching the
 * card list, the detail button text and the frame button. The frame's sprites, colour and
 * clickability follow both the state and whether the deck's card count equals
 * Model.Config.VALID_DECK_CARD_NUM.
 */
using System;
using System.Collections.Generic;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI.ManaCurve;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Deck.UI.DeckSelect;
using Mana.Library;
using Mana.Library.Animation;
using Mana.Model.Card;
using Mana.Model.Deck;
using Mana.Model.PlayerData;
using Mana.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Arena.UI.Common
{
    /// <summary>
    /// アリーナ デッキ表示コンテナ
    /// </summary>
    public class ArenaDeckBaseContainer : GameBehaviour
    {
        #region 変数

        /// <summary>
        /// デッキ表示状態
        /// </summary>
        public enum DeckState
        {
            /// <summary>
            /// 初期状態
            /// </summary>
            Initial,

            /// <summary>
            /// デッキリスト表示
            /// </summary>
            List,

            /// <summary>
            /// デッキ詳細表示
            /// </summary>
            Detail,
        }

        /// <summary>
        /// カード枚数ラベルのアニメーション パラメータ
        /// </summary>
        private enum _CardNumTrigger
        {
            /// <summary>
            /// The member name is sent to _cardNumHandler as a string through ToString, so renaming
            /// it changes the trigger that gets played.
            /// </summary>
            PopUp,
        }

        /// <summary>
        /// コンテナのアニメーション パラメータ
        /// </summary>
        private enum _ContainerTrigger
        {
            /// <summary>
            /// Member names become trigger strings through ToString. ListDefault and DetailDefault
            /// are played when leaving Initial, Open when going from List to Detail, and Close when
            /// going from Detail to List.
            /// </summary>
            SlideIn,
            Open,
            Close,
            ListDefault,
            DetailDefault,
        }

        /// <summary>
        /// デッキ詳細ボタンのデフォルトテキストKey
        /// </summary>
        private const string _DETAIL_BUTTON_TEXT_KEY = "DECK_SCENE_DECK_DETAIL";

        /// <summary>
        /// デッキ詳細ボタンのテキストKey(表示中)
        /// </summary>
        private const string _CLOSE_BUTTON_TEXT_KEY = "COMMON_BUTTON_NAME_CLOSE";

        /// <summary>
        /// アリアンスアイコン
        /// </summary>
        [SerializeField]
        private RawImage _allianceIconImage;

        /// <summary>
        /// アリアンス名
        /// </summary>
        [SerializeField]
        private Image _allianceNameImage;

        /// <summary>
        /// ガーディアンカード イメージ
        /// </summary>
        [SerializeField]
        private RawImage _guardianImage;

        /// <summary>
        /// デッキ詳細ボタン
        /// </summary>
        [SerializeField]
        private GameObject _detailButton;

        /// <summary>
        /// デッキの総枚数テキスト
        /// </summary>
        [SerializeField]
        private Text _totalCardNumText;

        /// <summary>
        /// デッキ詳細ボタンのテキスト
        /// </summary>
        [SerializeField]
        private Text _detailButtonText;

        /// <summary>
        /// ユニット枚数
        /// </summary>
        [SerializeField]
        private Text _unitNumText;

        /// <summary>
        /// ユニット以外枚数
        /// </summary>
        [SerializeField]
        private Text _othersNumText;

        /// <summary>
        /// ガーディアン用のボタン
        /// </summary>
        [SerializeField]
        private PatternButton _guardianButton;

        /// <summary>
        /// 文字コンテナのフレーム用のボタン
        /// </summary>
        [SerializeField]
        private Pattern05Button _frameButton;

        /// <summary>
        /// マナカーブコンテナ
        /// </summary>
        [SerializeField]
        private ManaCurveContainer _manaCurveContainer;

        /// <summary>
        /// アリーナデッキコンテナのアニメーションハンドラ
        /// </summary>
        [SerializeField]
        private AnimatorHandler _deckBaseContainerHandler;

        /// <summary>
        /// カード枚数ラベルのアニメーションハンドラ
        /// </summary>
        [SerializeField]
        private AnimatorHandler _cardNumHandler;

        /// <summary>
        /// デッキ変更時のアニメーションコンポーネント
        /// </summary>
        [SerializeField]
        private AnimatorHandler _deckChangedAnimatorHandler;

        /// <summary>
        /// ガーディアンカードボタンのCanvasGroup
        /// </summary>
        [SerializeField]
        private CanvasGroup _guardianButtonCanvasGroup;

        /// <summary>
        /// デッキ枚数が正しい場合のラベル背景スプライト
        /// </summary>
        [SerializeField]
        private Sprite _validNumBackSprite;

        /// <summary>
        /// デッキ枚数が正しくない場合のラベル背景スプライト
        /// </summary>
        [SerializeField]
        private Sprite _invalidNumBackSprite;

        /// <summary>
        /// デッキ枚数が正しい場合のフレームボタン(通常時)スプライト
        /// </summary>
        [SerializeField]
        private Sprite _validNumNormalFrameSprite;

        /// <summary>
        /// デッキ枚数が正しくない場合のフレームボタン(通常時)のスプライト
        /// </summary>
        [SerializeField]
        private Sprite _invalidNumNormalFrameSprite;

        /// <summary>
        /// デッキ枚数が正しい場合のフレームボタン(無効時)のスプライト
        /// </summary>
        [SerializeField]
        private Sprite _validNumDisabledFrameSprite;

        /// <summary>
        /// デッキ枚数が正しくない場合のフレームボタン(無効時)のスプライト
        /// </summary>
        [SerializeField]
        private Sprite _invalidNumDisabledFrameSprite;

        /// <summary>
        /// デッキ枚数が正しい場合のフレームボタン(押下時)のスプライト
        /// </summary>
        [SerializeField]
        private Sprite _validNumPressedFrameSprite;

        /// <summary>
        /// デッキ枚数が正しくない場合のフレームボタン(押下時)のスプライト
        /// </summary>
        [SerializeField]
        private Sprite _invalidNumPressedFrameSprite;

        /// <summary>
        /// デッキ枚数が正しい場合のフレームタブの前後スプライト
        /// </summary>
        [SerializeField]
        private Sprite _validNumHeadAndFootSprite;

        /// <summary>
        /// デッキ枚数が正しくない場合のフレームタブの前後スプライト
        /// </summary>
        [SerializeField]
        private Sprite _invalidNumHeadAndFootSprite;

        /// <summary>
        /// アリアンス名リソースストレージ
        /// </summary>
        [SerializeField]
        private ResourceStore _allianceNameResourceStore;

        /// <summary>
        /// デッキ詳細のカードリストコンテナ
        /// </summary>
        [SerializeField]
        private DeckDetailCardContainerList _deckDetailCardContainerList;

        /// <summary>
        /// デッキの総枚数に関する文字が無効の場合の色
        /// </summary>
        [SerializeField]
        private Color _disabledDeckNumColor = GameColor.Red;

        /// <summary>
        /// デッキの総枚数に関する文字が有効の場合の色
        /// </summary>
        [SerializeField]
        private Color _enabledDeckNumColor = GameColor.Black;

        /// <summary>
        /// 表示状態
        /// </summary>
        private bool _visible;

        /// <summary>
        /// デッキ
        /// </summary>
        private UserDeck _userDeck;

        /// <summary>
        /// アニメーションを管理するコンポーネント
        /// </summary>
        private AnimatorHandler _containerAnimatorHandler;

        /// <summary>
        /// アルファを管理するCanvasGroup
        /// </summary>
        private CanvasGroup _canvasGroup;

        #endregion 変数

        #region プロパティ

        /// <summary>
        /// 現在の状態
        /// </summary>
        public DeckState CurrentState { get; private set; }

        /// <summary>
        /// 表示状態
        /// </summary>
        public bool Visible
        {
            get
            {
                return _visible;
            }
            // Hiding works through alpha and raycast blocking, not by deactivating the GameObject,
            // so a hidden container also stops taking touches. Before Initialize, _canvasGroup is
            // null and only the flag is stored.
            set
            {
                _visible = value;
                if (_canvasGroup != null)
                {
                    _canvasGroup.alpha = _visible ? 1.0f : 0.0f;
                    _canvasGroup.blocksRaycasts = _visible;
                }
            }
        }

        /// <summary>
        /// デッキ詳細のカードリストコンテナの表示状態
        /// </summary>
        public bool DeckDetailCardContainerListVisible
        {
            get
            {
                // Forwards to the serialized card list, so the reference must be assigned in the
                // inspector.
                return _deckDetailCardContainerList.Visible;
            }
            set
            {
                _deckDetailCardContainerList.Visible = value;
            }
        }

        /// <summary>
        ///  レイアウトコンポーネント
        /// </summary>
        public LayoutElement LayoutElement { get; private set; }

        /// <summary>
        /// 初期化時のオブジェクトの最低サイズ
        /// </summary>
        public float InitialMinHeight { get; private set; }

        #endregion プロパティ

        #region イベント

        /// <summary>
        /// カードが選択された時のイベント
        /// </summary>
        public event Action<CardInfo> onDeckCardClicked = delegate { };

        /// <summary>
        /// フレームが選ばれた時のイベント
        /// </summary>
        public event Action<ArenaDeckBaseContainer> onFrameSelected = delegate { };

        /// <summary>
        /// Guardianボタンが押された時のイベント
        /// </summary>
        public event Action<ArenaDeckBaseContainer> onGuardianClicked = delegate { };

        /// <summary>
        /// デッキ詳細ボタンが押された時のイベント
        /// </summary>
        public event Action<ArenaDeckBaseContainer> onDeckDetailClicked = delegate { };

        #endregion イベント

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            // Transitions play on the AnimatorHandler found on this GameObject, not on the
            // serialized _deckBaseContainerHandler.
            _containerAnimatorHandler = GetComponent<AnimatorHandler>();
            _deckDetailCardContainerList.Initialize();
            // Only the third callback is given, so card clicks in the detail list go through
            // _OnDeckCardClicked to onDeckCardClicked.
            _deckDetailCardContainerList.SetEvents(null, null, _OnDeckCardClicked);
            _allianceNameResourceStore.Initialize();
            _manaCurveContainer.Initialize();
            _canvasGroup = GetComponent<CanvasGroup>();
            LayoutElement = GetComponent<LayoutElement>();
            // Records the min height as it stands at setup. If there is no LayoutElement,
            // GetComponent yields null and this line throws.
            InitialMinHeight = LayoutElement.minHeight;
            // Starting in Initial means the first Transit must go to List or Detail, since those
            // are the only sources either transition accepts from here.
            InitializeState();
            _detailButtonText.text = LocalizationManager.Instance.GetText(_DETAIL_BUTTON_TEXT_KEY);
        }

        /// <summary>
        /// ステートの初期化
        /// </summary>
        public void InitializeState()
        {
            // Resets the state without any animation, so the next Transit treats the container as
            // coming fresh from the screen.
            CurrentState = DeckState.Initial;
        }

        /// <summary>
        /// デッキの取得
        /// </summary>
        /// <returns>デッキ</returns>
        public UserDeck GetDeck()
        {
            return _userDeck;
        }

        /// <summary>
        /// デッキのセット
        /// </summary>
        /// <param name="userDeck">ユーザーデッキ</param>
        public void SetData(UserDeck userDeck)
        {
            // No check is made here; a null deck fails the assertion inside UpdateView.
            _userDeck = userDeck;
            UpdateView();
        }

        /// <summary>
        /// ビューの更新
        /// </summary>
        /// <param name="withAnimation">アニメーションの有無</param>
        /// <param name="shouldHideDetailButton">詳細ボタン非表示にするか</param>
        public void UpdateView(bool withAnimation = false, bool shouldHideDetailButton = false)
        {
            MANA_ASSERT.IsNotNull(_userDeck, "SetDeckされていません");

            // The name sprite is looked up by AllianceId in the resource store, while the icon is
            // loaded by AllianceModel.ID through ResourceManager.
            _allianceNameImage.sprite = _allianceNameResourceStore.GetResource(_userDeck.AllianceId).Sprite;
            _allianceIconImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.AllianceMedium, _userDeck.AllianceModel.ID);

            // This is set on every redraw. Show calls UpdateView with its defaults, which makes
            // the button active again even after _TransitToDetail hid it.
            _detailButton.SetActive(!shouldHideDetailButton);
            // If the deck has no guardian, the texture from an earlier deck stays in place.
            if (_userDeck.SelectedGuardianModel != null)
            {
                _guardianImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.CharacterMedium, _userDeck.SelectedGuardianModel.CharacterId);
            }

            _UpdateFrameView();
            // SetDeck must come before the two totals are read, because the unit and other counts
            // are taken from the curve container after it has processed the deck.
            _manaCurveContainer.SetDeck(_userDeck);
            _unitNumText.text = _manaCurveContainer.TotalUnitNum.ToString();
            _othersNumText.text = _manaCurveContainer.TotalOthersNum.ToString();
            _manaCurveContainer.ShowManaCurve(false);

            // SetData and Show never pass true, so the pop-up plays only when an outside caller
            // asks for it.
            if (withAnimation)
            {
                _cardNumHandler.Play(_CardNumTrigger.PopUp.ToString());
            }
        }

        /// <summary>
        /// フレームビューの更新
        /// </summary>
        private void _UpdateFrameView()
        {
            // The total comes from CardIdList.Count. A deck one card short of the required number,
            // or one card over it, takes the invalid branch.
            int deckTotalCount = _userDeck.CardIdList.Count;
            _totalCardNumText.text = deckTotalCount.ToString();
            // Invalid count: the text turns red, the invalid sprites are used, and the button is
            // disabled both in behaviour and in look, whatever the state.
            if (Model.Config.VALID_DECK_CARD_NUM != deckTotalCount)
            {
                _totalCardNumText.color = _disabledDeckNumColor;
                _frameButton.UpdateBackSprite(_invalidNumBackSprite);
                _frameButton.UpdateDisabledSprite(_invalidNumDisabledFrameSprite);
                _frameButton.UpdateNormalSprite(_invalidNumNormalFrameSprite);
                _frameButton.UpdatePressedSprite(_invalidNumPressedFrameSprite);
                _frameButton.UpdateHeaderAndFooterSprites(_invalidNumHeadAndFootSprite);
                _frameButton.SetButtonEnabled(false);
                _frameButton.GotoDisableState();
            }
            else
            {
                _totalCardNumText.color = _enabledDeckNumColor;
                _frameButton.UpdateBackSprite(_validNumBackSprite);
                _frameButton.UpdateDisabledSprite(_validNumDisabledFrameSprite);
                _frameButton.UpdateNormalSprite(_validNumNormalFrameSprite);
                _frameButton.UpdatePressedSprite(_validNumPressedFrameSprite);
                _frameButton.UpdateHeaderAndFooterSprites(_validNumHeadAndFootSprite);

                // Valid count: Detail shows the disabled look while every other state shows the
                // normal look, but only List makes the button clickable. For example, Initial
                // looks normal yet cannot be clicked.
                switch (CurrentState)
                {
                    case DeckState.Detail:
                        _frameButton.GotoDisableState();
                        break;
                    default:
                        _frameButton.GotoNormalState();
                        break;
                }

                bool isInList = CurrentState == DeckState.List;
                _frameButton.SetButtonEnabled(isInList);
            }
        }

        /// <summary>
        /// 表示
        /// </summary>
        public void Show()
        {
            // The object is activated before Visible is set. UpdateView then redraws from
            // _userDeck, so SetData must be called before Show.
            CachedGameObject.SetActive(true);
            Visible = true;
            switch (CurrentState)
            {
                // Only the Detail state brings the card list back; List and Initial leave it as it
                // is.
                case DeckState.Detail:
                    _deckDetailCardContainerList.Show();
                    break;
            }
            UpdateView();
        }

        /// <summary>
        /// 非表示
        /// </summary>
        public void Hide()
        {
            // Hides only the card list; the container stays active and Visible is not changed.
            _deckDetailCardContainerList.Hide();
        }

        /// <summary>
        /// フレームがクリックされた時
        /// </summary>
        public void OnFrameClicked()
        {
            // All four events start with an empty delegate, so raising them with no subscribers
            // does not throw.
            onFrameSelected(this);
        }

        /// <summary>
        /// ガーディアンボタンが押された時
        /// </summary>
        public void OnGuardianClicked()
        {
            onGuardianClicked(this);
        }

        /// <summary>
        /// デッキ詳細ボタンが押された時
        /// </summary>
        public void OnDeckDetailClicked()
        {
            onDeckDetailClicked(this);
        }

        /// <summary>
        /// 状態遷移
        /// </summary>
        /// <param name="nextState">次の状態</param>
        /// <param name="callback">遷移終了後のコールバック</param>
        public void Transit(DeckState nextState, Action callback = null)
        {
            // CurrentState is updated before the helper runs, so _UpdateFrameView and the error
            // messages see the new state. A Transit to Initial only sets the state.
            var prevState = CurrentState;
            CurrentState = nextState;
            switch (nextState)
            {
                case DeckState.List:
                    _TransitToList(prevState, callback);
                    break;
                case DeckState.Detail:
                    _TransitToDetail(prevState, callback);
                    break;
            }
        }

        /// <summary>
        /// リスト表示状態への状態遷移
        /// </summary>
        /// <param name="prevState">遷移前の状態</param>
        /// <param name="callback">遷移終了後のコールバック</param>
        private void _TransitToList(DeckState prevState, Action callback = null)
        {
            // CurrentState is already List here, so with a valid count the frame ends up normal
            // and clickable.
            _UpdateFrameView();
            switch (prevState)
            {
                case DeckState.Initial: // 画面 -> リスト
                    // Initial to List: ListDefault plays, and the caller's callback runs through
                    // CallbackUtil.Run in its completion.
                    _containerAnimatorHandler.Play(_ContainerTrigger.ListDefault.ToString(), () =>
                    {
                        CallbackUtil.Run(callback);
                    });

                    _detailButtonText.text = LocalizationManager.Instance.GetText(_DETAIL_BUTTON_TEXT_KEY);
                    break;
                case DeckState.Detail:
                    // Detail to List: the card list is hidden first, and the Close animation
                    // starts only in that hide's callback, which receives the caller's callback
                    // directly.
                    _deckDetailCardContainerList.Hide(() =>
                    {
                        _containerAnimatorHandler.Play(_ContainerTrigger.Close.ToString(), callback);
                    });

                    _detailButtonText.text = LocalizationManager.Instance.GetText(_DETAIL_BUTTON_TEXT_KEY);
                    break;
                default:
                    // Any other source, for example List to List, throws. CurrentState has already
                    // been changed to the target at this point.
                    throw new NotImplementedException("未定義の遷移です: 遷移元 = " + prevState.ToString() + " 遷移先 = " + CurrentState.ToString());
            }
        }

        /// <summary>
        /// 詳細表示状態への状態遷移
        /// </summary>
        /// <param name="prevState">遷移前の状態</param>
        /// <param name="callback">遷移終了後のコールバック</param>
        private void _TransitToDetail(DeckState prevState, Action callback = null)
        {
            // The frame is disabled at once; _UpdateFrameView is not called on this path, so the
            // sprites stay as they were.
            _frameButton.SetButtonEnabled(false);

            var displayMode = DeckDetailCardContainerList.DisplayMode.BeforeBattle;
            switch (prevState)
            {
                case DeckState.Initial: // 画面 -> 詳細
                    // Initial to Detail: the card list is filled only after DetailDefault
                    // completes, with the deck's unique cards and an empty possession list.
                    _containerAnimatorHandler.Play(_ContainerTrigger.DetailDefault.ToString(), () =>
                    {
                        _deckDetailCardContainerList.Show(_userDeck.UniqueCardInfoList, _userDeck, new UserCardPossession(new List<UserCardPossessionModel>()), false, displayMode);
                        CallbackUtil.Run(callback);
                    });

                    // This runs straight after Play is requested, before the animation ends.
                    _detailButton.SetActive(false);

                    break;
                case DeckState.List: // リスト -> 詳細
                    // List to Detail: Open plays first, then the list is filled with the same
                    // arguments as the Initial path.
                    _containerAnimatorHandler.Play(_ContainerTrigger.Open.ToString(), () =>
                    {
                        _deckDetailCardContainerList.Show(_userDeck.UniqueCardInfoList, _userDeck, new UserCardPossession(new List<UserCardPossessionModel>()), false, displayMode);
                        CallbackUtil.Run(callback);
                    });

                    _detailButton.SetActive(true);
                    // The same button stays visible with the close label, so pressing it again
                    // raises onDeckDetailClicked from the Detail state.
                    _detailButtonText.text = LocalizationManager.Instance.GetText(_CLOSE_BUTTON_TEXT_KEY);
                    break;
                default:
                    // Detail to Detail, or any unlisted source, throws after the state has already
                    // been set.
                    throw new NotImplementedException("未定義の遷移です: 遷移元 = " + prevState.ToString() + " 遷移先 = " + CurrentState.ToString());
            }
        }

        /// <summary>
        /// デッキカードがクリックされた時
        /// </summary>
        /// <param name="cardInfo">カード情報</param>
        private void _OnDeckCardClicked(CardInfo cardInfo)
        {
            onDeckCardClicked(cardInfo);
        }
    }
}
