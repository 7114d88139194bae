/*
 * Drives the two animator layers on a field card's frame: a light line around the unit and a front
 * overlay for target candidates. The light line shows whether the card can attack, is selected or
 * is aiming an attack, and the overlay marks the card while it is offered or chosen as a target.
 * Outside code calls the public hooks, and each hook plays one animator state named by an enum
 * member. Awake must run before any hook that tests a condition, because it caches the battle info
 * and the FieldCard those hooks read. ShowAttackableSign and HideAttackableSign look at the
 * current clip first, so repeated calls do not restart it.
 */
using Mana.GameComponent.Common;
using Mana.Library.Animation;
using Mana.Model.Battle;
using UnityEngine;

namespace Mana.GameComponent.Battle.UI.Field
{
    public class FieldCardBrightFrame : GameBehaviour
    {
        /// <summary>
        /// Each member name is passed through ToString() as the animator state to play, so renaming
        /// a member changes which state is requested.
        /// </summary>
        private enum UnitFrameLightLineAnimationName
        {
            Default,

            ActiveStart,
            ActiveLoop,
            ActiveEnd,

            SelectStart,
            SelectLoop,

            AttackStart,
            AttackLoop,
        }

        /// <summary>
        /// These names are also converted with ToString() and played on the target-candidate
        /// overlay, so they must match that animator's state names.
        /// </summary>
        private enum TargetCandidateFrontAnimationName
        {
            ActiveStart,

            TargetAttackStart,
            TargetAttackEnd,

            SelectStart,
            SelectToActive,
            SelectEnd,
        }

        // ================================================================================
        // SerializeFields

        [SerializeField]
        private AnimatorHandler _effectUnitFrameLightLineAnimatorHandler;

        [SerializeField]
        private AnimatorHandler _targetCandidateFrontAnimatorHandler;

        // ================================================================================
        // Private fields

        private FieldCard _fieldCard;

        private BattleInfo _battleInfo;

        // ================================================================================
        // public methods

        private void Awake()
        {
            // Cached once. OnTurnStart, OnTouchEnd and OnNotReadyToAttack dereference this, so
            // they must not run before Awake.
            _battleInfo = SceneSingleton<BattleGameInfo>.Instance.GetBattleInfo();

            _fieldCard = GetComponent<FieldCard>();
        }

        /// <summary>
        /// Shows the attackable glow only when it is our turn, a card is present and that card can
        /// attack. If any check fails, it returns and leaves the frame in whatever state it already
        /// has, rather than resetting it to Default.
        /// </summary>
        public void OnTurnStart()
        {
            if (!_battleInfo.IsSelfTurn())
            {
                return;
            }

            if (!_fieldCard.IsCardExist())
            {
                return;
            }

            if (!_fieldCard.GetUserCard().CanAttack())
            {
                return;
            }

            ShowAttackableSign();
        }

        public void OnSelect()
        {
            _effectUnitFrameLightLineAnimatorHandler.Play(UnitFrameLightLineAnimationName.SelectStart.ToString(), false);
        }

        /// <summary>
        /// After a touch, the frame goes back to the ActiveStart glow only if the card could still
        /// attack right now: it is our turn, our main phase has not ended, a card exists, it can
        /// attack, and it is ours. Short-circuiting means GetUserCard is called only after
        /// IsCardExist passes. Any failed check falls back to Default.
        /// </summary>
        public void OnTouchEnd()
        {
            if (_battleInfo.IsSelfTurn() &&
                !_battleInfo.SelfUser.Side.IsBattleStateMainEnd &&
                _fieldCard.IsCardExist() &&
                _fieldCard.GetUserCard().CanAttack() &&
                _fieldCard.GetUserCard().IsSelfCard)
            {
                _effectUnitFrameLightLineAnimatorHandler.Play(UnitFrameLightLineAnimationName.ActiveStart.ToString(), false);
                return;
            }

            _effectUnitFrameLightLineAnimatorHandler.Play(UnitFrameLightLineAnimationName.Default.ToString(), false);
        }

        public void OnReadyToAttack()
        {
            _effectUnitFrameLightLineAnimatorHandler.Play(UnitFrameLightLineAnimationName.AttackStart.ToString(), false);
        }

