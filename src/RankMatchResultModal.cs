/*
 * Runs the rank match result modal as a small state machine. Show stores the result parameters and
 * the close subject, resets the texts and rank icons, and starts one of three intro sequences
 * chosen by finalRankId; each intro ends by revealing the affirm button. OnOKButton then advances
 * _state. SHOW_REWARD spawns and plays reward tiles. SHOW_NEXT_RANK plays the next-rank screen,
 * with or without a bonus cut-in, then the rank-up and star steps that set READY_TO_CLOSE.
 * READY_TO_CLOSE hides the modal and signals the subject.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

using Mana;
using Mana.Framework;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.MasterContext;
using Mana.Model.Card;
using Mana.Resource;
using Mana.GameComponent.Colosseum.UI.Result;
using Mana.GameComponent.Colosseum.UI.Reward;
using Mana.Model.MasterData;
using Mana.GameComponent.Battle.UI.Result;
using Mana.Repository.MasterData;

public class RankMatchResultModal : Mana.GameComponent.Common.UI.ModalWindow
{
	/// <summary>
	/// When a clip raises this animation event, the sequence moves on to its next step.
	/// </summary>
	private const string ANIMATION_EVENT_KEY_NEXT = "NEXT";

	[SerializeField]
	private Mana.Library.Animation.AnimatorHandler _contentsContainerAnimatorHandler;
	[SerializeField]
	private Mana.Library.Animation.AnimatorHandler _modalBContentAnimatorHandler;
	[SerializeField]
	private Mana.Library.Animation.AnimatorHandler _contentsAnimatorHandler;
	[SerializeField]
	private Mana.Library.Animation.AnimatorHandler _backLayerImageAnimatorHandler;
	[SerializeField]
	private Mana.Library.Animation.AnimatorHandler _contentsRankAnimatorHandler;
	[SerializeField]
	private Mana.Library.Animation.AnimatorHandler _rankAnimatorHandler;
	[SerializeField]
	private Mana.Library.Animation.AnimatorHandler _bonusGetCutinAnimatorHandler;
	[SerializeField]
	private Mana.Library.Animation.AnimatorHandler _affirmButtonAnimatorHandler;

	//S-RANK
	[SerializeField]
	private TextLocalization _subtitleFinalText;
	/// <summary>
	/// _iconRankNowPos and _iconRankNowPos_01 both receive the final rank icon, and
	/// _iconRankNowPos_02 receives the next rank icon. _DeployRankIcon skips any anchor left
	/// unassigned.
	/// </summary>
	[SerializeField]
	private Transform _iconRankNowPos;
	[SerializeField]
	private TextLocalization _finalRankText;
	[SerializeField]
	private TextLocalization _pointNumText;
	[SerializeField]
	private TextLocalization _pointRatingText;
	[SerializeField]
	private TextLocalization _rankNumText;
	[SerializeField]
	private TextLocalization _percentNumText;

	[SerializeField]
	private GameObject _rewardContainer;
	[SerializeField]
	private Transform _contentsContainer;
	[SerializeField]
	private GameObject _rewardSDustPrefab;
	[SerializeField]
	private GameObject _rewardSCardPrefab;
	[SerializeField]
	private GameObject _getCardRewardModalPrefab;
	[SerializeField]
	private GameObject _rankBgImage;
	[SerializeField]
	private GameObject _rankPoint;
	[SerializeField]
	private GameObject _rankPointStar;
	[SerializeField]
	private GameObject _rankPointRating;
	[SerializeField]
	private GameObject _rankRankNum;

	[SerializeField]
	private TextLocalization _subtitleNextText;
	[SerializeField]
	private Transform _iconRankNowPos_01;
	[SerializeField]
	private Transform _iconRankNowPos_02;
	[SerializeField]
	private TextLocalization _nextRankText;

	[SerializeField]
	private StarContainer _starContainer;

	/// <summary>
	/// Member names become animator clip names through ToString(), so renaming a member changes
	/// which clip Play looks for.
	/// </summary>
	private enum AnimName {

		DisplayFinalRankS,
		DisplayFinalRank,
		DisplayNextRank,
		DisplayNext,

		Open,
		Close,

		Hide,
		In,
		Out,

		DisplayRank,
		DisplayPercent,

		IconRankGrow,
		IconRankUp,

		PopUpIn,
		PopUpOut,
	}

	/// <summary>
	/// Decides what the next OK press does; see OnOKButton.
	/// </summary>
	private enum State
	{
		SHOW_REWARD,
		SHOW_NEXT_RANK,
		READY_TO_CLOSE,
	}

	private State _state;
	private RankMatchResultParam _param;
	/// <summary>
	/// Signalled by the onClosed handler that _ShowClose adds. It must be set by then, because that
	/// handler asserts it is non-null.
	/// </summary>
	private Subject<Unit> _subject;
	private TitleRepository _titleRepository;

	void Start()
	{
		// _ShowReward needs this repository to name title rewards (type 5), so Start must run
		// before the reward step.
		_titleRepository = new TitleRepository (MasterContextMap.Default);
	}

	public void Show(RankMatchResultParam param, Subject<Unit> subject = null)
	{
		this._param = param;
		this._subject = subject;

		// Without a ranking reward, the reward step is skipped and the first OK press goes
		// straight to the next-rank screen.
		if (param.rankingReward == null) {
			this._state = State.SHOW_NEXT_RANK;
		} else {
			this._state = State.SHOW_REWARD;
		}

		_ResetView ();

		// 101 selects the S-rank intro. 0 selects the no-result intro, which goes straight to the
		// next rank and the star bonus. Any other id gets the normal intro with the percent
		// display.
		switch (_param.finalRankId)
		{
		case 101:
			_ShowSRank ();
			break;
		case 0: 
			_ShowNoResult ();
			break;
		default:
			_ShowNormalRank ();
			break;
		}
	}

	private void _ResetView()
	{
		this.gameObject.SetActive (true);
		// The affirm button and the rank contents start hidden, so each intro can reveal them at
		// its own animation event.
		_affirmButtonAnimatorHandler.Play(AnimName.Hide.ToString(), false);
		_contentsRankAnimatorHandler.Play(AnimName.Hide.ToString(), false);
		_bonusGetCutinAnimatorHandler.gameObject.SetActive (false);

		// An id of 0 is drawn as rank 115 by _DeployRankIcon.
		_DeployRankIcon (_param.finalRankId, _iconRankNowPos);
		_DeployRankIcon (_param.finalRankId, _iconRankNowPos_01);
		_DeployRankIcon (_param.nextRankId, _iconRankNowPos_02);

		_subtitleFinalText.SetValue (_param.currTitle);
		_subtitleNextText.SetValue (_param.nextTitle);

		_finalRankText.ReplaceTextByKey ("COMMON_RANK_TEXT", _param.finalRankName);
		_nextRankText.ReplaceTextByKey ("COMMON_RANK_TEXT", _param.nextRankName);

		_pointNumText.SetValue (_param.finalStarNum.ToString());
		_pointRatingText.SetValue (_param.finalRatingNum.ToString ());
		_rankNumText.SetValue (_param.finalRankNum.ToString());

	}

	//SRANK結果
	private void _ShowSRank()
	{
		//派生
		if(_param.isFinalELORateRankMatch)
		{
			// For ELO-rated results the rating row replaces the star-count row. Otherwise both
			// rows keep whatever active state they already had.
			_rankPointRating.SetActive (true);
			_rankPointStar.SetActive (false);
		}

		_contentsAnimatorHandler.Play (AnimName.DisplayFinalRankS.ToString(), false);
		_backLayerImageAnimatorHandler.Play (AnimName.Open.ToString(), false);
		// The rank panel waits for the In animation's callback. The affirm button appears only
		// when DisplayRank raises NEXT.
		_modalBContentAnimatorHandler.Play (AnimName.In.ToString (), delegate {
			_contentsRankAnimatorHandler.Play(AnimName.DisplayRank.ToString(), delegate(string eventName) {
				switch (eventName) {
				case ANIMATION_EVENT_KEY_NEXT:
					_affirmButtonAnimatorHandler.gameObject.SetActive (true);
					_affirmButtonAnimatorHandler.Play(AnimName.Open.ToString(), false);
					break;
				default:
					break;
				}
			}, null, false);
		}, false);
	}

	//通常ランク結果
	private void _ShowNormalRank()
	{
		_contentsAnimatorHandler.Play (AnimName.DisplayFinalRank.ToString(), false);
		_backLayerImageAnimatorHandler.Play (AnimName.Open.ToString(), false);
		// Same steps as the S-rank intro but without the rating swap; _ShowPercent runs once In
		// calls back.
		_modalBContentAnimatorHandler.Play (AnimName.In.ToString (), _ShowPercent, false);
	}

	//% 表示
	private void _ShowPercent()
	{
		_contentsRankAnimatorHandler.Play(AnimName.DisplayPercent.ToString(), delegate(string eventName) {
			switch (eventName) {
			case ANIMATION_EVENT_KEY_NEXT:
				_ShowAffirmButton ();
				break;
			default:
				break;
			}
		}, null, false);
	}

	private void _ShowAffirmButton()
	{
		this._affirmButtonAnimatorHandler.gameObject.SetActive (true);
		this._affirmButtonAnimatorHandler.Play (AnimName.Open.ToString(), false);
	}

	private void _ShowNoResult()
	{
		_contentsAnimatorHandler.Play (AnimName.DisplayNextRank.ToString(), false);
		_backLayerImageAnimatorHandler.Play (AnimName.Open.ToString(), false);
		_modalBContentAnimatorHandler.Play (AnimName.In.ToString (), delegate {
			// The no-result path skips the reward, bonus and rank-up steps. After DisplayNext
			// calls back, the button opens and _ShowStarBonus runs, which also sets
			// READY_TO_CLOSE.
			_contentsRankAnimatorHandler.Play(AnimName.DisplayNext.ToString(), delegate {
				_affirmButtonAnimatorHandler.Play(AnimName.Open.ToString(), false);
				_ShowStarBonus();
			}, false);
		}, false);
	}

	private void _ShowBonusGet()
	{
		// _ResetView deactivates the cut-in and it is activated only here, so it appears only on
		// the bonus path.
		_bonusGetCutinAnimatorHandler.gameObject.SetActive (true);
		_bonusGetCutinAnimatorHandler.Play (
			AnimName.Open.ToString (),
			_ShowWithBonus);
	}

	private void _ShowWithBonus()
	{
		// Closes the contents container, switches it to the next-rank layout while hidden and
		// hides the affirm button, then reopens it. DisplayNext's callback then starts
		// _HideBonusGet.
		_contentsContainerAnimatorHandler.Play (AnimName.Close.ToString (), delegate {
			_contentsAnimatorHandler.Play(AnimName.DisplayNextRank.ToString(), false);
			_affirmButtonAnimatorHandler.gameObject.SetActive(false);
			_contentsContainerAnimatorHandler.Play(AnimName.Open.ToString(), delegate {
				_contentsRankAnimatorHandler.Play(AnimName.DisplayNext.ToString(), _HideBonusGet, false);
			}, false);
		}, false);
	}

	private void _ShowWithoutBonus()
	{
		// Same swap as _ShowWithBonus but without the cut-in. Rank-up starts on DisplayNext's NEXT
		// event. _state becomes READY_TO_CLOSE at once, while the animations are still running and
		// the affirm button is hidden.
		_contentsContainerAnimatorHandler.Play (AnimName.Close.ToString (), delegate {
			_contentsAnimatorHandler.Play(AnimName.DisplayNextRank.ToString(), false);
			_affirmButtonAnimatorHandler.gameObject.SetActive(false);
			_contentsContainerAnimatorHandler.Play(AnimName.Open.ToString(), delegate {
				_contentsRankAnimatorHandler.Play(AnimName.DisplayNext.ToString(), delegate(string eventName) {
					switch (eventName) {
					case ANIMATION_EVENT_KEY_NEXT:
						_ShowRankUp();
						break;
					default:
						break;
					}
				}, null, false);
			}, false);
		}, false);

		//閉じたら
		this._state = State.READY_TO_CLOSE;
	}


	private void _HideBonusGet()
	{
		// Rank-up starts from the NEXT event of the cut-in's Close clip.
		_bonusGetCutinAnimatorHandler.Play (
			AnimName.Close.ToString (), 
			delegate(string eventName) {
				switch (eventName) {
				case ANIMATION_EVENT_KEY_NEXT:
					_ShowRankUp ();
					break;
				default:
					break;
				}
			});
	}

	//ランクアップ結果
	private void _ShowRankUp()
	{
		// Without a rank up the icon animations are skipped. With one, IconRankGrow and then
		// IconRankUp play before the star bonus.
		if (!_param.hasRankUp) {
			this._ShowStarBonus ();
			return;
		}

		_rankAnimatorHandler.Play (AnimName.IconRankGrow.ToString (), delegate {
			_rankAnimatorHandler.Play(AnimName.IconRankUp.ToString(), _ShowStarBonus, false);
		}, false);
	}

	private void _ShowStarBonus()
	{
		// ChangeStars receives nextInitStarNum and nextStarBaseNum. _state is set to
		// READY_TO_CLOSE before either branch below finishes animating.
		_starContainer.ChangeStars (_param.nextInitStarNum, _param.nextStarBaseNum, false);

		// With zero initial stars there is nothing to animate, so the button opens at once. With
		// 2, WinStarsAnimation(2, ...) runs first and its callback opens the button.
		if (_param.nextInitStarNum == 0) {
			this._affirmButtonAnimatorHandler.gameObject.SetActive (true);
			this._affirmButtonAnimatorHandler.Play (AnimName.Open.ToString(), false);
		} else {
			_starContainer.WinStarsAnimation (_param.nextInitStarNum, false, delegate {
				//ボタンを表示
				this._affirmButtonAnimatorHandler.gameObject.SetActive (true);
				this._affirmButtonAnimatorHandler.Play (AnimName.Open.ToString(), false);
			});
		}

		//閉じたら
		this._state = State.READY_TO_CLOSE;
	}








	//--------------

	private void _ShowClose()
	{
		// The handler is attached before Hide, so the subject is notified when onClosed fires. A
		// missing subject makes the assertion fail.
		this.onClosed += delegate {
			MANA_ASSERT.IsNotNull(_subject, string.Empty);
			_subject.OnNext(Unit.Default);
		};
		this.Hide();
	}

	//------------------ SHOW REWARD --------------

	private class CardInfoNum
	{
		public CardInfo CardInfo { get; private set; }
		/// <summary>
		/// Counts identical cards; the constructor starts it at 1 for the first occurrence.
		/// </summary>
		public int num;
		public CardInfoNum(CardInfo cardInfo)
		{
			this.CardInfo = cardInfo;
			this.num = 1;
		}
	}

	private void _ShowReward()
	{
		// The rank summary widgets are hidden while the reward tiles are shown.
		_rankBgImage.SetActive (false);
		_finalRankText.CachedGameObject.SetActive (false);
		_rankPoint.SetActive (false);
		_rankRankNum.SetActive (false);

		this._rewardContainer.SetActive (true);

		// ReturnUnit seeds the chain with one value. Each SelectMany below then subscribes to its
		// deferred step only after the previous step emits. With no rewards, the chain is just
		// this one value.
		IObservable<Unit> observable = Observable.ReturnUnit ();

		for (var i = 0; i < _param.rankingReward.RewardItemList.Count; i++)
		{
			Mana.Model.Colosseum.RankingReward.RewardItemModel reward = _param.rankingReward.RewardItemList [i];

			RewardsItemContainer _rewardsItemContainer = Mana.GameComponent.Common.UI.CommonUITools.SpawnPrefab<RewardsItemContainer>(
				this._rewardSDustPrefab, 
				this._contentsContainer,
				true);
			// Tiles are spawned inactive; each one becomes visible only when its deferred
			// animation is subscribed.
			_rewardsItemContainer.CachedGameObject.SetActive (false);

			var str = string.Empty;

			// Types 1, 2 and 8 use fixed localized labels, and 5 uses the name of the title looked
			// up by itemId. Every other type is labelled as a gacha ticket.
			switch(reward.type)
			{
			case 1:
				str = Mana.Framework.GameComponent.GameSingleton<Mana.LocalizationManager>.Instance.GetText ("COMMON_ITEM_GEM");
				break;
			case 2:
				str = Mana.Framework.GameComponent.GameSingleton<Mana.LocalizationManager>.Instance.GetText ("COMMON_ITEM_DUST");
				break;
			case 8:
				str = Mana.Framework.GameComponent.GameSingleton<Mana.LocalizationManager>.Instance.GetText ("COMMON_ITEM_COIN");
				break;
			case 5:
				TitleModel title = _titleRepository.CreateById (reward.itemId);
				str = title.Name;
				break;
			default:
				str = Mana.Framework.GameComponent.GameSingleton<Mana.LocalizationManager>.Instance.GetText ("COMMON_ITEM_GACHA_TICKET");
				break;
			}

			_rewardsItemContainer.SetName(str);
			_rewardsItemContainer.SetNum((int)reward.num);
			_rewardsItemContainer.SetImage (reward.type);
			// Items are appended in list order ahead of the cards, so every item tile plays before
			// any card.
			observable = observable.SelectMany (_rewardsItemContainer.CreateAnimationDefer());
		}

		// Groups cards by ID. For IDs [A, B, A], the dictionary holds A with num 2 and B with num
		// 1, which gives two tiles.
		var dic = new System.Collections.Generic.Dictionary<uint, CardInfoNum> ();
		for (var i = 0; i < _param.rankingReward.RewardCardList.Count; i++)
		{
			CardInfo cardInfo = _param.rankingReward.RewardCardList [i];
			if (dic.ContainsKey (cardInfo.ID)) {
				dic [cardInfo.ID].num++;
			} else {
				dic [cardInfo.ID] = new CardInfoNum (cardInfo);
			}
		}

		for(var i = 0; i < dic.Keys.Count; i++)
		{
			var key = dic.Keys.ToList()[i];
			var cardInfoNum = dic [key];
			RewardsCardContainer _rewardsCardContainer = Mana.GameComponent.Common.UI.CommonUITools.SpawnPrefab<RewardsCardContainer>(
				this._rewardSCardPrefab, 
				this._contentsContainer,
				true);
			_rewardsCardContainer.CachedGameObject.SetActive (false);

			_rewardsCardContainer.SetCard (cardInfoNum.CardInfo);
			_rewardsCardContainer.SetNum(cardInfoNum.num);
			// For each card, the get-card modal opens and the chain waits for its next click. Then
			// the card tile plays its Open animation.
			observable = observable.SelectMany (CreateAnimationDefer(cardInfoNum.CardInfo))
				.SelectMany(_rewardsCardContainer.CreateAnimationDefer());
		}

		// The state changes before the chain finishes, so the next OK press leads to the next-rank
		// screen.
		this._state = State.SHOW_NEXT_RANK;

		// Subscribing starts the whole chain; nothing spawned above animates before this call.
		observable.Subscribe ();
			
	}



	/// <summary>
	/// On each subscription, spawns a GetCardRewardModalWindow under this modal and plays it with
	/// the card. The returned stream emits when the player clicks next in that window.
	/// </summary>
	public IObservable<Unit> CreateAnimationDefer(CardInfo cardInfo)
	{
		return Observable.Defer (delegate {

			Mana.GameComponent.Common.UI.Reward.GetCardRewardModalWindow page = Mana.GameComponent.Common.UI.CommonUITools.SpawnPrefab<Mana.GameComponent.Common.UI.Reward.GetCardRewardModalWindow>(
				this._getCardRewardModalPrefab,
				this.CachedTransform,
				true);
			page.Play (cardInfo, false);
			return page.OnClickNextAsObservable ();
		});
	}



	//---------

	public void OnOKButton()
	{
		// SHOW_NEXT_RANK also hides the reward tiles, then picks the bonus or no-bonus sequence
		// from hasBonus.
		switch (this._state)
		{
		case State.SHOW_REWARD:
			_ShowReward ();
			break;
		case State.SHOW_NEXT_RANK:
			this._rewardContainer.SetActive(false);
			if (_param.hasBonus) {
				_ShowBonusGet ();
			} else {
				_ShowWithoutBonus ();
			}
			break;
		case State.READY_TO_CLOSE:
			_ShowClose ();
			break;
		}
	}

	private void _DeployRankIcon(uint rankId, Transform targetTransform)
	{
		// An id of 0 is replaced with 115 before loading, so the no-result case still draws an
		// icon. A null anchor draws nothing.
		if (rankId == 0) {
			rankId = 115;
		}
		if (targetTransform == null) {
			return;
		}

		//アイコン描画
		GameObject rankPrefab = TeldaRel.Singleton<ResourceManager>.Instance.LoadPrefab (ResourceManager.PrefabType.IconRank, rankId);
		Mana.GameComponent.Battle.UI.Result.IconRank container = Mana.GameComponent.Common.UI.CommonUITools.SpawnPrefab<IconRank> (
			rankPrefab,
			targetTransform,
			true);
		container.SetRankIconImage (rankId);
	}



	public void DebugShowSRank()
	{
		// finalRankId 101 takes the S-rank intro. When the next-rank state is reached, hasBonus
		// selects the cut-in path.
		var param = new RankMatchResultParam ();
		param.hasBonus = true;
		param.hasRankUp = false;
		param.finalRankId = 101;
		param.finalStarNum = 2;
		param.nextStarBaseNum = 5;
		this.Show (param);
	}

	public void DebugShowSRankWithRankUp()
	{
		var param = new RankMatchResultParam ();
		param.hasBonus = true;
		param.hasRankUp = true;
		param.finalRankId = 101;
		param.nextRankId = 110;
		param.finalStarNum = 2;
		param.nextStarBaseNum = 5;
		this.Show (param);
	}

	public void DebugShowNormalRankNoBouns()
	{
		// hasBonus false leads to _ShowWithoutBonus. Star counts are not set here, so they keep
		// their defaults.
		var param = new RankMatchResultParam ();
		param.hasBonus = false;
		param.hasRankUp = false;
		param.finalRankId = 111;
		this.Show (param);
	}

	public void DebugShowNormalRankBonus()
	{
		var param = new RankMatchResultParam ();
		param.hasBonus = true;
		param.hasRankUp = false;
		param.finalRankId = 111;
		param.finalStarNum = 2;
		param.nextStarBaseNum = 5;
		this.Show (param);
	}

	public void DebugShowNormalRankBonusWithRankUp()
	{
		// hasRankUp adds IconRankGrow and IconRankUp before the star bonus. nextInitStarNum 2
		// makes the star bonus run WinStarsAnimation before the button opens.
		var param = new RankMatchResultParam ();
		param.hasBonus = true;
		param.hasRankUp = true;
		param.finalRankId = 111;
		param.nextRankId = 110;
		param.finalStarNum = 3;
		param.nextStarBaseNum = 5;
		param.nextInitStarNum = 2;
		this.Show (param);
	}

	public void DebugShowNoResult()
	{
		// finalRankId 115 is neither 101 nor 0, so Show runs the normal intro, not _ShowNoResult.
		// nextInitStarNum 0 makes _ShowStarBonus open the button without a star animation.
		var param = new RankMatchResultParam ();
		param.hasBonus = false;
		param.hasRankUp = false;
		param.finalRankId = 115;
		param.nextRankId = 115;
		param.finalStarNum = 1;
		param.nextStarBaseNum = 3;
		param.nextInitStarNum = 0;
		this.Show (param);
	}

}
