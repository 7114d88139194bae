/*
 * Drives the battle field's card visuals: it keeps per-side lists of field cells and spawned field
 * cards, turns drag-drops and touch events into calls on the battle scene controller, and plays
 * summon, move, swap and death animations whose completion is reported through an AnimationResult.
 * Initialize must run first, because it caches the battle info, the UI and the scene controller,
 * collects the cells and spawns the attack arrow. Cards enter the lists in _InitializeFieldCard,
 * which also wires each card's touch events back into the attack and selection handlers here.
 * Cards leave the lists through RemoveCreatureReferrence. During an attack preview,
 * OnReadyToAttack stores the defender pair and spawns taunt shields, and OnNotReadyToAttack or
 * OnAttack later reads that state to undo the preview.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TeldaRel;
using TeldaRel.DeAL;
using DG.Tweening;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Battle.UI.BattleCardDetail;
using Mana.GameComponent.Battle.UI.Field;
using Mana.GameComponent.Battle.UI.Guardian;
using Mana.GameComponent.Battle.UI.Hand;
using Mana.Library.Animation;
using Mana.Model.Battle;
using Mana.Model.Card;
using Mana.Model.Card.Ability;
using Mana.Model.MasterData;
using Mana.Model.SkillAnimation;
using Mana.Model.Tutorial;
using Mana.Model.Battle.Helper;
using Mana.Resource;
using Mana.GameComponent.Common.UI;
using UnityEngine;
using UniRx;

namespace Mana.GameComponent.Battle.Controller
{
    /// <summary>
    /// A scene component whose serialized references are assigned in the inspector; Initialize
    /// dereferences the cell containers, arrow prefab, detail panel and defender guide, so those
    /// must be set before it runs.
    /// </summary>
    public class FieldCardController : GameBehaviour
    {
        [SerializeField]
        private GameObject _fieldCardPrefab;
        [SerializeField]
        private GameObject _selfFieldCellContainer;
        [SerializeField]
        private GameObject _opponentFieldCellContainer;
        [SerializeField]
        private Transform _fieldCardContainerTransform;
        [SerializeField]
        private Transform _fieldCardOverlayContainerTransform;
        [SerializeField]
        private GameObject _attackNavigationArrowPrefab;
        [SerializeField]
        private CardDetailPanel _cardDetailPanel;
        [SerializeField]
        private FieldAreaCandidate _selfFieldAreaCandidate;
        [SerializeField]
        private FieldAreaCandidate _opponentFieldAreaCandidate;
        [SerializeField]
        private FieldAreaCandidate _allFieldAreaCandidate;
        [SerializeField]
        private FieldAreaCandidate _allFrontUnitAreaCandidate;
        /// <summary>
        /// Indexed directly by the uint index passed to GetRowAreaCandidate(bool, uint), so callers
        /// must pass an index below the array length or an IndexOutOfRangeException is thrown.
        /// </summary>
        [SerializeField]
        private FieldAreaCandidate[] _selfRowAreaCandidates;
        [SerializeField]
        private FieldAreaCandidate[] _opponentRowAreaCandidates;
        [SerializeField]
        private FieldAreaCandidate[] _selfColumnAreaCandidates;
        [SerializeField]
        private FieldAreaCandidate[] _opponentColumnAreaCandidates;
        /// <summary>
        /// Returned as the same array instance by GetBothColumnAreaCandidate(), so any caller
        /// writing into it changes this field.
        /// </summary>
        [SerializeField]
        private FieldAreaCandidate[] _bothColumnAreaCandidates;
        [SerializeField]
        private FieldAreaCandidate _selfGuardianAreaCandidate;
        [SerializeField]
        private FieldAreaCandidate _opponentGuardianAreaCandidate;
        [SerializeField]
        private AnimatorHandler _opponentAttackGuide;
        [SerializeField]
        private AnimatorHandler _unitDefenderGuide;
        /// <summary>
        /// Seconds that SwapFieldCard keeps both cards hidden after exchanging their positions,
        /// before making them visible and completing the result.
        /// </summary>
        [SerializeField]
        private float _swapAnimationInterval = 1f;

        [SerializeField]
        private GameObject _effectDamageNumberPrefab;
        [SerializeField]
        private GameObject _effectHealNumberPrefab;
        [SerializeField]
        private GameObject _effectDivideNumberPrefab;

        private BattleInfo _battleInfo;
        private BattleUI _battleUI;
        private BattleSceneController _battleSceneController;
        /// <summary>
        /// Filled in Initialize from the cell containers; lookups by field index search these lists
        /// with First, so every index asked for must have a cell.
        /// </summary>
        private List<FieldCell> _selfFieldCellList = new List<FieldCell>();
        private List<FieldCell> _opponentFieldCellList = new List<FieldCell>();
        /// <summary>
        /// Each card sits in the list of the side whose field it occupies; moves and swaps across
        /// sides take it out of one list and add it to the other, and death removes it before its
        /// animation ends.
        /// </summary>
        private List<FieldCard> _selfFieldCardList = new List<FieldCard>();
        private List<FieldCard> _opponentFieldCardList = new List<FieldCard>();
        private Transform _attackNavigationArrowTransform;
        private AnimatorHandler _attackNavigationArrowAnimatorHandler;

        /// <summary>
        /// The defender guide's original parent, cached in Initialize so the completion callback of
        /// OnNotTargetedByAttack can reparent the guide back after the targeted card has used it.
        /// </summary>
        private Transform _unitDefenderGuideParent;
        /// <summary>
        /// Set together in OnReadyToAttack and nulled in OnNotReadyToAttack; they differ exactly
        /// when taunt redirects the attack, which decides whether the taunt visuals must be ended.
        /// </summary>
        private ILifeModel _defenderLifeModel;
        private ILifeModel _defenderLifeModelAffectedByTaunt;

        /// <summary>
        /// Member names are passed to the animator through ToString(), so renaming a member changes
        /// the trigger string that gets played.
        /// </summary>
        private enum TauntShieldAnimationTrigger
        {
            Start,
            Loop,
            End
        }

        /// <summary>
        /// Shield effects spawned while a taunt preview is shown; each is played with End and
        /// destroyed when that animation finishes, and the list is cleared at once.
        /// </summary>
        private List<AnimatorHandler> _tauntShieldAnimatorHandlerList = new List<AnimatorHandler>();

        /// <summary>
        /// The card that currently has selection; it is replaced in OnFieldSelect, cleared in
        /// OnFieldDeselect, and receives the detail panel's close notification.
        /// </summary>
        private FieldCard _selectedFieldCard = null;

        /// <summary>
        /// Keeps references to the battle state and UI, resolves the scene controller singleton,
        /// and prepares the cells, attack arrow and detail panel; field cards are created later by
        /// SummonCreature.
        /// </summary>
        public void Initialize(BattleInfo battleInfo, BattleUI battleUI)
        {
            _battleInfo = battleInfo;
            _battleUI = battleUI;

            _battleSceneController = SceneSingleton<BattleSceneController>.Instance;

            // includeInactive is true, so cells whose objects are inactive at this point are still
            // collected.
            _selfFieldCellList.AddRange(_selfFieldCellContainer.GetComponentsInChildren<FieldCell>(true));

            _opponentFieldCellList.AddRange(_opponentFieldCellContainer.GetComponentsInChildren<FieldCell>(true));

            _attackNavigationArrowAnimatorHandler =
                CommonUITools.SpawnPrefab<AnimatorHandler>(_attackNavigationArrowPrefab, _fieldCardOverlayContainerTransform);
            _attackNavigationArrowTransform = _attackNavigationArrowAnimatorHandler.transform;
            // The arrow starts hidden and is only shown between OnReadyToAttack and OnAttack or
            // OnNotReadyToAttack.
            HideAttackNavigationArrow();

            _cardDetailPanel.Initialize();
            _cardDetailPanel.onClosed += OnCardDetailClosed;

            // Cached before any card reparents the guide, so this is its scene-authored parent.
            _unitDefenderGuideParent = _unitDefenderGuide.CachedTransform.parent;
        }

        /// <summary>
        /// Places a new card on the cell for its side and index, copying the cell's world position
        /// and its container's local scale, then subscribes this controller to the card's touch
        /// events and adds it to the matching side list.
        /// </summary>
        private void _InitializeFieldCard(FieldCard fieldCard, uint index, uint controllerUserId)
        {
            var isSelfUser = _battleInfo.IsSelfUser(controllerUserId);
            var fieldCell = GetFieldCellByUserAndFieldIndex(isSelfUser, index);

            // The card is told whether its controller is the side that is attacking this turn;
            // TurnStart and cross-side moves update this later.
            var isAttackingSideUser = _battleInfo.AttackingSide.UserId == controllerUserId;
            fieldCard.Initialize(index, isAttackingSideUser);

            fieldCard.CachedTransform.position = fieldCell.CachedTransform.position;
            fieldCard.CachedTransform.localScale = fieldCell.CachedTransform.parent.localScale;

            fieldCard.CardContentsGameObject.SetActive(false);

            FieldCardTouchHandler touchHandler = fieldCard.TouchHandler;
            touchHandler.onAttack += OnAttack;
            touchHandler.onReadyToAttack += OnReadyToAttack;
            touchHandler.onNotReadyToAttack += OnNotReadyToAttack;
            touchHandler.onLongPress += OnLongPress;
            touchHandler.onSelect += OnFieldSelect;
            touchHandler.onDeselect += OnFieldDeselect;

            //自分のユニット配置かどうか(味方のユニットはどちらか判定しにくい)
            var selfCardList = isSelfUser ? _selfFieldCardList : _opponentFieldCardList;
            selfCardList.Add(fieldCard);
        }

        /// <summary>
        /// Handles a hand card dropped on a cell: the drop is validated first, and only a valid
        /// drop opens target choice, where the confirm callback uses the card with both the drop
        /// target and the chosen target and the cancel callback returns it to the hand. The cast to
        /// SelfHandCard throws if another HandCard type is passed.
        /// </summary>
        public bool Dropped(HandCard handCard, FieldCell fieldCell)
        {
            var user = _battleInfo.SelfUser;
            var selfHandCard = (SelfHandCard)handCard;
            var sequentialId = selfHandCard.GetSequentialId();
            var cardId = selfHandCard.GetCardId();
            // The target user follows the cell's side: a cell on the self field targets the self
            // user, any other cell targets the opponent.
            var destUserId = fieldCell.IsSelfField ? _battleInfo.SelfUser.UserId : _battleInfo.OpponentUser.UserId;
            var destCreatureFieldArea = new TargetFieldArea(fieldCell.FieldIndex, destUserId);
            var dropBattleTargetInfo = new BattleTargetInfo(user.UserId, destCreatureFieldArea);

            var isVaildDrop = _battleSceneController.ValidateUseCard(sequentialId, user.UserId, cardId, dropBattleTargetInfo);
            if (isVaildDrop)
            {
                _battleSceneController.ChooseTarget(user.UserId, selfHandCard, dropBattleTargetInfo, fieldCell,
                    (BattleTargetInfo choiceBattleTargetInfo) =>
                    {
                        _battleSceneController.UseCard(sequentialId, user.UserId, cardId, dropBattleTargetInfo, choiceBattleTargetInfo);
                        _battleSceneController.ResetChooseTarget();
                    },
                    () =>
                    {
                        if (selfHandCard != null)
                        {
                            selfHandCard.ForceReturnHandCard();
                            selfHandCard.TouchEnabled = true;
                        }
                        _battleSceneController.ResetChooseTarget();
                        GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);
                    });
            }
            // After an accepted drop, touch stays disabled until the cancel path re-enables it;
            // after a rejected drop (false), touch is enabled again at once so the card can be
            // dragged anew.
            selfHandCard.TouchEnabled = !isVaildDrop;
            return isVaildDrop;
        }

        /// <summary>
        /// Guardian power drops skip the validation step used for hand cards; whatever
        /// UseGuardianPower returns is passed straight back as the drop result.
        /// </summary>
        public bool Dropped(GuardianPower guardianPower, FieldCell fieldCelll)
        {
            var user = guardianPower.User;
            var destUserId = fieldCelll.IsSelfField ? _battleInfo.SelfUser.UserId : _battleInfo.OpponentUser.UserId;
            var destCreatureFieldArea = new TargetFieldArea(fieldCelll.FieldIndex, destUserId);
            var result = _battleSceneController.UseGuardianPower(user.UserId, new BattleTargetInfo(user.UserId, destCreatureFieldArea));
            return result;
        }

        /// <summary>
        /// Each card is told whether its controller is the attacking side. GetFieldCardList returns
        /// a fresh copy, so a card handler that changes the side lists does not break this loop.
        /// </summary>
        public void TurnStart()
        {
            //ターン開始の挙動制御
            var attackingSideUserId = _battleInfo.AttackingSide.UserId;
            foreach (var fieldCard in GetFieldCardList())
            {
                var isAttackingSideCard = attackingSideUserId == fieldCard.GetUserCard().ControllerUserId;
                fieldCard.OnTurnStart(isAttackingSideCard);
            }
        }

        public void TurnEnd()
        {
            //ターン終了の挙動制御(ターンを跨ぐステータスの減算など)
            foreach (var fieldCard in GetFieldCardList())
            {
                fieldCard.OnTurnEnd();
            }
        }

        /// <summary>
        /// Closes the detail panel first, then gives every card on both sides its game-over
        /// handling.
        /// </summary>
        public void GameIsOver()
        {
            //カード情報表示は全て閉じる
            _cardDetailPanel.Hide();

            foreach (var fieldCard in GetFieldCardList())
            {
                fieldCard.OnGameIsOver();
            }
        }

        /// <summary>
        /// The card is placed and added to its side list before the summon animation starts, so
        /// lookups by user and index already find it while it animates; the returned result
        /// completes when the animation callback fires.
        /// </summary>
        public AnimationResult SummonCreature(UserCard userCard, UInt32 targetUserId, UInt32 targetFieldIndex)
        {
            var instantiatedFieldCard = CommonUITools.SpawnPrefab<FieldCard>(_fieldCardPrefab, _fieldCardContainerTransform);

            _InitializeFieldCard(instantiatedFieldCard, targetFieldIndex, targetUserId);
            instantiatedFieldCard.SetUserCard(userCard);
            instantiatedFieldCard.InitializeCardInfo();

            var result = new AnimationResult();
            instantiatedFieldCard.StartSummonAnimation(() => { result.Done(); });
            return result;
        }

        /// <summary>
        /// フィールドカード長押し時の処理
        /// カード情報を表示する
        /// </summary>
        public void OnLongPress(FieldCard fieldCard)
        {
            // Only abilities that are not expired are listed; each description is looked up as a
            // localization key and replaced by its text when the key exists, otherwise the raw
            // description is shown.
            var userCard = fieldCard.GetUserCard();
            var abilityTextList = new List<string>();

            userCard.AcquiredAbilityList
                .Where((abilityBase) =>
                {
                    return !abilityBase.IsExpired;
                })
                .ToList()
                .ForEach((abilityBase) =>
                {
                    var description = abilityBase.GetDescription(GameSingleton<LocalizationManager>.Instance.Localizer);
                    if (GameSingleton<LocalizationManager>.Instance.ContainsKey(description))
                    {
                        description = GameSingleton<LocalizationManager>.Instance.GetText(description);
                    }
                    abilityTextList.Add(description);
                });
            // The terrain card at the same field index on the card's own side is passed to the
            // panel along with the card.
            var relationedUserCard = _battleInfo.GetUser(userCard.IsSelfCard).GetTerrainUserCardByFieldIndex(userCard.FieldIndex);
            _cardDetailPanel.ShowFieldCardDetail(userCard, abilityTextList, relationedUserCard);
            fieldCard.OnCardDetailPanelShown();
            _battleUI.GetTutorialController().ShowTutorial(TutorialEventTrigger.BattleFieldCardSelected);
        }

        /// <summary>
        /// Subscribed to the panel's onClosed in Initialize; nothing happens when no card is
        /// selected.
        /// </summary>
        public void OnCardDetailClosed()
        {
            if (_selectedFieldCard != null)
            {
                _selectedFieldCard.TouchHandler.OnCardDetailClosed();
            }
        }

        /// <summary>
        /// Unity calls this on both pausing and resuming, and the panel is hidden for either value
        /// of pause.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            //カード情報を表示中にアプリをバックグラウンド化した際にカード情報は閉じておく
            _cardDetailPanel.Hide();
        }

        /// <summary>
        /// Drops the card from whichever side list holds it and does nothing if neither does; the
        /// GameObject is left alive.
        /// </summary>
        public void RemoveCreatureReferrence(FieldCard fieldCard)
        {
            if (_selfFieldCardList.Contains(fieldCard))
            {
                _selfFieldCardList.Remove(fieldCard);
            }
            if (_opponentFieldCardList.Contains(fieldCard))
            {
                _opponentFieldCardList.Remove(fieldCard);
            }
        }

        /// <summary>
        /// The references are removed before Destroy, which Unity defers to the end of the frame,
        /// so lookups stop finding the card at once.
        /// </summary>
        public void RemoveCreature(FieldCard fieldCard)
        {
            //参照は削除
            RemoveCreatureReferrence(fieldCard);

            //インスタンスは削除
            UnityEngine.Object.Destroy(fieldCard.CachedGameObject);
        }

        /// <summary>
        /// Moves the card found at the source user and index, which must exist. Within one side, a
        /// move to the same index only shakes the card. Across sides, an occupied destination only
        /// shakes the card; an empty one changes its index and side list at once, then animates it
        /// there.
        /// </summary>
        public AnimationResult MoveFieldCard(uint targetUserId, uint srcFieldIndex, uint destUserId, uint destFieldIndex)
        {
            var isSelfUser = _battleInfo.IsSelfUser(destUserId);
            var targetCard = GetFieldCardByUserIdAndFieldIndex(targetUserId, srcFieldIndex);
            var moveTargetFieldCell = GetFieldCellByUserAndFieldIndex(isSelfUser, destFieldIndex);

            AnimationResult result = new AnimationResult();
            if (targetUserId == destUserId)
            {
                // The card was looked up by srcFieldIndex, so this is true exactly when the source
                // and destination indices match.
                if (targetCard.FieldIndex == destFieldIndex)
                {
                    targetCard.StartShakeAnimation(() => { result.Done(); });
                }
                else
                {
                    //フィールドIndexを変更
                    targetCard.FieldIndex = moveTargetFieldCell.FieldIndex;

                    //移動中に他のFieldCellに被らないように一番上に移動
                    targetCard.CachedTransform.SetAsLastSibling();

                    // The index is already updated, so while the animation runs lookups find the
                    // card at its destination.
                    targetCard.StartMoveAnimation(moveTargetFieldCell, () => { result.Done(); });
                }
            }
            else
            {
                //異なるフィールド間の移動
                var coexistingCard = GetFieldCardByUserIdAndFieldIndex(destUserId, destFieldIndex);
                // Crossing into an occupied cell is refused visually with a shake, and no index or
                // list changes.
                if (coexistingCard != null)
                {
                    targetCard.StartShakeAnimation(() => { result.Done(); });
                }
                else
                {
                    //FieldCardのFieldIndex更新
                    targetCard.FieldIndex = moveTargetFieldCell.FieldIndex;

                    //以前所属していたフィールドから削除
                    RemoveCreatureReferrence(targetCard);
                    // The list is chosen from the destination user's side, not the card's former
                    // side.
                    var nextOwnerList = GetFieldCardListByUser(isSelfUser);
                    nextOwnerList.Add(targetCard);
                    //移動先FieldCellへ移動のアニメーションを再生
                    targetCard.CachedTransform.SetAsLastSibling();
                    targetCard.StartMoveAnimation(moveTargetFieldCell, () =>
                    {
                        // The attacking side is read when the animation ends, not when the move
                        // was requested.
                        var isAttackingSideCard = _battleInfo.AttackingSide.UserId == destUserId;
                        targetCard.OnMovedAcrossUsers(isAttackingSideCard);
                        result.Done();
                    });
                }

            }
            return result;
        }

        /// <summary>
        /// Swaps the cards at two positions, and both cards must exist. Each cell variable is named
        /// after the card that moves into it: triggerTargetFieldCell is the destination cell and
        /// destTargetFieldCell the trigger's cell. No motion is animated: both cards are hidden,
        /// their positions are exchanged at once, and they reappear after _swapAnimationInterval.
        /// </summary>
        public AnimationResult SwapFieldCard(uint triggerUserId, uint triggerFieldIndex, uint destUserId, uint destFieldIndex)
        {
            var triggerMictIsSelfUser = _battleInfo.IsSelfUser(triggerUserId);
            var destMictIsSelfUser = _battleInfo.IsSelfUser(destUserId);
            var triggerTargetCard = GetFieldCardByUserIdAndFieldIndex(triggerUserId, triggerFieldIndex);
            var destTargetCard = GetFieldCardByUserIdAndFieldIndex(destUserId, destFieldIndex);
            var triggerTargetFieldCell = GetFieldCellByUserAndFieldIndex(destMictIsSelfUser, destFieldIndex);
            var destTargetFieldCell = GetFieldCellByUserAndFieldIndex(triggerMictIsSelfUser, triggerFieldIndex);

            AnimationResult result = new AnimationResult();
            if (triggerUserId == destUserId)
            {
                // Same user and same index means swapping a card with itself, so it only shakes.
                if (triggerTargetCard.FieldIndex == destFieldIndex)
                {
                    triggerTargetCard.StartShakeAnimation(() => { result.Done(); });
                }
                else
                {
                    //FieldCellとFieldCardのフィールドIndexを変更
                    triggerTargetCard.FieldIndex = triggerTargetFieldCell.FieldIndex;
                    destTargetCard.FieldIndex = destTargetFieldCell.FieldIndex;

                    triggerTargetCard.ToBeInvisible();
                    destTargetCard.ToBeInvisible();

                    var tmpPosition = triggerTargetCard.CachedTransform.position;
                    triggerTargetCard.CachedTransform.position = destTargetCard.CachedTransform.position;
                    destTargetCard.CachedTransform.position = tmpPosition;

                    // The wait runs as a coroutine on this component, so the result completes only
                    // if this component stays active for the whole interval.
                    StartCoroutine(_DoCallWaitForSeconds(_swapAnimationInterval, () =>
                        {
                            triggerTargetCard.OnSwapEnd();
                            destTargetCard.OnSwapEnd();
                            triggerTargetCard.ToBeVisible();
                            destTargetCard.ToBeVisible();
                            result.Done();
                        }));
                }
            }
            else
            {
                //異なるフィールドIndex間の移動
                //FieldCellとFieldCardのフィールドIndexを変更
                triggerTargetCard.FieldIndex = triggerTargetFieldCell.FieldIndex;
                destTargetCard.FieldIndex = destTargetFieldCell.FieldIndex;

                //以前所属していたフィールドからお互いに参照を削除
                RemoveCreatureReferrence(triggerTargetCard);
                var nextOwnerList = GetFieldCardListByUser(destMictIsSelfUser);
                nextOwnerList.Add(triggerTargetCard);

                RemoveCreatureReferrence(destTargetCard);
                var previousOwnerList = GetFieldCardListByUser(triggerMictIsSelfUser);
                previousOwnerList.Add(destTargetCard);

                triggerTargetCard.ToBeInvisible();
                destTargetCard.ToBeInvisible();

                //移動位置を立ち位置に反対側にする（シャッフルする）
                var tmpPosition = triggerTargetCard.CachedTransform.position;
                triggerTargetCard.CachedTransform.position = destTargetCard.CachedTransform.position;
                destTargetCard.CachedTransform.position = tmpPosition;

                StartCoroutine(_DoCallWaitForSeconds(_swapAnimationInterval, () =>
                    {
                        var isAttackingSideCard1 = _battleInfo.AttackingSide.UserId == destUserId;
                        triggerTargetCard.OnMovedAcrossUsers(isAttackingSideCard1);
                        // The two cards end on opposite sides, so exactly one of them is on the
                        // attacking side; for example, if destUserId is attacking, the trigger
                        // card gets true and the dest card false.
                        var isAttackingSideCard2 = !isAttackingSideCard1;
                        destTargetCard.OnMovedAcrossUsers(isAttackingSideCard2);
                        triggerTargetCard.ToBeVisible();
                        destTargetCard.ToBeVisible();
                        // In this branch the cards are made visible before OnSwapEnd, while the
                        // same-side branch calls OnSwapEnd first.
                        triggerTargetCard.OnSwapEnd();
                        destTargetCard.OnSwapEnd();

                        result.Done();
                    }));
            }
            return result;
        }

        /// <summary>
        /// WaitForSeconds uses scaled time, so the delay stretches or shrinks with Time.timeScale;
        /// the action runs once afterwards.
        /// </summary>
        private static IEnumerator _DoCallWaitForSeconds(float seconds, Action act)
        {
            yield return new WaitForSeconds(seconds);
            act();
        }

        public FieldCell GetFieldCellByUserIdAndFieldIndex(uint userId, uint fieldIndex)
        {
            var isSelfUser = _battleInfo.IsSelfUser(userId);
            return GetFieldCellByUserAndFieldIndex(isSelfUser, fieldIndex);
        }

        /// <summary>
        /// First throws InvalidOperationException when no cell has the index, unlike the card
        /// lookup, which returns null for an empty cell.
        /// </summary>
        public FieldCell GetFieldCellByUserAndFieldIndex(bool isSelfUser, uint fieldIndex)
        {
            var fieldCellList = GetFieldCellListByUser(isSelfUser);
            var fieldCell = fieldCellList.First((fC) =>
            {
                return fC.FieldIndex == fieldIndex;
            });
            return fieldCell;
        }

        public List<FieldCell> GetFieldCellListByUser(bool isSelfUser)
        {
            return isSelfUser ? _selfFieldCellList : _opponentFieldCellList;
        }

        public FieldCard GetFieldCardByUserIdAndFieldIndex(uint userId, uint fieldIndex)
        {
            var isSelfUser = _battleInfo.IsSelfUser(userId);
            return GetFieldCardByUserAndFieldIndex(isSelfUser, fieldIndex);
        }

        /// <summary>
        /// Uses the card's ControllerUserId, while the choice-mode methods below look cards up by
        /// CurrentSide.UserId.
        /// </summary>
        public FieldCard GetFieldCardByUserCard(UserCard userCard)
        {
            return GetFieldCardByUserIdAndFieldIndex(userCard.ControllerUserId, userCard.FieldIndex);
        }

        public FieldAreaCandidate GetFieldAreaCandidateByUser(bool isSelfUser)
        {
            return isSelfUser ? _selfFieldAreaCandidate : _opponentFieldAreaCandidate;
        }

        public FieldAreaCandidate GetAllFieldAreaCandidate()
        {
            return _allFieldAreaCandidate;
        }

        public FieldAreaCandidate GetAllFrontUnitAreaCandidate()
        {
            return _allFrontUnitAreaCandidate;
        }

        /// <summary>
        /// Builds a new array on each call with the self rows first; with three rows per side,
        /// entries 0–2 are self rows and 3–5 opponent rows.
        /// </summary>
        public FieldAreaCandidate[] GetRowAreaCandidate()
        {
            var result = new List<FieldAreaCandidate>();
            result.AddRange(_selfRowAreaCandidates.ToList());
            result.AddRange(_opponentRowAreaCandidates.ToList());
            return result.ToArray();
        }

        public FieldAreaCandidate GetRowAreaCandidate(bool isSelf, uint index)
        {
            return isSelf ? _selfRowAreaCandidates[index] : _opponentRowAreaCandidates[index];
        }

        public FieldAreaCandidate[] GetColumnAreaCandidate()
        {
            var result = new List<FieldAreaCandidate>();
            result.AddRange(_selfColumnAreaCandidates.ToList());
            result.AddRange(_opponentColumnAreaCandidates.ToList());
            return result.ToArray();
        }

        public FieldAreaCandidate GetColumnAreaCandidate(bool isSelf, uint index)
        {
            return isSelf ? _selfColumnAreaCandidates[index] : _opponentColumnAreaCandidates[index];
        }

        public FieldAreaCandidate[] GetBothColumnAreaCandidate()
        {
            return _bothColumnAreaCandidates;
        }

        public FieldAreaCandidate GetBothColumnAreaCandidate(uint index)
        {
            return _bothColumnAreaCandidates[index];
        }

        public FieldAreaCandidate GetGuardianAreaCandidate(bool isSelf)
        {
            return isSelf ? _selfGuardianAreaCandidate : _opponentGuardianAreaCandidate;
        }

        public AnimatorHandler GetOpponentAttackGuideAnimatorHanlder()
        {
            return _opponentAttackGuide;
        }

        /// <summary>
        /// Returns null when no card has the index, meaning the cell is empty; callers such as
        /// OnReadyToAttack and OnAttack test for that.
        /// </summary>
        public FieldCard GetFieldCardByUserAndFieldIndex(bool isSelfUser, uint fieldIndex)
        {
            var fieldCardList = GetFieldCardListByUser(isSelfUser);
            var fieldCard = fieldCardList.FirstOrDefault((fC) =>
            {
                return fC.FieldIndex == fieldIndex;
            });
            return fieldCard;
        }

        /// <summary>
        /// Returns the live list itself, so callers that add or remove entries change this
        /// controller's state.
        /// </summary>
        public List<FieldCard> GetFieldCardListByUser(bool isSelfUser)
        {
            return isSelfUser ? _selfFieldCardList : _opponentFieldCardList;
        }

        /// <summary>
        /// A new list with self cards first, then opponent cards; callers can iterate it while the
        /// real lists change.
        /// </summary>
        public List<FieldCard> GetFieldCardList()
        {
            var fieldCardList = new List<FieldCard>();
            fieldCardList.AddRange(_selfFieldCardList);
            fieldCardList.AddRange(_opponentFieldCardList);
            return fieldCardList;
        }

        /// <summary>
        /// Issues the attack. The defender is found again, both with and without taunt. A guardian
        /// target is untargeted and the attack aims at the opponent user; a unit target is attacked
        /// at its field index, then its defender guide and any taunt visuals are ended. The arrow
        /// is always hidden afterwards.
        /// </summary>
        public void OnAttack(FieldCard attackerFieldCard)
        {
            var defenderLifeModelUnaffectedByTaunt = AttackTargetFinder.GetDefenderLifeModelUnaffectedByTaunt(attackerFieldCard.GetUserCard(), _battleInfo);
            var defenderLifeModelAffectedByTaunt = AttackTargetFinder.GetDefenderLifeModelAffectedByTaunt(attackerFieldCard.GetUserCard(), _battleInfo);
            // The models are compared through interface-typed variables, so != is reference
            // comparison: they differ only when taunt picked another defender.
            var isTaunting = defenderLifeModelUnaffectedByTaunt != defenderLifeModelAffectedByTaunt;
            if (defenderLifeModelAffectedByTaunt is BattleUser)
            {
                var defenderGuardian = _battleUI.GetGuardianController().GetFieldGuardianByUserId(_battleInfo.OpponentUser.UserId);
                defenderGuardian.OnNotTargeted();
                // The attack is always issued as the self user against the opponent user.
                var battleTargetInfo = new BattleTargetInfo(_battleInfo.SelfUser.UserId, _battleInfo.OpponentUser.UserId);

                _battleSceneController.Attack(_battleInfo.SelfUser.UserId, attackerFieldCard.FieldIndex, battleTargetInfo);
            }
            else
            {
                var defenderTargetUserCard = (UserCard)defenderLifeModelAffectedByTaunt;
                var targetIndex = defenderTargetUserCard.FieldIndex;

                var battleTargetInfo = new BattleTargetInfo(
                    _battleInfo.SelfUser.UserId,
                    new TargetFieldArea(targetIndex, _battleInfo.OpponentUser.UserId)
                );

                _battleSceneController.Attack(_battleInfo.SelfUser.UserId, attackerFieldCard.FieldIndex, battleTargetInfo);

                var defenderFieldCard = GetFieldCardByUserCard((UserCard)defenderLifeModelAffectedByTaunt);
                if (defenderFieldCard != null)
                {
                    // The callback returns the shared defender guide to its cached parent once the
                    // card releases it.
                    defenderFieldCard.OnNotTargetedByAttack(_unitDefenderGuide, () =>
                        {
                            _unitDefenderGuide.CachedTransform.SetParent(_unitDefenderGuideParent);
                        });
                    if (isTaunting)
                    {
                        defenderFieldCard.EndTauntAnimation(() =>
                            {
                            });
                        // Each shield plays End and destroys itself in that animation's callback;
                        // the list is cleared right away, so after this the handlers are reachable
                        // only through those callbacks.
                        if (_tauntShieldAnimatorHandlerList.Count > 0)
                        {
                            _tauntShieldAnimatorHandlerList.ForEach((handler) =>
                                {
                                    handler.Play(TauntShieldAnimationTrigger.End.ToString(), () =>
                                        {
                                            // 6. 終了アニメーション再生後に消す
                                            UnityEngine.Object.Destroy(handler.CachedGameObject);
                                        });
                                });
                            _tauntShieldAnimatorHandlerList.Clear();
                        }
                    }
                }
            }

            HideAttackNavigationArrow();
        }

        /// <summary>
        /// Previews an attack: the attacker animates and plays its voice, the defender pair is
        /// stored for OnNotReadyToAttack, the target (guardian or unit) is highlighted, taunt
        /// shields are spawned when taunting, and the arrow is shown. If the defending unit has no
        /// field card, the method returns early with no arrow shown, but the stored models are
        /// kept.
        /// </summary>
        public void OnReadyToAttack(FieldCard attackerFieldCard)
        {
            attackerFieldCard.OnReadyToAttack();
            string voiceName = attackerFieldCard.GetUserCard().CardInfo.GetAttackVoiceName();
            GameAudioManager.Instance.PlayVoice(GameAudioManager.BankType.VOICE_Common, voiceName);

            _defenderLifeModel = AttackTargetFinder.GetDefenderLifeModelUnaffectedByTaunt(attackerFieldCard.GetUserCard(), _battleInfo);
            _defenderLifeModelAffectedByTaunt = AttackTargetFinder.GetDefenderLifeModelAffectedByTaunt(attackerFieldCard.GetUserCard(), _battleInfo);
            var isTaunting = _defenderLifeModel != _defenderLifeModelAffectedByTaunt;

            var baseTransfrom = attackerFieldCard.CachedTransform;
            Transform targetTransform;
            if (_defenderLifeModelAffectedByTaunt is BattleUser)
            {
                var defenderGuardian = _battleUI.GetGuardianController().GetFieldGuardianByUserId(_battleInfo.OpponentUser.UserId);
                defenderGuardian.OnTargeted();

                targetTransform = defenderGuardian.CachedTransform;
            }
            else
            {
                var defenderFieldCard = GetFieldCardByUserCard((UserCard)_defenderLifeModelAffectedByTaunt);
                if (defenderFieldCard == null)
                {
                    return;
                }
                
                if (isTaunting)
                {
                    defenderFieldCard.StartTauntAnimation(() =>
                        {
                        });

                    // Shields cover the other cells in the defender's row; for example, if that
                    // row holds indices 0, 1 and 2 and the defender is at 1, markers are requested
                    // for 0 and 2.
                    var rowFieldIndexList = FieldIndexHelper.GetRowFieldIndexListByRowIndex(FieldIndexHelper.GetRowIndex(defenderFieldCard.FieldIndex));
                    // The area is placed on the defender card's current side, while the user in
                    // the target info is the attacker's controller.
                    var tauntShieldAreaInfo = new BattleTargetInfo(
                        attackerFieldCard.GetUserCard().ControllerUserId,
                        new TargetFieldArea(
                            rowFieldIndexList.Where((fieldIndex) =>
                                {
                                    return fieldIndex != defenderFieldCard.FieldIndex;
                                }).ToArray(),
                            defenderFieldCard.GetUserCard().CurrentSide.UserId)
                    );
                    List<EffectPositionMarker> tauntShieldMarkerList = _battleUI.GetEffectPositionController().GetEffectPositionMarkerList(PositionType.TAUNTSHIELD, tauntShieldAreaInfo);
                    tauntShieldMarkerList.ForEach((marker) =>
                        {
                            var tauntShieldPrefab = ResourceManager.Instance.LoadPrefab(
                                                ResourceManager.PrefabType.UIEffect,
                                                "FieldCard/Taunt");
                            // The prefab is loaded again for each marker, and each spawned shield
                            // is parented under its marker's transform.
                            var tauntShieldAnimatorHandler = CommonUITools.SpawnPrefab<AnimatorHandler>(tauntShieldPrefab, marker.markerTransform);
                            _tauntShieldAnimatorHandlerList.Add(tauntShieldAnimatorHandler);
                            // 1. 開始アニメーション再生
                            tauntShieldAnimatorHandler.Play(TauntShieldAnimationTrigger.Start.ToString());
                        });
                }

                targetTransform = defenderFieldCard.CachedTransform;
                defenderFieldCard.OnTargetedByAttack(_unitDefenderGuide);
            }

            // Only the attacker's transform positions the arrow.
            ShowAttackNavigationArrow(baseTransfrom, targetTransform);
        }

        /// <summary>
        /// Undoes the preview from OnReadyToAttack, using the defender pair stored there rather
        /// than searching again, then clears that pair and hides the arrow. Guardian targets are
        /// untargeted; unit targets release the defender guide and end taunt visuals as in
        /// OnAttack.
        /// </summary>
        public void OnNotReadyToAttack(FieldCard attackerFieldCard)
        {
            attackerFieldCard.OnNotReadyToAttack();

            var isTaunting = _defenderLifeModel != _defenderLifeModelAffectedByTaunt;
            if (_defenderLifeModelAffectedByTaunt is BattleUser)
            {
                var defenderGuardian = _battleUI.GetGuardianController().GetFieldGuardianByUserId(_battleInfo.OpponentUser.UserId);
                defenderGuardian.OnNotTargeted();
            }
            else
            {
                var defenderFieldCard = _battleUI.GetFieldCardController().GetFieldCardByUserCard((UserCard)_defenderLifeModelAffectedByTaunt);
                if (defenderFieldCard != null)
                {
                    defenderFieldCard.OnNotTargetedByAttack(_unitDefenderGuide, () =>
                        {
                            _unitDefenderGuide.CachedTransform.SetParent(_unitDefenderGuideParent);
                        });

                    if (isTaunting)
                    {
                        defenderFieldCard.EndTauntAnimation(() =>
                        {
                        });
                        if (_tauntShieldAnimatorHandlerList.Count > 0)
                        {
                            _tauntShieldAnimatorHandlerList.ForEach((handler) =>
                                {
                                    handler.Play(TauntShieldAnimationTrigger.End.ToString(), () =>
                                    {
                                        // 6. 終了アニメーション再生後に消す
                                        UnityEngine.Object.Destroy(handler.CachedGameObject);
                                    });
                                });
                            _tauntShieldAnimatorHandlerList.Clear();
                        }
                    }
                }
            }
            _defenderLifeModel = null;
            _defenderLifeModelAffectedByTaunt = null;
            HideAttackNavigationArrow();
        }

        /// <summary>
        /// Selecting a card first notifies the previously selected card's touch handler, then
        /// records the new one and reports a pointer-down to the scene controller, passing the self
        /// user, the card's controller user and its field index.
        /// </summary>
        public void OnFieldSelect(FieldCard attackerFieldCard)
        {
            if (_selectedFieldCard != null)
            {
                _selectedFieldCard.TouchHandler.OnFieldCardChanged();
            }

            _selectedFieldCard = attackerFieldCard;

            attackerFieldCard.OnSelect();

            _battleSceneController.OnFieldCardPointerDown(
                _battleInfo.GetUser(true).UserId,
                _battleInfo.GetUserByUserId(attackerFieldCard.GetUserCard().ControllerUserId).UserId,
                attackerFieldCard.FieldIndex);

        }

        /// <summary>
        /// Clears the selection and closes the detail panel, then notifies the scene controller and
        /// tutorial, ending with a pointer-up for the same self user, controller user and field
        /// index as the pointer-down.
        /// </summary>
        public void OnFieldDeselect(FieldCard attackerFieldCard)
        {
            _selectedFieldCard = null;

            attackerFieldCard.OnDeselect();

            _cardDetailPanel.Hide();

            _battleSceneController.OnFieldCardDeselected(true);

            _battleUI.GetTutorialController().ShowTutorial(TutorialEventTrigger.BattleFieldCardDeselected);

            _battleSceneController.OnFieldCardPointerUp(
                _battleInfo.GetUser(true).UserId,
                _battleInfo.GetUserByUserId(attackerFieldCard.GetUserCard().ControllerUserId).UserId,
                attackerFieldCard.FieldIndex);
        }

        /// <summary>
        /// Getters for the number-effect prefabs assigned in the inspector; they return the
        /// references without spawning anything.
        /// </summary>
        public GameObject GetEffectDamageNumberPrefab()
        {
            return _effectDamageNumberPrefab;
        }
        public GameObject GetEffectHealNumberPrefab()
        {
            return _effectHealNumberPrefab;
        }

        public GameObject GetEffectDivideNumberPrefab()
        {
            return _effectDivideNumberPrefab;
        }

        /// <summary>
        /// Activates the arrow, replays its "Default" state, and moves it onto the attacker's world
        /// position.
        /// </summary>
        public void ShowAttackNavigationArrow(Transform attackerTransform, Transform defenderTransform)
        {
            _attackNavigationArrowTransform.gameObject.SetActive(true);
            _attackNavigationArrowAnimatorHandler.Play("Default");
            _attackNavigationArrowTransform.position = attackerTransform.position;
        }

        public void HideAttackNavigationArrow()
        {
            _attackNavigationArrowTransform.gameObject.SetActive(false);
        }

        /// <summary>
        /// Only the self side's cards get the attackable sign; opponent cards are untouched.
        /// </summary>
        public void ShowAllAttackableSign()
        {
            _selfFieldCardList.ForEach((fieldCard) =>
            {
                fieldCard.ShowAttackableSign();
            });
        }

        public void HideAllAttackableSign()
        {
            _selfFieldCardList.ForEach((fieldCard) =>
            {
                fieldCard.HideAttackableSign();
            });
        }

        /// <summary>
        /// Kills a card: the card shakes, its death voice plays, and its reference is removed at
        /// once so lookups skip it while it dies. Both animation callbacks complete the result; the
        /// second also closes the detail panel and destroys the card through RemoveCreature, whose
        /// reference removal then finds nothing.
        /// </summary>
        public AnimationResult StartToDie(FieldCard fieldCard)
        {
            var result = new AnimationResult();

            // DOTween shake with duration 0.3s, strength 30, vibrato 100, randomness 90 and no
            // snapping, applied to the card container rather than the root, so the root stays on
            // its cell.
            fieldCard.CardContainerTransform.DOShakePosition(0.3f, 30f, 100, 90f, false);

            string voiceName = fieldCard.GetUserCard().CardInfo.GetDeathVoiceName();
            GameAudioManager.Instance.PlayVoice(GameAudioManager.BankType.VOICE_Common, voiceName);

            RemoveCreatureReferrence(fieldCard);
            fieldCard.StartDieAnimation(() =>
                {
                    _battleUI.GetHandCardController().EnableAvailableFocusEffect();
                    result.Done();
                },
                () =>
                {
                    result.Done();
                    _cardDetailPanel.Hide();
                    RemoveCreature(fieldCard);
                });
            return result;
        }

        /// <summary>
        /// Thin pass-throughs that let callers drive a card's status effects through this
        /// controller.
        /// </summary>
        public bool HasPlayedStatusAnimation(FieldCard fieldCard, StatusAnimationModel statusAnimationModel)
        {
            return fieldCard.HasStatusAnimation(statusAnimationModel);
        }

        public void PlayStartStatusEffect(FieldCard fieldCard, StatusAnimationModel statusAnimationModel, Action onPlayLoopEffect)
        {
            fieldCard.PlayStartStatusEffect(statusAnimationModel, onPlayLoopEffect);
        }

        public void PlayEndStatusEffect(FieldCard fieldCard, StatusAnimationModel statusAnimationModel)
        {
            fieldCard.PlayEndStatusEffect(statusAnimationModel);
        }

        /// <summary>
        /// Only creature cards are handled; each is looked up by its current side and field index
        /// and must have a field card there, or the call on it fails.
        /// </summary>
        public void EnterChoiceModeNonAppealView(List<UserCard> userCardList)
        {
            userCardList.Where((userCard) =>
                {
                    return userCard.IsCreature();
                })
                .ToList()
                .ForEach((userCard) =>
                {
                    var fieldCard = GetFieldCardByUserIdAndFieldIndex(userCard.CurrentSide.UserId, userCard.FieldIndex);
                    fieldCard.OnEnterChoiceModeNonAppealView();
                });
        }

        /// <summary>
        /// Mirrors EnterChoiceModeNonAppealView with the same creature filter and lookup, restoring
        /// each card from the non-appeal view.
        /// </summary>
        public void ExitChoiceModeNonAppealView(List<UserCard> userCardList)
        {
            userCardList.Where((userCard) =>
                {
                    return userCard.IsCreature();
                })
                .ToList()
                .ForEach((userCard) =>
                {
                    var fieldCard = GetFieldCardByUserIdAndFieldIndex(userCard.CurrentSide.UserId, userCard.FieldIndex);
                    fieldCard.OnExitChoiceModeNonAppealView();
                });
        }
    }
}
