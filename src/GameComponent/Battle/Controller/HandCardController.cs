/*
 * Manages the on-screen hand cards of both players in a battle, animating cards into the hand
 * (initial deal, mulligan, draws, returns, cards from the except deck, the post-attacker bonus
 * card) and out of it (summon, spell, removal, defeat). Initialize must run first: it stores the
 * battle services every other method reads and prebuilds pooled cards. Cards are taken from the
 * pool, given a sequential id, animated, then registered with _AddCard and laid out with
 * RepositionGridByUserId. Asynchronous work hands back an AnimationResult that is marked done from
 * the animation callback. Drag, drop and targeting events from the self player's cards are
 * forwarded to the field, guardian, mana, tutorial and scene controllers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TeldaRel;
using Mana.GameComponent.Battle;
using Mana.GameComponent.Battle.Helper;
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Battle.UI.BattleCardDetail;
using Mana.GameComponent.Battle.UI.Field;
using Mana.GameComponent.Battle.UI.Guardian;
using Mana.GameComponent.Battle.UI.Hand;
using Mana.GameComponent.Battle.UI.Mulligan;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Common.UI;
using Mana.Library;
using Mana.Library.Animation;
using Mana.Model;
using Mana.Model.Battle;
using Mana.Model.Battle.ActionableConditionChecker;
using Mana.Model.Card;
using Mana.Model.Tutorial;
using Mana.Resource;
using UniRx;
using UnityEngine;
using Xft;

namespace Mana.GameComponent.Battle.Controller
{
	/// <summary>
	/// Two parallel halves per side (self/opponent) run through every method, chosen by
	/// _battleInfo.IsSelfUser; only self cards receive input events and are sorted, opponent cards
	/// are shuffled.
	/// </summary>
	public class HandCardController : GameBehaviour
	{
		/// <summary>
		/// Layout time used by _AddInitCards and by the opponent's bonus card path when the grid is
		/// rearranged after cards are added.
		/// </summary>
		[SerializeField]
		[Tooltip("初期手札と後攻ボーナスカードを手札に入れたときに手札を並べ直すのにかかる時間")]
		private float _initCardRepositionDuration = 0.25f;

		/// <summary>
		/// Wait applied in _AddPostAttackerBonusCard after the sequential id is reserved and before
		/// the bonus card is created.
		/// </summary>
		[SerializeField]
		[Tooltip("初期手札を手札に加えはじめてから後攻用のボーナスカードの演出が始まるまでのディレイ")]
		private float _postAttackerBonusCardRepositionDelay = 0.8f;

		/// <summary>
		/// Informed when the game ends and when the card detail panel closes.
		/// </summary>
		[SerializeField]
		private SelfHandCardTouchHandler _selfHandCardTouchHandler;

		[SerializeField]
		private GameObject _selfHandCardPrefab;

		[SerializeField]
		private GameObject _opponentHandCardPrefab;

		[SerializeField]
		private GameObject _penaltyCardPrefab;

		[SerializeField]
		private HandGridContainer _selfHandGridContainer;

		[SerializeField]
		private HandGridContainer _opponentHandGridContainer;

		/// <summary>
		/// Parents for the DrawPenalty effect spawned in OnPenaltyCardCrashStarted, one per side.
		/// </summary>
		[SerializeField]
		private Transform _drawPenaltySelfHandGridContainerTransform;

		[SerializeField]
		private Transform _drawPenaltyOpponentHandGridContainerTransform;
        
		[SerializeField]
		private RectTransform _selfDeckBaseRectTranform;
        
		[SerializeField]
		private RectTransform _opponentDeckBaseRectTranform;
        
		/// <summary>
		/// Start position for cards made by AddCardExceptDeck and parent of the bonus card creation
		/// effect.
		/// </summary>
		[SerializeField]
		private RectTransform _exceptDeckRectTranform;
        
		[SerializeField]
		private CardDetailPanel _cardDetailPanel;

		/// <summary>
		/// Spawned lazily by _ShowParticleForMove and reused for every later call.
		/// </summary>
		[SerializeField]
		private GameObject _xfUICardSelectLoopPrefab;
        
		[SerializeField]
		private GameObject _drawPenaltyEffectPrefab;
        
		[SerializeField]
		private GameObject _bonusCardCreationEffectPrefab;

		/// <summary>
		/// Shown only when the self player receives the bonus card, and destroyed once its End
		/// animation finishes.
		/// </summary>
		[SerializeField]
		private AnimatorHandler _bonusCardInformationContainerHandler;
        
		/// <summary>
		/// Live list of cards counted as in the self hand; a card joins only in _AddCard, and its
		/// order is cost then card id after each reposition.
		/// </summary>
		private readonly List<HandCard> _selfHandCardList = new List<HandCard>();

		/// <summary>
		/// Live list of opponent cards; its order is reshuffled on every reposition.
		/// </summary>
		private readonly List<HandCard> _opponentHandCardList = new List<HandCard>();

		private BattleInfo _battleInfo;

		private BattleUI _battleUI;

		private BattleSceneController _battleSceneController;

		private ShowDropTargetCandidateHelper _showTargetCandidateHelper;

		private readonly List<ITargetCandidate> _currentCandidateList = new List<ITargetCandidate>();

		private SpellBallHelper _spellBallHelper;

		private XffectComponent _spellBallInXffect;
		private XffectComponent _spellBallOutXffect;

		private XffectComponent _xfUICardSelectLoopXffect;
		private GameObject _xfUICardSelectLoopGameObject;

		private SkillPrefabResourceManager _skillPrefabResourceManager;

		/// <summary>
		/// Starts locked, so cards added before LockSelfHandCard(false) are not draggable; the
		/// draw, return and except deck paths and _AddCard copy the inverse of this flag onto new
		/// cards.
		/// </summary>
		private bool _isHandCardLocked = true;
		
		/// <summary>
		/// Pools filled in Initialize and drained by _CreateOrGetHandCard, which spawns a new card
		/// once a pool is empty.
		/// </summary>
		private Stack<HandCard> _selfHandCardCacheStack = new Stack<HandCard>();
		private Stack<HandCard> _opponentHandCardCacheStack = new Stack<HandCard>();
		
		/// <summary>
		/// Captured in Initialize before anything moves the grid, so OpenOpponentHand can restore
		/// it.
		/// </summary>
		private Vector2 _originalOpponentHandGridPosition;

		/// <summary>
		/// Looped while a card is dragged and stopped by name in OnMoveEnded, so the same name must
		/// be used in both places.
		/// </summary>
		private static readonly string _dragCreatureCardSE = "btl_040_card_drag";
		private static readonly string _dragSpellCardSE = "btl_042_spell_drag";
		
		/// <summary>
		/// Stores the battle services, hooks the detail panel's close event, and prebuilds hidden
		/// cards so the first deal does not spawn prefabs. With INITIAL_CARD_NUM = N, the side
		/// attacking first gets N pooled cards and the other side N + 1.
		/// </summary>
		public void Initialize(BattleInfo battleInfo, BattleUI battleUI, ShowDropTargetCandidateHelper showTargetCandidateHelper, SpellBallHelper spellBallHelper)
		{
			this._battleInfo = battleInfo;
			this._battleUI = battleUI;
			this._showTargetCandidateHelper = showTargetCandidateHelper;
			this._spellBallHelper = spellBallHelper;
			this._cardDetailPanel.Initialize();
			this._cardDetailPanel.onClosed += OnCardDetailClosed;
			this._battleSceneController = SceneSingleton<BattleSceneController>.Instance;
			// Read before any call can move the opponent grid, so it holds the layout position.
			this._originalOpponentHandGridPosition = _opponentHandGridContainer.CachedTransform.localPosition;
			this._skillPrefabResourceManager = new SkillPrefabResourceManager(Singleton<ResourceManager>.Instance);

			// The extra pooled card for the side not attacking first matches the one extra card
			// that side is dealt.
			bool isAttackingSideMe = _battleInfo.IsSelfUser(_battleInfo.AttackingSide.UserId);
			
			uint selfInitHandCardNum = isAttackingSideMe ? Mana.Model.Config.INITIAL_CARD_NUM : Mana.Model.Config.INITIAL_CARD_NUM + 1;
			uint opponentInitCardNum = isAttackingSideMe ? Mana.Model.Config.INITIAL_CARD_NUM + 1 : Mana.Model.Config.INITIAL_CARD_NUM;

			// Hidden so pooled cards spawned under the grid stay out of view until _AddInitCards
			// or InitCardsByMulliganCardList shows it.
			_selfHandGridContainer.Visible = false;
			for (int i = 0; i < selfInitHandCardNum; ++i)
			{
				HandCard selfHandCard = _CreateHandCard(_battleInfo.SelfUser.UserId);
				_selfHandCardCacheStack.Push(selfHandCard);
			}

			_opponentHandGridContainer.Visible = false;
			for (int i = 0; i < opponentInitCardNum; ++i)
			{
				HandCard opponentHandCard = _CreateHandCard(_battleInfo.OpponentUser.UserId);
				_opponentHandCardCacheStack.Push(opponentHandCard);
			}
		}

		/// <summary>
		/// The touch handler field may be unassigned, so it is checked before use.
		/// </summary>
		public void GameIsOver()
		{
			if (_selfHandCardTouchHandler != null)
			{
				_selfHandCardTouchHandler.OnGameIsOver();
			}
		}
        
		/// <summary>
		/// Places the new card where the mulligan card was: the passed position minus the hand
		/// card's parent position turns it into grid-local space. Example: mulligan parent at (100,
		/// 0) and grid at (0, -300) give a local position of (100, 300).
		/// </summary>
		public HandCard _AddMulliganCard(uint userId, UICard uiCard, uint seqId, Vector3 localPosition)
		{
			HandCard handCard = _CreateOrGetHandCard(userId);
			handCard.Initialize(seqId, uiCard);
			handCard.CachedTransform.localPosition = localPosition - handCard.CachedTransform.parent.localPosition;
			_AddCard(userId, handCard);
			return handCard;
		}

		/// <summary>
		/// Runs the deal as a coroutine and returns at once; the result completes after the cards
		/// are added and, if requested, laid out.
		/// </summary>
		public AnimationResult AddInitCards(uint userId, List<uint> cardIdList, bool isReposition = true)
		{
			AnimationResult result = new AnimationResult();
			StartCoroutine(_AddInitCards(userId, cardIdList, isReposition, () =>
			{
				result.Done();
			}));
			return result;
		}

		/// <summary>
		/// Sorts the caller's list in place, then reserves every sequential id before the first
		/// yield, so the ids are consecutive and follow ascending card id. Cards are added one per
		/// frame; an empty list adds nothing but still shows the grid and runs the callback.
		/// </summary>
		private IEnumerator _AddInitCards(uint userId, List<uint> cardIdList, bool isReposition = true, Action callback = null)
		{
			cardIdList.Sort();
			List<uint> seqIdList = new List<uint>();
			for (int i = 0; i < cardIdList.Count; ++i)
			{
				uint seqId = _battleInfo.GetSequentialCardID(userId);
				seqIdList.Add(seqId);
			}
            
			for (int i = 0; i < cardIdList.Count; ++i)
			{
				uint cardId = cardIdList[i];
				HandCard handCard = _CreateOrGetHandCard(userId);
				handCard.Initialize(seqIdList[i], cardId);
				_AddCard(userId, handCard);
				yield return null;
			}

			if (_battleInfo.IsSelfUser(userId))
			{
				_selfHandGridContainer.Visible = true;
			}
			else
			{
				_opponentHandGridContainer.Visible = true;
			}

			// With isReposition false the callback runs straight away and the cards keep the
			// positions they were spawned at.
			if (isReposition)
			{
				AnimationResult result = new AnimationResult();
				RepositionGridByUserId(userId, _initCardRepositionDuration, () =>
				{
					result.Done();
				});
				while (!result.IsDone)
				{
					yield return null;
				}
			}
			CallbackUtil.Run(callback);
		}

		/// <summary>
		/// Each mulligan card reserves its id up front in list order, but is turned into a hand
		/// card only in its own animation callback; the loop waits until every callback has counted
		/// in. An empty list skips the wait and goes straight to layout.
		/// </summary>
		public IEnumerator InitCardsByMulliganCardList(List<MulliganCard> mulliganCardList, float duration)
		{
			_selfHandGridContainer.Visible = true;

			uint selfUserId = _battleInfo.SelfUser.UserId;
			int animationEndCount = 0;
			mulliganCardList.ForEach(mulliganCard =>
			{
				uint seqId = _battleInfo.GetSequentialCardID(selfUserId);
				mulliganCard.StartTransformToHandCardAnimation(() =>
				{
					_AddMulliganCard(selfUserId, mulliganCard.UICard, seqId, mulliganCard.CachedTransform.parent.localPosition);
					++animationEndCount;
				});
			});
			while (animationEndCount < mulliganCardList.Count)
			{
				yield return null;
			}
			
			// The layout waits for all conversions so the sort sees the full hand.
			AnimationResult result = new AnimationResult();
			RepositionGridByUserId(_battleInfo.SelfUser.UserId, duration, () =>
			{
				result.Done();
			});
			while (!result.IsDone)
			{
				yield return null;
			}
		}

		public AnimationResult AddPostAttackerBonusCard(uint userId)
		{
			AnimationResult result = new AnimationResult();
			StartCoroutine(_AddPostAttackerBonusCard(userId, () =>
			{
				result.Done();
			}));
			return result;
		}

		/// <summary>
		/// Reserves the id before the delay, then records the bonus card in the model. The opponent
		/// gets it like a dealt card; the self player sees an effect whose StartCreatingCard event
		/// pulls the card from the except deck using the reserved id.
		/// </summary>
		private IEnumerator _AddPostAttackerBonusCard(uint userId, Action callback)
		{
			uint seqId = _battleInfo.GetSequentialCardID(userId);

			yield return new WaitForSeconds(_postAttackerBonusCardRepositionDelay);

			CardInfo bonusCardInfo = CardInfo.Create(Mana.Model.Config.POST_ATTACKER_BONUS_CARD_ID);
			_battleInfo.GetUserByUserId(userId).AddCardToHand(bonusCardInfo);

			// For the opponent the callback is handed to the layout, so it fires when the
			// reposition ends.
			if (!_battleInfo.IsSelfUser(userId))
			{
				// 初期手札を加えるときと同様の演出を行う
				HandCard handCard = this._CreateOrGetHandCard(userId);
				handCard.Initialize(seqId, Mana.Model.Config.POST_ATTACKER_BONUS_CARD_ID);
				this._AddCard(userId, handCard);
				this.RepositionGridByUserId(userId, _initCardRepositionDuration, callback);
				yield break;
			}
			
			_bonusCardInformationContainerHandler.CachedGameObject.SetActive(true);
			_bonusCardInformationContainerHandler.Play("Start", false);

			// Stays null until the animation event fires, which is why the wait loop checks for
			// null before IsDone.
			AnimationResult result = null;
			AnimatorHandler cardCeationEffectHandler = CommonUITools.SpawnPrefab<AnimatorHandler>(_bonusCardCreationEffectPrefab, _exceptDeckRectTranform, true);
			cardCeationEffectHandler.Play("Start", (eventName) =>
			{
				if (eventName == "StartCreatingCard")
				{
					// 除外デッキからのカードを出す演出
					result = AddCardExceptDeck(userId, Mana.Model.Config.POST_ATTACKER_BONUS_CARD_ID, true, seqId);
				}
			}, () =>
			{
				GameObject.Destroy(cardCeationEffectHandler.CachedGameObject);
			}, false);
			while (result == null || !result.IsDone)
			{
				yield return null;
			}
            
			// The End animation is only started here; callback below runs without waiting for it
			// to finish.
			_bonusCardInformationContainerHandler.Play("End", () =>
			{
				GameObject.Destroy(_bonusCardInformationContainerHandler.CachedGameObject);
			}, false);
			
			callback();

		}

		/// <summary>
		/// Pops a pooled card for the matching side or spawns a fresh one, so callers always get a
		/// card.
		/// </summary>
		private HandCard _CreateOrGetHandCard(uint userId)
		{
			HandCard handCard = null; 
			if (_battleInfo.IsSelfUser(userId))
			{
				// プールから
				if (_selfHandCardCacheStack.Count > 0)
				{
					handCard = _selfHandCardCacheStack.Pop();
				}
				else
				{
					// プールになかったら作る
					handCard = this._CreateHandCard(userId);
				}
			}
			else
			{
				// プールから
				if (_opponentHandCardCacheStack.Count > 0)
				{
					handCard = _opponentHandCardCacheStack.Pop();
				}
				else
				{
					// プールになかったら作る
					handCard = _CreateHandCard(userId);
				}
			}
			return handCard;
		}
		
		/// <summary>
		/// Self cards are wired to all eight input events of this controller; opponent cards get no
		/// handlers. Both are parented under their side's grid.
		/// </summary>
		private HandCard _CreateHandCard(uint userId)
		{
			HandCard handCard = null;
			if (_battleInfo.IsSelfUser(userId))
			{
				SelfHandCard selfHandCard = CommonUITools.SpawnPrefab<SelfHandCard>(_selfHandCardPrefab, _selfHandGridContainer.CachedTransform, true);
				selfHandCard.onSelected += OnSelected;
				selfHandCard.onDropped += OnDropped;
				selfHandCard.onMoveStarted += OnMoveStarted;
				selfHandCard.onMoveEnded += OnMoveEnded;
				selfHandCard.onReturned += OnReturned;
				selfHandCard.onCandidateTargeted += OnCandidateTargeted;
				selfHandCard.onChooseTargetStarted += OnChooseTargetStarted;						
				selfHandCard.onChooseTargetEnded += OnChooseTargetEnded;
				handCard = selfHandCard;
			}
			else
			{
				handCard = CommonUITools.SpawnPrefab<OpponentHandCard>(_opponentHandCardPrefab, _opponentHandGridContainer.CachedTransform, true);
			}
			return handCard;
		}

		/// <summary>
		/// Handlers are attached before Initialize so events raised from it are not missed.
		/// </summary>
		private PenaltyCard _CreatePenaltyCard(uint userId)
		{
			PenaltyCard penaltyCard = null;
			if (_battleInfo.IsSelfUser(userId))
			{
				penaltyCard = CommonUITools.SpawnPrefab<PenaltyCard>(_penaltyCardPrefab, this._selfHandGridContainer.CachedTransform, true);
			}
			else
			{
				penaltyCard = CommonUITools.SpawnPrefab<PenaltyCard>(_penaltyCardPrefab, this._opponentHandGridContainer.CachedTransform, true);
			}
			penaltyCard.onPenaltyCardCrashStarted += this.OnPenaltyCardCrashStarted;
			penaltyCard.onPenaltyDamageStarted += this.OnDamageStarted;
			penaltyCard.Initialize(userId);
			return penaltyCard;
		}
        
		/// <summary>
		/// Marks the card drawn, applies the lock state to self cards only and appends it; the list
		/// is not sorted and nothing moves until RepositionGridByUserId is called.
		/// </summary>
		private void _AddCard(uint userId, HandCard handCard)
		{
			handCard.IsDrawn = true;
			if (_battleInfo.IsSelfUser(userId))
			{
				handCard.IsDraggable = !_isHandCardLocked;
				_selfHandCardList.Add(handCard);
			} 
			else
			{
				_opponentHandCardList.Add(handCard);
			}
			this.StartCoroutine(this._CacheSkillPrefab(handCard));
		}

		/// <summary>
		/// Runs from a coroutine so the load starts a frame after the caller's reposition.
		/// </summary>
		private IEnumerator _CacheSkillPrefab(HandCard handCard)
		{
			// 先にRepositionしないと並び順がおかしくなります
			yield return null;
			// Uses the card's CardInfo, so the card must be initialized before _AddCard, as each
			// caller here does.
			this._skillPrefabResourceManager.CacheAsyncAll(handCard.GetCardInfo());
		} 

		/// <summary>
		/// Sorts the live list in place and hands it to the grid; for the self side, focus effects
		/// are refreshed before the caller's callback. A duration of 0 lays cards out in one step.
		/// </summary>
		public void RepositionGridByUserId(uint userId, float duration = 0, Action onRepositionEnd = null)
		{
			List<HandCard> handCardList = GetHandCardListByUserId(userId);
			if (_battleInfo.IsSelfUser(userId))
			{
				_SortSelfHandCardList(handCardList);
				_selfHandGridContainer.Reposition(handCardList, duration, () =>
				{
					EnableAvailableFocusEffect();
					onRepositionEnd?.Invoke();
				});
			}
			else
			{
				_SortOpponentHandCardList(handCardList);
				_opponentHandGridContainer.Reposition(handCardList, duration, onRepositionEnd);
			}
		}
		
		/// <summary>
		/// Ascending by cost, then by card id. Example: costs 2 and 5 give -3, so the cost 2 card
		/// goes first; equal costs with ids 1003 and 1001 give 2, so 1001 goes first.
		/// </summary>
		private void _SortSelfHandCardList(List<HandCard> handCardList)
		{
			// 手札は、コストが小さい順にして、同じならカードIDが小さい順に。
			handCardList.Sort((a, b) => {
				if (a.GetCost() != b.GetCost())
				{
					return (int)(a.GetCost() - b.GetCost());
				}
				return (int)(a.GetCardId() - b.GetCardId());
			});
		}

		/// <summary>
		/// Random order on every layout, so the opponent hand's arrangement does not follow its
		/// contents.
		/// </summary>
		private void _SortOpponentHandCardList(List<HandCard> handCardList)
		{
			ListUtil.Shuffle(handCardList, null);
		}

		/// <summary>
		/// Highlights the mana the card would use, or all mana as negative when unaffordable, then
		/// shows the detail panel and notifies the scene and tutorial.
		/// </summary>
		public void OnSelected(HandCard handCard)
		{
			BattleUser selfUser = _battleInfo.SelfUser;
			bool hasEnoughMana = selfUser.HasEnoughManaForUse(handCard.GetCost());
			if (hasEnoughMana)
			{
				// Mana above MAX_MANA is subtracted from the cost before highlighting; Mathf.Max
				// keeps the subtraction at zero when mana is at or below the cap. Example: 2 above
				// the cap and cost 5 highlights 3.
				_battleUI.GetManaController().HighlightPositiveMana(selfUser.UserId, (int)handCard.GetCost() - Mathf.Max(selfUser.CurrentMana - Mana.Model.Config.MAX_MANA, 0));
			}
			else
			{
				_battleUI.GetManaController().HighlightAllNegativeMana(selfUser.UserId);
			}
			_cardDetailPanel.ShowHandCardDetail(handCard, hasEnoughMana);
			_battleSceneController.OnHandCardSelected(_battleInfo.SelfUser.UserId, handCard.GetSequentialId());
			_battleUI.GetTutorialController().ShowTutorial(TutorialEventTrigger.BattleHandCardSelected, 0u, null);
		}

		/// <summary>
		/// Notifies the scene first, then lets the guardian or field controller decide; any target
		/// type other than Guardian is cast to FieldCell, and their return value tells the card
		/// whether the drop was accepted.
		/// </summary>
		public bool OnDropped(HandCard handCard, IDroppedTarget droppedTarget)
		{
			DroppedTargetType droppedTargetType = droppedTarget.GetTargetType();
			_battleSceneController.OnHandCardDropped(_battleInfo.SelfUser.UserId, handCard.GetSequentialId());
			switch (droppedTargetType)
			{
				case DroppedTargetType.Guardian:
				{
					FieldGuardian guardian = (FieldGuardian)droppedTarget;
					GuardianController guardianController = _battleUI.GetGuardianController();
					return guardianController.Dropped(handCard, guardian);
				}
				default:
				{
					FieldCell fieldCell = (FieldCell)droppedTarget;
					FieldCardController fieldCardController = _battleUI.GetFieldCardController();
					return fieldCardController.Dropped(handCard, fieldCell);
				}
			}
		}
		
		/// <summary>
		/// Starts the drag sound, hides attack signs and the detail panel, shows valid targets, and
		/// adds the spell ball effect for non-creature cards.
		/// </summary>
		public void OnMoveStarted(HandCard handCard)
		{
			Singleton<GameAudioManager>.Instance.PlaySE(GameAudioManager.BankType.SE_Common,  handCard.IsCreature() ? _dragCreatureCardSE : _dragSpellCardSE, true, null);
			_battleUI.GetFieldCardController().HideAllAttackableSign();
			_cardDetailPanel.Hide();
			_showTargetCandidateHelper.ShowCandidates(handCard, _battleInfo);
			if (!handCard.IsCreature())
			{
				_spellBallHelper.ShowSpellBallInEffect(handCard.CachedTransform, false);
			}
			_battleSceneController.OnHandCardMoveStarted(_battleInfo.SelfUser.UserId, handCard.GetSequentialId());
			_battleUI.GetTutorialController().ShowTutorial(TutorialEventTrigger.BattleHandCardMoveStarted, 0u, null);
		}

		/// <summary>
		/// Reverses OnMoveStarted and also lowlights mana and stops the move particle.
		/// </summary>
		public void OnMoveEnded(HandCard handCard)
		{
			Singleton<GameAudioManager>.Instance.StopSE(GameAudioManager.BankType.SE_Common,  handCard.IsCreature() ? _dragCreatureCardSE : _dragSpellCardSE);
			_battleUI.GetFieldCardController().ShowAllAttackableSign();
			_cardDetailPanel.Hide();
			_showTargetCandidateHelper.ClearAllCandidates();
			_battleUI.GetManaController().LowlightManaAll(_battleInfo.SelfUser.UserId);
			_HideParticleForMove();
			_battleSceneController.OnHandCardMoveEnded(_battleInfo.SelfUser.UserId, handCard.GetSequentialId());
			_battleUI.GetTutorialController().ShowTutorial(TutorialEventTrigger.BattleHandCardMoveEnded, 0u, null);
		}

		/// <summary>
		/// The spell ball out effect plays only for spells that actually left the hand slot.
		/// </summary>
		public void OnReturned(HandCard handCard, bool isMoved)
		{
			if (!handCard.IsCreature())
			{
				if (isMoved)
				{
					_spellBallHelper.ShowSpellBallOutEffect(handCard.CachedTransform, false);
				}
			}
			_battleSceneController.OnHandCardReturned(_battleInfo.SelfUser.UserId, handCard.GetSequentialId(), isMoved);
		}
        
		/// <summary>
		/// Sound plays only when the targeted candidate changed, with a different sound for
		/// creatures than for spells.
		/// </summary>
		public void OnCandidateTargeted(HandCard handCard, List<ITargetCandidate> candidateTargetList)
		{
			bool isTargetedChanged = _showTargetCandidateHelper.OnCandidateTargeted(handCard, candidateTargetList);
			if (isTargetedChanged)
			{
				string soundName = "btl_043_spell_target";
				if (handCard.IsCreature())
				{
					soundName = "btl_027_focus_on";
				}
				Singleton<GameAudioManager>.Instance.PlaySE(GameAudioManager.BankType.SE_Common, soundName, false, null);
			}
		}
        
		/// <summary>
		/// Hides every other card on both sides and moves the chosen card toward the target; a
		/// target that is not a FieldCell is cast to FieldGuardian.
		/// </summary>
		public void OnChooseTargetStarted(HandCard handCard, IDroppedTarget droppedTarget)
		{
			_selfHandCardList.Where((selfHandCard) => selfHandCard != handCard).ToList().ForEach((selfHandCard) =>
			{
				selfHandCard.Hide();
			});
			_opponentHandCardList.ForEach((opponentHandCard) =>
			{
				opponentHandCard.Hide();
			});
			
			Vector3 targetPosition;
			if (droppedTarget is FieldCell)
			{
				targetPosition = ((FieldCell)droppedTarget).CachedTransform.position;
			}
			else
			{
				targetPosition = ((FieldGuardian)droppedTarget).CachedTransform.position;
			}
			
			handCard.StartChoiceAnimation(targetPosition);
		}
        
		/// <summary>
		/// Shows the other cards again and ends the chosen card's choice animation.
		/// </summary>
		public void OnChooseTargetEnded(HandCard handCard)
		{
			_selfHandCardList.Where((selfHandCard) => selfHandCard != handCard).ToList().ForEach((selfHandCard) =>
			{
				selfHandCard.Show();
			});
			_opponentHandCardList.ForEach((opponentHandCard) =>
			{
				opponentHandCard.Show();
			});

			handCard.EndChoiceAnimation();
		}
        
		public void OnCardDetailClosed()
		{
			_selfHandCardTouchHandler.OnCardDetailClosed();
		}
        
		/// <summary>
		/// Spawns a one-shot effect on the penalized side that destroys itself after its Display
		/// animation.
		/// </summary>
		public void OnPenaltyCardCrashStarted(uint userId, Vector3 targetPosition)
		{
			bool isSelf = _battleInfo.IsSelfUser(userId);
			Transform parentTransform = isSelf ? this._drawPenaltySelfHandGridContainerTransform : this._drawPenaltyOpponentHandGridContainerTransform;
			DrawPenalty drawPenalty = CommonUITools.SpawnPrefab<DrawPenalty>(_drawPenaltyEffectPrefab, parentTransform, true);
			drawPenalty.Initialize(isSelf);
			drawPenalty.gameObject.SetActive(true);
			drawPenalty.AnimatorHandler.Play("Display", () =>
			{
				GameObject.Destroy(drawPenalty.gameObject);
			}, false);
		}
		
		/// <summary>
		/// Shows the penalty damage number at the guardian's effect marker.
		/// </summary>
		public void OnDamageStarted(uint userId, uint damage)
		{
			FieldGuardian fieldGuardian = _battleUI.GetGuardianController().GetFieldGuardianByUserId(userId);
			Vector3 effectPosition = _battleUI.GetEffectPositionController().GetFieldGuardianEffectPositionMarker(fieldGuardian).markerTransform.position;
			LifeViewHelper.ShowDamageValue(_battleUI, damage, false, false, effectPosition, fieldGuardian, false, true, true);
		}
        
		/// <summary>
		/// Forwards the turn end to each self card.
		/// </summary>
		public void TurnEnd()
		{
			for (int i = 0; i < _selfHandCardList.Count; ++i)
			{
				_selfHandCardList[i].OnTurnEnd();
			}
		}

		public void PlayDeadAnimation(bool _isWon)
		{
			StartCoroutine(_PlayDeadAnimation(_isWon)); 
		}

		/// <summary>
		/// Destroys the loser's cards in a random order, 0.3 seconds apart: winning destroys the
		/// opponent's hand, losing the own. The cards remain in the lists.
		/// </summary>
		private IEnumerator _PlayDeadAnimation(bool isWon)
		{
			List<int> range;
			if (isWon)
			{
				range = Enumerable.Range(0, _opponentHandCardList.Count).ToList();
				ListUtil.Shuffle(range, null);
				for (int i = 0; i < range.Count; i++)
				{
					int index = range[i];
					_opponentHandCardList[index].StartDestructionCardAnimation(null);
					yield return new WaitForSeconds(0.3f);
				}
			}
			else
			{
				range = Enumerable.Range(0, _selfHandCardList.Count).ToList();
				ListUtil.Shuffle(range, null);
				for (int i = 0; i < range.Count; i++)
				{
					int index = range[i];
					_selfHandCardList[index].StartDestructionCardAnimation(null);
					yield return new WaitForSeconds(0.3f);
				}
			}
			yield return null;
		}

		/// <summary>
		/// Hides and forgets each candidate stored in _currentCandidateList.
		/// </summary>
		private void _ClearAllCandidates()
		{
			_currentCandidateList.ForEach((candidate) =>
			{
				candidate.HideTargetCandidate();
			});
			_currentCandidateList.Clear();
		}

		/// <summary>
		/// Starts the card at the given world position and flies it to its future slot; it joins
		/// the hand list only when the animation ends, followed by an instant layout.
		/// </summary>
		public AnimationResult ReturnCardToHand(uint userId, uint cardId, uint seqId, Vector3 position)
		{
			HandCard handCard = _CreateOrGetHandCard(userId);
			handCard.Initialize(seqId, cardId);
			handCard.IsDraggable = !_isHandCardLocked;
			
			handCard.CachedTransform.position = position;
            
			var tuple = _GetHandCardIndexAndPosition(userId, handCard);
			int index = tuple.Item1;
			Vector3 localPosition = tuple.Item2;
            
			AnimationResult result = new AnimationResult();
			handCard.StartReturnCardAnimation(index, localPosition, () =>
			{    
				_AddCard(userId, handCard);
				RepositionGridByUserId(userId, 0);
				result.Done();
			});

			return result;
		}

		/// <summary>
		/// canAddCardToHand false means the card is shown and discarded without entering the hand.
		/// </summary>
		public AnimationResult DrawCard(uint userId, uint cardId, uint seqId, bool canAddCardToHand)
		{
			AnimationResult result = new AnimationResult();
			if (canAddCardToHand)
			{
				_DrawCard(userId, cardId, seqId, result);
			}
			else
			{
				_DrawAndRemoveCard(userId, cardId, seqId, result);
			}
			return result;
		}

		/// <summary>
		/// Spawns a penalty card at the deck, lets it play the damage animation, and destroys it
		/// before completing the result.
		/// </summary>
		public AnimationResult DrawPenalty(uint userId, uint damage)
		{
			AnimationResult result = new AnimationResult();
			PenaltyCard penaltyCard = _CreatePenaltyCard(userId);
			
			penaltyCard.CachedTransform.position = _GetDeckTransform(userId).position;

			penaltyCard.StartPenaltyDrawAnimation(damage, () =>
			{
				GameObject.Destroy(penaltyCard.CachedGameObject);
				result.Done();
			});
			return result;
		}

		private RectTransform _GetDeckTransform(uint userId)
		{
			if (_battleInfo.IsSelfUser(userId))
			{
				return _selfDeckBaseRectTranform;
			}
			return _opponentDeckBaseRectTranform;
		}
		
		/// <summary>
		/// Starts at the deck plus DrawOffset in grid-local space; the slot is computed as if the
		/// card were already in hand, but it is added only when the flight ends.
		/// </summary>
		private void _DrawCard(uint userId, uint cardId, uint seqId, AnimationResult result)
		{
			HandCard handCard = _CreateOrGetHandCard(userId);
			handCard.Initialize(seqId, cardId);
			handCard.IsDraggable = !_isHandCardLocked;
			handCard.CachedTransform.position = _GetDeckTransform(userId).position;
			handCard.CachedTransform.localPosition += new Vector3(handCard.DrawOffset.x, handCard.DrawOffset.y);
            
			var tuple = this._GetHandCardIndexAndPosition(userId, handCard);
			int index = tuple.Item1;
			Vector3 localPosition = tuple.Item2;
            
			handCard.StartDrawAnimation(index, localPosition, () =>
			{
				this._AddCard(userId, handCard);
				RepositionGridByUserId(userId, 0);
				result.Done();
			});
		}
		
		/// <summary>
		/// The card never enters the hand list and is destroyed afterwards instead of going back to
		/// the pool.
		/// </summary>
		private void _DrawAndRemoveCard(uint userId, uint cardId, uint seqId, AnimationResult result)
		{
			HandCard handCard = this._CreateOrGetHandCard(userId);
			handCard.Initialize(seqId, cardId);
			// 実質的には上に行って消えるだけ
			handCard.CachedTransform.position = _GetDeckTransform(userId).position;
			handCard.CachedTransform.localPosition += new Vector3(handCard.DrawLimitOffset.x, handCard.DrawLimitOffset.y);
			handCard.StartDrawAndRemoveAnimation( () =>
			{
				GameObject.Destroy(handCard.CachedGameObject);
				result.Done();
			});
		}

		/// <summary>
		/// Works on a copy so the live list keeps its order. Self: the new card is sorted in and
		/// the total includes it. Opponent: the card goes after the rest and the total excludes it,
		/// e.g. 3 cards give index 3 with count 3.
		/// </summary>
		private Tuple<int, Vector3> _GetHandCardIndexAndPosition(uint userId, HandCard handCard)
		{
			List<HandCard> handCardList = new List<HandCard>(GetHandCardListByUserId(userId));
			
			int index = 0;
			Vector3 localPosition = Vector3.zero;
			if (_battleInfo.IsSelfUser(userId))
			{
				handCardList.Add(handCard);
				_SortSelfHandCardList(handCardList);
				index = handCardList.IndexOf(handCard);
				localPosition = _selfHandGridContainer.CalcPosition(index, handCardList.Count);
			} 
			else
			{
				index = handCardList.Count;
				localPosition = _opponentHandGridContainer.CalcPosition(index, handCardList.Count);
			}

			return new Tuple<int, Vector3>(index, localPosition);
		}

		/// <summary>
		/// A seqId of 0 asks for a fresh id, so 0 cannot be passed as an existing id. The slot is
		/// computed as in _GetHandCardIndexAndPosition; without room in hand the card animates out
		/// and is destroyed.
		/// </summary>
		public AnimationResult AddCardExceptDeck(uint userId, uint cardId, bool canAddCardToHand, uint seqId = 0, float repositionDuration = 0)
		{
			AnimationResult result = new AnimationResult();
			if (seqId == 0)
			{
				seqId = _battleInfo.GetSequentialCardID(userId);
			}
			HandCard handCard = _CreateOrGetHandCard(userId);
			handCard.Initialize(seqId, cardId);
			handCard.IsDraggable = !_isHandCardLocked;
			handCard.CachedTransform.position = _exceptDeckRectTranform.position;
			if (canAddCardToHand)
			{
				int index = 0;
				Vector3 localPosition = Vector3.zero;
				
				List<HandCard> handCardList = new List<HandCard>(GetHandCardListByUserId(userId));
				if (_battleInfo.IsSelfUser(userId))
				{
					handCardList.Add(handCard);
					_SortSelfHandCardList(handCardList);
					index = handCardList.IndexOf(handCard);
					localPosition = _selfHandGridContainer.CalcPosition(index, handCardList.Count);
				} 
				else
				{
					index = handCardList.Count;
					localPosition = _opponentHandGridContainer.CalcPosition(index, handCardList.Count);
				}
				
				handCard.StartDrawFromExceptDeckAnimation(index, localPosition, true, () =>
				{
					this._AddCard(userId, handCard);
					RepositionGridByUserId(userId, repositionDuration);
					result.Done();
				});
			}
			else
			{
				handCard.StartDrawFromExceptDeckAnimation(0, Vector3.zero, false, () =>
				{
					GameObject.Destroy(handCard.CachedGameObject);
					result.Done();
				});
			}

			return result;
		}
        
		/// <summary>
		/// Plays the summon voice, then runs the summon animation: its first callback completes the
		/// result, its second removes the card from the hand.
		/// </summary>
		public AnimationResult ShiftToSummon(uint userId, uint sequentialCardId, uint targetCardId, Vector3 targetPosition)
		{
			AnimationResult result = new AnimationResult();
			HandCard handCard = this._GetHandCard(userId, sequentialCardId);
            
			string voiceName = handCard.GetCardInfo().GetSummonVoiceName();
			Singleton<GameAudioManager>.Instance.PlayVoice(GameAudioManager.BankType.VOICE_Common, voiceName, null);
            
			handCard.StartSummonAnimation(targetPosition, () =>
			{
				result.Done();
			}, 
			() =>
			{
				RemoveHandCardByUserIdAndSequentialCardId(userId, sequentialCardId);
			});
			return result;
		}

		/// <summary>
		/// The result completes and the card is removed in the same callback at the end of the
		/// spell animation.
		/// </summary>
		public AnimationResult ShiftToSpell(uint userId, uint sequentialCardId, uint targetCardId)
		{
			AnimationResult result = new AnimationResult();
			HandCard handCard = this._GetHandCard(userId, sequentialCardId);
			handCard.StartSpellAnimation(() =>
			{
				result.Done();
				RemoveHandCardByUserIdAndSequentialCardId(userId, sequentialCardId);
			});
			return result;
		}

		/// <summary>
		/// Self lookup uses First, so a missing id throws. Opponent lookup falls back to the first
		/// card when no id matches, and throws only if the opponent hand is empty.
		/// </summary>
		private HandCard _GetHandCard(uint userId, uint sequentialId)
		{
			if (_battleInfo.IsSelfUser(userId))
			{
				return _selfHandCardList.First((handCard) => handCard.GetSequentialId() == sequentialId);
			}
			HandCard handCard = _opponentHandCardList.FirstOrDefault((card) => card.GetSequentialId() == sequentialId);
			if (handCard == null)
			{
				handCard = _opponentHandCardList.First();
			}
			return handCard;
		}
		
		/// <summary>
		/// Returns the live list, so sorting or editing it changes the hand itself.
		/// </summary>
		public List<HandCard> GetHandCardListByUserId(uint userId)
		{
			if (_battleInfo.IsSelfUser(userId))
			{
				return _selfHandCardList;
			}
			return _opponentHandCardList;
		}
        
		/// <summary>
		/// Deactivates the card so it disappears this frame, since Destroy takes effect only at the
		/// end of the frame, then drops it from the list and lays out the rest instantly.
		/// </summary>
		public void RemoveHandCardByUserIdAndSequentialCardId(uint userId, uint sequentialCardId)
		{
			if (_battleInfo.IsSelfUser(userId))
			{
				HandCard removeHandCard = _selfHandCardList.FirstOrDefault((handCard) => handCard.GetSequentialId() == sequentialCardId);
				removeHandCard.gameObject.SetActive(false);
				if (_selfHandCardList.Contains(removeHandCard))
				{
					_selfHandCardList.Remove(removeHandCard);
				}
				GameObject.Destroy(removeHandCard.gameObject);
				RepositionGridByUserId(userId, 0);
			}
			else
			{
				HandCard removeHandCard = _opponentHandCardList.FirstOrDefault((handCard) => handCard.GetSequentialId() == sequentialCardId);
				removeHandCard.gameObject.SetActive(false);
				if (_opponentHandCardList.Contains(removeHandCard))
				{
					_opponentHandCardList.Remove(removeHandCard);
				}
				GameObject.Destroy(removeHandCard.gameObject);
				RepositionGridByUserId(userId, 0);
			}
		}
		
		/// <summary>
		/// Skips cards with touch disabled; the rest are self cards (from _CreateHandCard) and glow
		/// only when draggable and usable per PlayableChecker. One sound plays if any card glows.
		/// </summary>
		public void EnableAvailableFocusEffect()
		{
			BattleUser user = _battleInfo.SelfUser;
            
			List<HandCard> handCardList = GetHandCardListByUserId(_battleInfo.SelfUser.UserId);
			bool hasFocusedCard = false;
			foreach (HandCard handCard in handCardList)
			{
				if (!handCard.TouchEnabled)
				{
					continue;
				}
				
				SelfHandCard selfHandCard = (SelfHandCard)handCard;
				bool hasEnoughMana = PlayableChecker.IsUsable(_battleInfo, selfHandCard.GetCardInfo(), user).IsActionable;

				if (selfHandCard.IsDraggable && hasEnoughMana)
				{
					handCard.PlayStartAvailableFocusEffect();
					hasFocusedCard = true;
				}
				else
				{
					handCard.PlayEndAvailableFocusEffect();
				}
			}

			if (hasFocusedCard)
			{
				// カード使用可能のサウンド
				Singleton<GameAudioManager>.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "btl_016_card_active", false, null);
			}
		}

		/// <summary>
		/// Turns off the glow on every self card regardless of state.
		/// </summary>
		public void DisableAvailableFocusEffect()
		{
			List<HandCard> handCardList = GetHandCardListByUserId(_battleInfo.SelfUser.UserId);
			foreach (HandCard handCard in handCardList)
			{
				handCard.PlayEndAvailableFocusEffect();
			}
		}
        
		/// <summary>
		/// Stores the flag for cards added later, applies it to the current self cards, then
		/// refreshes the glow because it depends on IsDraggable.
		/// </summary>
		public void LockSelfHandCard(bool isLocked)
		{
			this._isHandCardLocked = isLocked;
			foreach (HandCard handCard in _selfHandCardList)
			{
				SelfHandCard selfHandCard = (SelfHandCard)handCard;
				selfHandCard.IsDraggable = !isLocked;
			}
            
			EnableAvailableFocusEffect();
		}

		/// <summary>
		/// One shared loop effect is spawned on first use, then reparented to the target card and
		/// restarted on each call.
		/// </summary>
		private void _ShowParticleForMove(HandCard targetHandCard)
		{
			if (_xfUICardSelectLoopXffect == null)
			{
				_xfUICardSelectLoopGameObject = CommonUITools.SpawnPrefab(_xfUICardSelectLoopPrefab, targetHandCard.CachedTransform);
				_xfUICardSelectLoopXffect = _xfUICardSelectLoopGameObject.GetComponentInChildren<XffectComponent>(); 
			}
			_xfUICardSelectLoopGameObject.transform.parent = targetHandCard.CachedTransform;
			_xfUICardSelectLoopGameObject.SetActive(true);
			_xfUICardSelectLoopXffect.Reset();
		}

		/// <summary>
		/// Only stops emission; the effect object stays alive for reuse.
		/// </summary>
		private void _HideParticleForMove()
		{
			if (_xfUICardSelectLoopXffect != null)
			{
				_xfUICardSelectLoopXffect.StopEmit();
			}
		}

		/// <summary>
		/// Calls to this method are compiled out unless DEBUG or DEBUG_MENU_ENABLED is defined.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG"), System.Diagnostics.Conditional("DEBUG_MENU_ENABLED")]
		public void OpenOpponentHand(bool isOpen)
		{
			_opponentHandCardList.Cast<OpponentHandCard>().ToList().ForEach(handCard =>
			{
			});
			// Open moves the opponent grid 160 units down from its captured position; closed
			// restores that position.
			Vector2 localPosition = isOpen ? new Vector2(_originalOpponentHandGridPosition.x, _originalOpponentHandGridPosition.y - 160) : _originalOpponentHandGridPosition;
			_opponentHandGridContainer.CachedTransform.localPosition = localPosition;
		}
	}
}
