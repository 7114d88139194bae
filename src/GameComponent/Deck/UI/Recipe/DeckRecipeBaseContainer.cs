/*
 * Drives one deck-recipe panel, showing the recipe's name, alliance, guardian art, labels, card
 * counts, mana curve and dust needs. It fades itself in and out and animates between a compact
 * list state and an expanded detail state that shows the card list. The owner calls Initialize
 * once, SetData with a recipe and the user's possession, Show (which runs UpdateView), and then
 * Transit to switch states. Several steps build a throwaway UserDeck with id 0 from the recipe's
 * card ids so the mana curve and card list can consume it. Texture loads sit in SerialDisposables
 * bound to this object, so each new load disposes the previous one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.ManaCurve;
using Mana.Library.Animation;
using Mana.Model;
using Mana.Model.Card;
using Mana.Model.Deck;
using Mana.Model.Deck.Recipe;
using Mana.Model.MasterData;
using Mana.Resource;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Deck.UI.Recipe
{
    [RequireComponent(typeof(AnimatorHandler), typeof(CanvasGroup))]
    public class DeckRecipeBaseContainer : GameBehaviour
    {
        /// <summary>
        /// Played through ToString, so these names must match the animator's trigger names; only
        /// Open and Close are played in this class.
        /// </summary>
        private enum _ContainerTrigger
        {
            SlideIn,
            Open,
            Close,
            Normal,
            Hide,
        };
        /// <summary>
        /// AnimationEnd reports that the state change or its animation has finished; HideCompleted
        /// is sent only on Detail to List, once the card list has hidden.
        /// </summary>
        public enum CallbackType
        {
            AnimationEnd,
            HideCompleted,
        }

        /// <summary>
        /// Transit does view work only for the List and Detail targets; any other target only
        /// updates CurrentState.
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
        /// The frame button reads "detail" in the list state and "close" in the detail state.
        /// </summary>
        private const string _DETAIL_BUTTON_TEXT_KEY = "DECK_SCENE_DECK_DETAIL";
        private const string _CLOSE_BUTTON_TEXT_KEY = "COMMON_BUTTON_NAME_CLOSE";
        
        [SerializeField]
        private Text _deckRecipeNameText;
        [SerializeField]
        private Text _deckRecipeTitleText;
        [SerializeField]
        private Text _deckRecipeDescriptionText;
        [SerializeField]
        private RawImage _allianceIconImage;
        [SerializeField]
        private RawImage _guardianImage;
        [SerializeField]
        private Text _totalCardNumText;
        [SerializeField]
        private Text _unitNumText;
        [SerializeField]
        private Text _othersNumText;
        [SerializeField]
        private Pattern05Button _deckFrameButton;
        [SerializeField]
        private Text _detailButtonText;
        [SerializeField]
        private GameObject _newBadgeContainerGameObject;
        [SerializeField]
        private GameObject _referenceButtonContainerGameObject;
        [SerializeField]
        private ManaCurveContainer _manaCurveContainer;
        [SerializeField]
        private AnimatorHandler _deckRecipeBaseContainerHandler;
        [SerializeField]
        private RecipeLabelContainer _recipeLabelContainer;
        [SerializeField]
        private DeckRecipeCardContainerList _deckRecipeCardContainerList;
        [SerializeField]
        private Sprite _validNumBackSprite;
        [SerializeField]
        private Sprite _invalidNumBackSprite;
        [SerializeField]
        private Sprite _validNumNormalFrameSprite;
        [SerializeField]
        private Sprite _invalidNumNormalFrameSprite;
        [SerializeField]
        private Sprite _validNumDisabledFrameSprite;
        [SerializeField]
        private Sprite _invalidNumDisabledFrameSprite;
        [SerializeField]
        private Sprite _validNumPressedFrameSprite;
        [SerializeField]
        private Sprite _invalidNumPressedFrameSprite;
        [SerializeField]
        private Sprite _validNumHeadAndFootSprite;
        [SerializeField]
        private Sprite _invalidNumHeadAndFootSprite;

        [SerializeField]
        private Image _allianceLetterImage;
        [SerializeField]
        private ResourceStore _allianceNameResourceStore;

        [SerializeField]
        [Tooltip("レシピに含まれるカードを生成するのに必要な総コスト数を表すテキスト")]
        private Text _totalDustNumText;
        [Tooltip("レシピを作るのに必要なマナのかけら数が足りてないときに表示する表示のコンテナ")]
        [SerializeField]
        private GameObject _insufficientDustNumContainer;
        [SerializeField]
        private Text _insufficientDustNumText;
        [SerializeField]
        [Tooltip("レシピを作るのに必要なマナのかけら数が足りているときに表示する表示のコンテナ")]
        private GameObject _sufficientDustLabelContainer;

        [SerializeField]
        private GameObject _recipeInformationContainer;
        [SerializeField]
        private CanvasGroup _recipeInformationCanvasGroup;
        
        /// <summary>
        /// The same duration and delay are used for both fading in and fading out.
        /// </summary>
        [SerializeField]
        protected float _fadeInDuration = 0.6f;
        [SerializeField]
        protected float _fadeInDelay = 0;

        private DeckRecipe _deckRecipe;
        private bool _visible;
        private UserCardPossession _userCardPossession;

        public event Action<DeckRecipeBaseContainer> onDeckRecipeDetailClicked = a => { };
        public event Action<CardInfo> onDeckRecpeCardClicked = a => { };

        private AnimatorHandler _containerAnimatorHandler;
        private CanvasGroup _canvasGroup;
        private LayoutElement _layoutElement;
        /// <summary>
        /// Both fades are kept so Show and Hide can kill each other's running tween.
        /// </summary>
        private Tweener _showTweener;
        private Tweener _hideTweener;
        /// <summary>
        /// The size and min height are captured in Initialize and restored on the Initial to List
        /// transition.
        /// </summary>
        private Vector2 _initialSizeDelta;
        /// <summary>
        /// This is the inspector tint of the alliance icon; UpdateView makes the icon clear while
        /// loading, then puts this tint back.
        /// </summary>
        private Color _allianceIconColor;
        /// <summary>
        /// Assigning a new Disposable disposes the previous subscription, so a slow load for an
        /// earlier recipe cannot overwrite the texture of a newer one.
        /// </summary>
        private SerialDisposable _allianceImageLoadSubscription
            = new SerialDisposable();
        private SerialDisposable _guardianImageLoadSubscription
            = new SerialDisposable();
        private SerialDisposable _manaCurveLoadSubscription
            = new SerialDisposable();

        public DeckState CurrentState { get; private set; }

        public float InitialMinHeight { get; private set; }

        public Model.Deck.Recipe.DeckRecipe DeckRecipe
        {
            get { return _deckRecipe; }
        }

        public bool Visible
        {
            get
            {
                return _visible;
            }
            // The alpha and raycast blocking snap at once; the update is skipped while
            // _canvasGroup is still unassigned, as before Awake.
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

        private void Awake()
        {
            _containerAnimatorHandler = GetComponent<AnimatorHandler>();
            _canvasGroup = GetComponent<CanvasGroup>();
        }

        /// <summary>
        /// Call this once after Awake and before any Transit. It wires card clicks to
        /// onDeckRecpeCardClicked, snapshots the layout sizes, and resets the state to Initial; it
        /// needs a LayoutElement on this object.
        /// </summary>
        public void Initialize(DeckRecipeCardContainerList deckRecipeCardContainerList)
        {
            _deckRecipeCardContainerList = deckRecipeCardContainerList;
            _recipeLabelContainer.Initialize();
            _deckRecipeCardContainerList.SetEvent(cardInfo => { onDeckRecpeCardClicked(cardInfo); });

            _allianceIconColor = _allianceIconImage.color;
            // AddTo(this) disposes the three load subscriptions when this object is destroyed.
            _allianceImageLoadSubscription.AddTo(this);
            _guardianImageLoadSubscription.AddTo(this);
            _manaCurveLoadSubscription.AddTo(this);

            _allianceNameResourceStore.Initialize();
            _manaCurveContainer.Initialize();

            _layoutElement = GetComponent<LayoutElement>();
            _initialSizeDelta = CachedRectTransform.sizeDelta;
            InitialMinHeight = _layoutElement.minHeight;

            // A reused container always starts from Initial, the only state _TransitToList accepts
            // besides List and Detail.
            InitializeState();
        }

        public void InitializeState()
        {
            CurrentState = DeckState.Initial;
        }

        public void SetData(DeckRecipe deckRecipe, UserCardPossession userCardPossession)
        {
            _deckRecipe = deckRecipe;
            _userCardPossession = userCardPossession;
        }

        /// <summary>
        /// 表示に必要なパラメータに値がセットされている必要があります
        /// </summary>
        public void Show()
        {
            // The running fade-out is killed first so its OnComplete cannot set Visible false
            // after this fade-in starts.
            if (_hideTweener != null)
            {
                _hideTweener.Kill();
            }
            
            CachedGameObject.SetActive(true);

            UpdateView();

            // The alpha rises over the fade, but Visible, and with it raycast blocking, turns on
            // only when the fade completes.
            _showTweener = _canvasGroup
                .DOFade(1, _fadeInDuration)
                .SetDelay(_fadeInDelay)
                .OnComplete(() => { Visible = true; });
        }

        public void Hide()
        {
            if (_showTweener != null)
            {
                _showTweener.Kill();
            }

            // The object stays active after this fade; only alpha and raycast blocking change.
            _hideTweener = _canvasGroup
                .DOFade(0, _fadeInDuration)
                .SetDelay(_fadeInDelay)
                .OnComplete(() => { Visible = false; });
        }

        public void HideImmediately()
        {
            if (_showTweener != null)
            {
                _showTweener.Kill();
            }
            // This snaps to hidden through Visible, killing only a pending fade-in.
            Visible = false;
        }

        public void IgnoreLayoutGroup(bool shouldIgnore)
        {
            _layoutElement.ignoreLayout = shouldIgnore;
        }

        /// <summary>
        /// This refreshes after the user's possession changes. It hides the card list, then, once
        /// hidden, recomputes the counts and dust and shows the list again.
        /// </summary>
        public void ReloadCardList(UserCardPossession userCardPossession)
        {
            _userCardPossession = userCardPossession;
            // The page is read before hiding so the rebuilt list reopens on the page the user was
            // viewing.
            var lastViewdPageIndex = _deckRecipeCardContainerList.CurrentPageIndex;
            _deckRecipeCardContainerList.Hide(() =>
            {
                UpdateTotalCardNumText();
                UpdateDustNumInformation();
                
                // A temporary deck with id 0 and an empty string is built only to get the recipe's
                // unique card list.
                var tmpDeck = new UserDeck(
                    0,
                    _deckRecipe.DeckRecipeModel.Name,
                    _deckRecipe.AllianceModel.ID,
                    _deckRecipe.GuardianModel.ID,
                    _deckRecipe.CardIdList,
                    string.Empty);
                
                _deckRecipeCardContainerList.Show(
                    tmpDeck.UniqueCardInfoList,
                    tmpDeck,
                    _userCardPossession,
                    lastViewdPageIndex);
            });
        }

        public void UpdateView()
        {
            // SetData must have been called; every field read below comes from _deckRecipe.
            MANA_ASSERT.IsNotNull(_deckRecipe, "SetDataされていません");

            DeckRecipeModel deckRecipeModel = _deckRecipe.DeckRecipeModel;
            List<DeckRecipeLabelModel> deckRecipeLabelModelList = _deckRecipe.DeckRecipeLabelModelList;
            AllianceModel allianceModel = _deckRecipe.AllianceModel;
            GuardianModel guardianModel = _deckRecipe.GuardianModel;

            _deckRecipeNameText.text = deckRecipeModel.Name;
            _deckRecipeTitleText.text = deckRecipeModel.Title;
            _deckRecipeDescriptionText.text = deckRecipeModel.Description;

            // デッキレシピに属する陣営の頭文字を取得する
            _allianceLetterImage.sprite =
                _allianceNameResourceStore.GetResource(allianceModel.ID).Sprite;

            // The reference button appears only when the recipe has a URL, which
            // OnOuterSiteButtonClicked opens.
            _referenceButtonContainerGameObject.SetActive(!string.IsNullOrEmpty(_deckRecipe.DeckRecipeModel.Url));
            
            // 陣営アイコンを表示する
            var beforeAllianceColor = _allianceIconColor;
            // The icon turns clear until the new texture arrives, so the previous recipe's icon is
            // not shown under the new name.
            _allianceIconImage.color = Color.clear;
            _allianceImageLoadSubscription.Disposable =
                ResourceManager.Instance.LoadAsyncTexture<Texture>(
                    ResourceManager.TextureType.AllianceMedium, allianceModel.ID)
                .Subscribe(texture =>
                {
                    _allianceIconImage.texture = texture;
                    _allianceIconImage.color = beforeAllianceColor;
                });

            // 背景キャラを表示する
            _guardianImage.color = Color.white;
            // Clearing the texture keeps the previous guardian art from lingering while the new
            // one loads.
            _guardianImage.texture = null;
            _guardianImageLoadSubscription.Disposable =
                ResourceManager.Instance.LoadAsyncTexture<Texture>(
                    ResourceManager.TextureType.CharacterMedium, guardianModel.CharacterId)
                .Subscribe(texture =>
                {
                    _guardianImage.texture = texture;
                });

            UpdateTotalCardNumText();

            // レシピが未チェック状態だったら New バッジを表示する。
            SetNewBadgeActive(!_deckRecipe.HasChecked);

            // 「レシピの系統」を表示する
            _recipeLabelContainer.UpdateView(deckRecipeLabelModelList.Select(model => model.Name).ToList());

            // レシピに必要なマナのかけらを表示する
            _totalDustNumText.text = _deckRecipe.TotalDustNum.ToString();
            // Dust text is set first; UpdateDustNumInformation then picks which of the shortfall
            // and sufficient displays is shown.
            UpdateDustNumInformation();

            // マナカーブと、ユニットとユニット以外の数を指定
            UserDeck tmpDeck = new UserDeck(
                0,
                deckRecipeModel.Name,
                allianceModel.ID,
                guardianModel.ID,
                _deckRecipe.CardIdList,
                string.Empty);
            // SetDeck has to run before TotalUnitNum and TotalOthersNum are read on the next
            // lines.
            _manaCurveContainer.SetDeck(tmpDeck);

            _unitNumText.text = _manaCurveContainer.TotalUnitNum.ToString();
            _othersNumText.text = _manaCurveContainer.TotalOthersNum.ToString();

            _manaCurveContainer.ShowManaCurve(false);
        }

        /// <summary>
        /// A positive shortfall shows its count; zero or less counts as enough. For example, 150
        /// shows "150" in the shortfall container, and 0 shows the sufficient label instead.
        /// </summary>
        public void UpdateDustNumInformation()
        {
            var insufficientDustNum = _deckRecipe.GetInsufficientDustNum(_userCardPossession);
            if (0 < insufficientDustNum)
            {
                _insufficientDustNumText.text = insufficientDustNum.ToString();
                _insufficientDustNumContainer.SetActive(true);
                _sufficientDustLabelContainer.SetActive(false);
            }
            else
            {
                _insufficientDustNumContainer.SetActive(false);
                _sufficientDustLabelContainer.SetActive(true);
            }
        }

        /// <summary>
        /// The count comes from the recipe checked against the user's possession and is compared
        /// with Config.VALID_DECK_CARD_NUM. If that constant were 40, a count of 38 would turn the
        /// text red and swap in the whole invalid sprite set.
        /// </summary>
        public void UpdateTotalCardNumText()
        {
            var totalCardNumInRecipe = _deckRecipe.GetSufficientCardNumInRecipe(_userCardPossession);
            _totalCardNumText.text = totalCardNumInRecipe.ToString();

            // 総枚数が規定枚数と異なる場合は、文字を赤色にする
            if (Config.VALID_DECK_CARD_NUM != totalCardNumInRecipe)
            {
                _totalCardNumText.color = GameColor.Red;

                _deckFrameButton.UpdateBackSprite(_invalidNumBackSprite);
                _deckFrameButton.UpdateDisabledSprite(_invalidNumDisabledFrameSprite);
                _deckFrameButton.UpdateNormalSprite(_invalidNumNormalFrameSprite);
                _deckFrameButton.UpdatePressedSprite(_invalidNumPressedFrameSprite);
                _deckFrameButton.UpdateHeaderAndFooterSprites(_invalidNumHeadAndFootSprite);
                _deckFrameButton.GotoNormalState();
            }
            // そうでない場合は黒色とする
            else
            {
                _totalCardNumText.color = GameColor.Black;

                _deckFrameButton.UpdateBackSprite(_validNumBackSprite);
                _deckFrameButton.UpdateDisabledSprite(_validNumDisabledFrameSprite);
                _deckFrameButton.UpdateNormalSprite(_validNumNormalFrameSprite);
                _deckFrameButton.UpdatePressedSprite(_validNumPressedFrameSprite);
                _deckFrameButton.UpdateHeaderAndFooterSprites(_validNumHeadAndFootSprite);
                _deckFrameButton.GotoNormalState();
            }
        }

        public void SetNewBadgeActive(bool isActive)
        {
            _newBadgeContainerGameObject.SetActive(isActive);
        }

        /// <summary>
        /// Only the event is raised; the listener decides whether to Transit.
        /// </summary>
        public void OnDeckRecipeDetailClicked()
        {
            onDeckRecipeDetailClicked(this);
        }

        public void OnOuterSiteButtonClicked()
        {
            Application.OpenURL(_deckRecipe.DeckRecipeModel.Url);
        }

        /// <summary>
        /// CurrentState is set before dispatch, so the error messages in _TransitTo* report the
        /// target as CurrentState. For targets other than List and Detail the callback is never
        /// invoked.
        /// </summary>
        public void Transit(DeckState nextState, Action<CallbackType> callback = null)
        {
            DeckState prevState = CurrentState;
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
        /// From Initial, layout snaps back with no animation and AnimationEnd fires at once. From
        /// List nothing moves, but the button text and enablement are still reset. From Detail, the
        /// list hide and the Close animation run together, so the callback can receive both
        /// HideCompleted and AnimationEnd, in whichever order they finish. Any other previous state
        /// throws.
        /// </summary>
        private void _TransitToList(DeckState prevState, Action<CallbackType> callback = null)
        {
            switch (prevState)
            {
                case DeckState.Initial:
                    _deckRecipeCardContainerList.Hide(null);
                    _recipeInformationContainer.SetActive(true);
                    _recipeInformationCanvasGroup.alpha = 1;
                    CachedRectTransform.sizeDelta = _initialSizeDelta;
                    _layoutElement.minHeight = InitialMinHeight;

                    if (callback != null)
                    {
                        callback(CallbackType.AnimationEnd);
                    }
                    break;

                case DeckState.List:
                    break;

                case DeckState.Detail:
                    _deckRecipeCardContainerList.Hide(() =>
                    {
                        if (callback != null)
                        {
                            callback(CallbackType.HideCompleted);
                        }
                    });

                    _containerAnimatorHandler.Play(_ContainerTrigger.Close.ToString(), () =>
                    {
                        if (callback != null)
                        {
                            callback(CallbackType.AnimationEnd);
                        }
                    });
                    break;

                default:
                    throw new NotImplementedException("未定義の遷移です: 遷移元 = " + prevState + " 遷移先 = " + CurrentState);
            }

            _detailButtonText.text = LocalizationManager.Instance.GetText(_DETAIL_BUTTON_TEXT_KEY);

            // The frame button is enabled in the list state and disabled in the detail state at
            // the end of _TransitToDetail.
            _deckFrameButton.SetButtonEnabled(true, false);
        }

        private void _TransitToDetail(DeckState prevState, Action<CallbackType> callback = null)
        {
            // Detail can be entered only from List; any other previous state throws.
            switch (prevState)
            {
                case DeckState.List:

                    // This temporary deck is built before the animation and captured by the
                    // completion closure.
                    var tmpDeck = new UserDeck(
                        0,
                        _deckRecipe.DeckRecipeModel.Name,
                        _deckRecipe.AllianceModel.ID,
                        _deckRecipe.GuardianModel.ID,
                        _deckRecipe.CardIdList,
                        string.Empty);
                    
                    _containerAnimatorHandler.Play(_ContainerTrigger.Open.ToString(), () =>
                    {
                        // The card list appears only after the Open animation ends, and always
                        // from page 0, unlike ReloadCardList, which keeps the current page.
                        _deckRecipeCardContainerList.Show(tmpDeck.UniqueCardInfoList, tmpDeck, _userCardPossession, 0);

                        if (callback != null)
                        {
                            callback(CallbackType.AnimationEnd);
                        }
                    });
                    break;

                default:
                    throw new NotImplementedException("未定義の遷移です: 遷移元 = " + prevState + " 遷移先 = " + CurrentState);
            }

            _detailButtonText.text = LocalizationManager.Instance.GetText(_CLOSE_BUTTON_TEXT_KEY);
            _deckFrameButton.SetButtonEnabled(false, false);
        }
    }
}
