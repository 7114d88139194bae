/*
 * Shows the reward modal on the event match result screen. Show fills the league, rank, score,
 * record, term and title fields, picks a record header by match type, loads the title and rank
 * icon textures, and plays the Open animation. When Open ends, a hidden row is spawned for each
 * reward item and for each distinct card. Their animations are chained into one observable so they
 * run one after another, and each card row waits for a card reward window's Next click. The close
 * button calls Hide, which plays Close; when Close ends, the object is destroyed and the optional
 * subject is notified.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Mana.Framework.GameComponent;
using Mana.Library.Animation;
using Mana.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Reward;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.GameComponent.Colosseum.UI.Result;
using Mana.Model;
using Mana.Model.Card;
using Mana.Model.Colosseum.EventMatch;
using Mana.Model.EventMatch;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Repository.MasterData;
using Mana.Repository;
using Mana.MasterContext;
using Mana.Resource;


/// <summary>
/// リザルト画面で表示するイベント報酬を表示する
/// </summary>
public class EventMatchResultModal : GameBehaviour {
    [SerializeField]
    private AnimationEventHandler _animationEventHandler = null;
    [SerializeField]
    private GameObject _rewardSDustPrefab;
    [SerializeField]
    private GameObject _rewardSGemPrefab;
    [SerializeField]
    private GameObject _rewardSTitlePrefab;
    [SerializeField]
    private GameObject _rewardSCardPrefab;
    [SerializeField]
    private GameObject _getCardRewardModalPrefab;

    [SerializeField]
    private Transform _contentsContainer;
    [SerializeField]
    private UIGameButton _closeButton;
    [SerializeField]
    private TextLocalization _leagueNameText;
    [SerializeField]
    private TextLocalization _rankNumText;
    [SerializeField]
    private TextLocalization _pointNumText;
    [SerializeField]
    private TextLocalization _recordText;
    [SerializeField]
    private TextLocalization _termText;
    [SerializeField]
    private TextLocalization _eventTitleText;
    [SerializeField]
    private Image _imageTitle;


    [SerializeField]
    private TextLocalization _rankName;
    [SerializeField]
    private Image _imageRankIcon;

    [SerializeField]
    private Text _recordTitleText;
    [SerializeField]
    private Text _recordTitleTextForTripleElimination;
    
    /// <summary>
    /// Created in Start and read when a title reward (type 5) is named after the Open animation.
    /// </summary>
    private TitleRepository _titleRepository;
    private EventRankingReward _eventRankingReward;
    private ICardInfoRepository _cardInfoRepository;

    /// <summary>
    /// 報酬後の閉じるボタン処理用subject
    /// </summary>
    private Subject<Unit> _subject;

    /// <summary>
    /// カード系列の重複を受け取るclass
    /// </summary>
    private class CardInfoNum
    {
        public CardInfo CardInfo { get; private set; }
        /// <summary>
        /// Number of copies of the same card ID in the reward list. The constructor starts it at 1
        /// for the first copy.
        /// </summary>
        public int num;

        public CardInfoNum(CardInfo cardInfo)
        {
            CardInfo = cardInfo;
            num = 1;
        }
    }


    void Start()
    {
        // Close is driven only by pointer-up on this button. Start also builds the title
        // repository that title rewards need.
        _closeButton.onPointerUpHandler += _OnClose;

        _titleRepository = new TitleRepository(Mana.MasterContextMap.Default);
    }

    /// <summary>
    /// Must be called before Show for the given repository to be kept. Otherwise Show creates a
    /// default one.
    /// </summary>
    public void SetCardInfoRepository(ICardInfoRepository cardInfoRepository)
    {
        _cardInfoRepository = cardInfoRepository;
    }

    /// <summary>
    /// 表示
    /// </summary>
    public void Show(EventMatchModel eventMatchModel, EventLeagueModel eventLeagueModel, EventRankingReward eventRankingReward, UserEventMatchModel userEventMatchModel, uint rankNum, RankModel rankModel, Subject<Unit> subject = null)
    {
        _subject = subject;
        _eventRankingReward = eventRankingReward;

        _cardInfoRepository = _cardInfoRepository ?? new CardInfoRepository();

        // Exactly one of the two record headers is active, matching the record format that
        // _ReplaceText writes for the same match type.
        if(eventMatchModel.EventMatchType == EventMatchType.THREE_TIMES_LOSE_END)
        {
            _recordTitleText.gameObject.SetActive(true);
            _recordTitleTextForTripleElimination.gameObject.SetActive(false);
        }
        else
        {
            _recordTitleText.gameObject.SetActive(false);
            _recordTitleTextForTripleElimination.gameObject.SetActive(true);
        }

        _ReplaceText(eventMatchModel, eventLeagueModel, userEventMatchModel, rankNum);
        _ReplaceImage(eventLeagueModel, userEventMatchModel);
        _ReplaceRankIcon(eventLeagueModel, userEventMatchModel, rankModel);
        _PlayAnimation();
    }


    private void _ReplaceText(EventMatchModel eventMatchModel, EventLeagueModel eventLeagueModel, UserEventMatchModel userEventMatchModel, uint rankNum)
    {
        _leagueNameText.SetValue(eventLeagueModel.LeagueName);
        // A rank of 0 shows Config.VOID_TEXT instead of a number. For example, rankNum 15 shows
        // "15".
        _rankNumText.SetValue(rankNum == 0 ? Config.VOID_TEXT : rankNum.ToString());
        // THREE_TIMES_LOSE_END shows points plus a two-value win/loss record. Other types hide the
        // point field and put the point value alone into the record field.
        if(eventMatchModel.EventMatchType == EventMatchType.THREE_TIMES_LOSE_END)
        {
            _pointNumText.gameObject.SetActive(true);
            _pointNumText.SetValue(userEventMatchModel.Point.ToString());
            _recordText.SetValue(userEventMatchModel.WinNum.ToString(), userEventMatchModel.LoseNum.ToString());
        }
        else
        {
            _pointNumText.gameObject.SetActive(false);
            _recordText.SetValue(userEventMatchModel.Point.ToString());
        }
        _termText.SetValue(eventLeagueModel.StartTime, eventLeagueModel.EndTime);

        //イベント名
        _eventTitleText.SetValue(eventMatchModel.EventName);
    }

    /// <summary>
    /// Loads a Texture2D because Sprite.Create needs one. The sprite covers the whole texture, with
    /// its pivot at the bottom-left corner.
    /// </summary>
    private void _ReplaceImage(EventLeagueModel eventLeagueModel, UserEventMatchModel userEventMatchModel)
    {
        //イベント名
        var title = string.Format("obj_letter_title_{0}.png", eventLeagueModel.EventID.ToString());
        var textureTitle = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture2D>(ResourceManager.TextureType.EventMatch, title);
        _imageTitle.sprite = Sprite.Create(textureTitle, new Rect(0, 0, textureTitle.width, textureTitle.height), Vector2.zero);
    }

    private void _ReplaceRankIcon(EventLeagueModel eventLeagueModel, UserEventMatchModel userEventMatchModel, RankModel rankModel)
    {
        //リーグアイコン
        _rankName.SetValue(rankModel.RankName);
        // The icon comes from userEventMatchModel.RankId, but the name comes from rankModel. Both
        // must describe the same rank for the name and the icon to agree.
        var textureRankIcon = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture2D>(ResourceManager.TextureType.RankIcon, userEventMatchModel.RankId);
        _imageRankIcon.sprite = Sprite.Create(textureRankIcon, new Rect(0, 0, textureRankIcon.width, textureRankIcon.height), Vector2.zero);
    }

    private void _PlayAnimation()
    {
        gameObject.SetActive(true);

        // アニメーションが終わったら開始
        _animationEventHandler.onAnimationEnd += _OnOpenlAnimationEnd;
        // The end handler is attached before the animator is enabled and played, so the Open end
        // event reaches it. The handler removes itself, so the later Close end does not rerun it.
        AnimatorHandler.EnableAnimator(_animationEventHandler.GetComponent<Animator>(), true);
        _animationEventHandler.GetComponent<Animator>().Play("Open");
    }

    public void Hide()
    {
        // アニメーションが終わったら開始
        _animationEventHandler.onAnimationEnd -= _OnCloselAnimationEnd;
        // Removing before adding keeps a single subscription when Hide is called more than once.
        // Removing a handler that was never added changes nothing.
        _animationEventHandler.onAnimationEnd += _OnCloselAnimationEnd;
        AnimatorHandler.EnableAnimator(_animationEventHandler.GetComponent<Animator>(), true);
        _animationEventHandler.GetComponent<Animator>().Play("Close");
    }

    /// <summary>
    /// オープンアニメーションが終わったら開始
    /// </summary>
    private void _OnOpenlAnimationEnd()
    {
        // Unsubscribes first so that only the Open animation's end spawns rewards.
        _animationEventHandler.onAnimationEnd -= this._OnOpenlAnimationEnd;

        // With no reward data, no rows are spawned and the modal just waits for close.
        if(_eventRankingReward == null)
        {
            return;
        }

        // ReturnUnit seeds the chain. Each SelectMany appends a step that starts only after the
        // previous step emits, which makes the reveals sequential.
        var observable = Observable.ReturnUnit();

        // The index runs over RewardItemList, but each item is read from
        // ToRankingReward().RewardItemList, which is called on every pass. Both lists must have
        // the same count.
        for(int i = 0; i < _eventRankingReward.RewardItemList.Count; i++)
        {
            var model = _eventRankingReward.ToRankingReward().RewardItemList[i];

            // Every item type uses the dust prefab, and the row starts inactive.
            var rewardsDustContainer = CommonUITools.SpawnPrefab<RewardsItemContainer>(_rewardSDustPrefab, _contentsContainer, true);
            rewardsDustContainer.gameObject.SetActive(false);

            string title = string.Empty;
            string titleKey = string.Empty;

            // Types 1, 2, 8, 9 and 10 use the gem, dust, coin, ticket and arena chip text keys.
            // Type 5 takes its name from the title master by itemId. Any other type falls back to
            // the ticket label.
            switch(model.type)
            {
                case 1:
                    titleKey = Config.GEM_TEXT_KEY;
                    title = GameSingleton<Mana.LocalizationManager>.Instance.GetText(titleKey);
                    break;
                case 2:
                    titleKey = Config.DUST_TEXT_KEY;
                    title = GameSingleton<Mana.LocalizationManager>.Instance.GetText(titleKey);
                    break;
                case 8:
                    titleKey = Config.COIN_TEXT_KEY;
                    title = GameSingleton<Mana.LocalizationManager>.Instance.GetText(titleKey);
                    break;
                case 9:
                    titleKey = Config.TICKET_TEXT_KEY;
                    title = GameSingleton<Mana.LocalizationManager>.Instance.GetText(titleKey);
                    break;
                case 5:
                    var titleModel = _titleRepository.CreateById(model.itemId);
                    title = titleModel.Name;
                    break;
                case 10:
                    titleKey = Config.ARENA_CHIP_TEXT_KEY;
                    title = GameSingleton<Mana.LocalizationManager>.Instance.GetText(titleKey);
                    break;

                default:
                    titleKey = Config.TICKET_TEXT_KEY;
                    title = GameSingleton<Mana.LocalizationManager>.Instance.GetText(titleKey);
                    break;
            }

            rewardsDustContainer.SetName(title);
            // The reward count is cast to int for display.
            rewardsDustContainer.SetNum((int)model.num);

            rewardsDustContainer.SetImage(model.type);

            observable = observable.SelectMany(rewardsDustContainer.CreateAnimationDefer());
        }

        // カード系列の集約
        var cardInfos = new Dictionary<uint, CardInfoNum>();

        // Groups cards by ID and keeps the first CardInfo of each. For example, the list [A, B, A]
        // gives A with 2 and B with 1, so A gets one row showing 2.
        for(int i = 0; i < _eventRankingReward.RewardCardList.Count; i++)
        {
            var cardInfo = _eventRankingReward.RewardCardList[i];

            if(cardInfos.ContainsKey(cardInfo.ID))
            {
                cardInfos[cardInfo.ID].num++;
            }
            else
            {
                cardInfos[cardInfo.ID] = new CardInfoNum(cardInfo);
            }

        }

        foreach(var cardInfoItem in cardInfos)
        {
            var cardNum = cardInfoItem.Value;

            var rewardsCardContainer = CommonUITools.SpawnPrefab<RewardsCardContainer>(_rewardSCardPrefab, _contentsContainer, true);
            rewardsCardContainer.gameObject.SetActive(false);
            rewardsCardContainer.SetCard(cardNum.CardInfo);
            rewardsCardContainer.SetNum(cardNum.num);

            // For each distinct card, the card reward window runs first and its Next click leads
            // into that card row's animation. The window appears once per card ID, not once per
            // copy.
            observable = observable.SelectMany(CreateAnimationDefer(cardNum.CardInfo)).SelectMany(rewardsCardContainer.CreateAnimationDefer());
        }

        // Nothing in the chain runs until this Subscribe.
        observable.Subscribe();
    }

    /// <summary>
    /// Defer spawns the window only when the chain reaches this step, not while the chain is being
    /// built. The window is parented under this modal, and the step finishes when Next is clicked.
    /// </summary>
    public IObservable<Unit> CreateAnimationDefer(CardInfo cardId)
    {
        return Observable.Defer(() => {
            var modalWindow = CommonUITools.SpawnPrefab<GetCardRewardModalWindow>(_getCardRewardModalPrefab, CachedTransform, true);
            modalWindow.Play(cardId, false);
            return modalWindow.OnClickNextAsObservable();
        });
    }

    /// <summary>
    /// 閉じるアニメーションが終わったら削除
    /// </summary>
    private void _OnCloselAnimationEnd()
    {
        // Unity's Destroy takes effect after the current frame, so the subject notification below
        // still runs from this object.
        _animationEventHandler.onAnimationEnd -= this._OnCloselAnimationEnd;

        //ウィンドウ終了
        Destroy(gameObject);

        //報酬後の遷移先を押された時の処理
        if(_subject != null)
        {
            _subject.OnNext(Unit.Default);
        }
    }

    /// <summary>
    /// Attached to the close button's pointer-up in Start.
    /// </summary>
    private void _OnClose()
    {
        Hide();
    }
}