        /// <summary>
        /// Unlike OnTouchEnd, this does not test CanAttack. During our unfinished main phase, any
        /// present card returns to SelectStart instead of Default.
        /// </summary>
        public void OnNotReadyToAttack()
        {
            if (_battleInfo.IsSelfTurn() && !_battleInfo.SelfUser.Side.IsBattleStateMainEnd && _fieldCard.IsCardExist())
            {
                _effectUnitFrameLightLineAnimatorHandler.Play(UnitFrameLightLineAnimationName.SelectStart.ToString(), false);
                return;
            }

            _effectUnitFrameLightLineAnimatorHandler.Play(UnitFrameLightLineAnimationName.Default.ToString(), false);
        }

        /// <summary>
        /// OnAttack and the hooks after it up to OnGameIsOver all return the light line to Default,
        /// whatever it was showing.
        /// </summary>
        public void OnAttack()
        {
            _effectUnitFrameLightLineAnimatorHandler.Play(UnitFrameLightLineAnimationName.Default.ToString(), false);
        }

        public void OnCardDetailPanelShown()
        {
            _effectUnitFrameLightLineAnimatorHandler.Play(UnitFrameLightLineAnimationName.Default.ToString(), false);
        }

        public void OnTurnEnd()
        {
            _effectUnitFrameLightLineAnimatorHandler.Play(UnitFrameLightLineAnimationName.Default.ToString(), false);
        }

        public void OnDie()
        {
            _effectUnitFrameLightLineAnimatorHandler.Play(UnitFrameLightLineAnimationName.Default.ToString(), false);
        }

        public void OnGameIsOver()
        {
            _effectUnitFrameLightLineAnimatorHandler.Play(UnitFrameLightLineAnimationName.Default.ToString(), false);
        }

        /// <summary>
        /// The target hooks drive only the front overlay and leave the light line as it is.
        /// </summary>
        public void OnTargetedByAttack()
        {
            _targetCandidateFrontAnimatorHandler.Play(TargetCandidateFrontAnimationName.TargetAttackStart.ToString(), false);
        }

        public void OnNotTargetedByAttack()
        {
            _targetCandidateFrontAnimatorHandler.Play(TargetCandidateFrontAnimationName.TargetAttackEnd.ToString(), false);
        }

        /// <summary>
        /// SelectToActive takes the overlay from the selected look back to the plain candidate
        /// look; it does not clear it. Clearing is done by HideTargetCandidate.
        /// </summary>
        public void OnNotTargeted()
        {
            _targetCandidateFrontAnimatorHandler.Play(TargetCandidateFrontAnimationName.SelectToActive.ToString(), false);
        }

        public void OnShowTargetCandidate()
        {
            _targetCandidateFrontAnimatorHandler.Play(TargetCandidateFrontAnimationName.ActiveStart.ToString(), false);
        }

        public void OnTargeted()
        {
            _targetCandidateFrontAnimatorHandler.Play(TargetCandidateFrontAnimationName.SelectStart.ToString(), false);
        }

        public void HideTargetCandidate()
        {
            _targetCandidateFrontAnimatorHandler.Play(TargetCandidateFrontAnimationName.SelectEnd.ToString(), false);
        }

        /// <summary>
        /// If ActiveLoop is already playing, the call returns, so calling it again (for example
        /// from OnTurnStart) does not replay the intro. A call made while ActiveStart is still
        /// playing does start it again.
        /// </summary>
        public void ShowAttackableSign()
        {
            if (_effectUnitFrameLightLineAnimatorHandler.IsCurrentAnimation(UnitFrameLightLineAnimationName.ActiveLoop.ToString()))
            {
                return;
            }

            _effectUnitFrameLightLineAnimatorHandler.Play(UnitFrameLightLineAnimationName.ActiveStart.ToString(), false);
        }

        /// <summary>
        /// When the frame already shows Default there is nothing to fade, so ActiveEnd is skipped.
        /// </summary>
        public void HideAttackableSign()
        {
            if (_effectUnitFrameLightLineAnimatorHandler.IsCurrentAnimation(UnitFrameLightLineAnimationName.Default.ToString()))
            {
                return;
            }

            _effectUnitFrameLightLineAnimatorHandler.Play(UnitFrameLightLineAnimationName.ActiveEnd.ToString(), false);
        }

        // ================================================================================
        // Private methods

        private bool _IsBattleStateMainEnd()
        {
            return _battleInfo.SelfUser.Side.IsBattleStateMainEnd;
        }
    }
}
