/*
 * Plays the view side of one attack. The attacking field card tweens toward its target, and the
 * hit triggers sound, swing animations, camera shake and a particle effect. The attacker then
 * tweens back and damage numbers appear. ViewExecute chains these DOTween callbacks through shared
 * captured locals and yields each frame until the last callback sets a flag. When battleTargetInfo
 * differs from BattleTargetInfoUnaffectedByTaunt, the defender also slides to a meeting point from
 * _GetAttackTargetPosition and back.
 */
namespace Mana.GameComponent.Battle.Command.Effect
{
    using DG.Tweening;
    using Mana.GameComponent.Battle.Command;
    using Mana.GameComponent.Battle.Controller;
    using Mana.GameComponent.Battle.Helper;
    using Mana.GameComponent.Battle.UI;
    using Mana.GameComponent.Battle.UI.Field;
    using Mana.GameComponent.Common.UI;
    using Mana.Library.Animation;
    using Mana.Model.Battle.Command;
    using static Mana.Model.Config;
    using Mana.Resource;
    using System;
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// The coroutine returned by ViewExecute finishes only after the whole tween chain has run.
    /// </summary>
    public class AttackEffectCommand : ViewCommandBase
    {
        private AttackCommandResult _attackCommandResult;

        public AttackEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
        {
            // The cast throws InvalidCastException for any other result type, so this command must
            // only be built from attack results.
            this._attackCommandResult = (AttackCommandResult) resultData;
        }

        public override IEnumerator ViewExecute()
        {
            FieldCardController fieldCardController = this._battleUI.GetFieldCardController();
            FieldCard attacker = fieldCardController.GetFieldCardByUserIdAndFieldIndex(this._attackCommandResult.AttackerControllerUserId, this._attackCommandResult.AttackerFieldIndex);
            ILifeGameComponent defender = new BattleTargetInfoUIHelper(this._attackCommandResult.battleTargetInfo, this._battleUI).GetSingleLifeGameComponent();
            // Setting defender then attacker as last sibling draws the attacker above the
            // defender, and both above other siblings, while they overlap.
            defender.CachedTransform.SetAsLastSibling();
            attacker.CachedTransform.SetAsLastSibling();
            ILifeGameComponent originalDefender = new BattleTargetInfoUIHelper(this._attackCommandResult.BattleTargetInfoUnaffectedByTaunt, this._battleUI).GetSingleLifeGameComponent();
            // Both start positions are captured before any tween runs, so each return tween brings
            // its card back to where it stood.
            Vector3 attackerPosition = attacker.CachedTransform.position;
            Vector3 moveBackStartPosition = defender.CachedTransform.position;
            bool complete = false;

            // Last step of the chain. Damage to the attacker is shown only when the defender is a
            // unit, and setting complete releases the wait loop.
            TweenCallback onMoveBackComplete = delegate {
                if (LifeGameComponentType.Unit == defender.LifeGameComponentType)
                {
                    LifeViewHelper.ShowDamageValue(this._battleUI, this._attackCommandResult.DamageToAttacker, this._attackCommandResult.IsReduceDamageToAttacker, this._attackCommandResult.IsBarrierDamageToAttacker, attacker.CachedTransform.position, attacker, true, false, false);
                }
                LifeViewHelper.ShowDamageValue(this._battleUI, this._attackCommandResult.DamageToDefender, this._attackCommandResult.IsReduceDamageToDefender, this._attackCommandResult.IsBarrierDamageToDefender, defender.CachedTransform.position, defender, true, false, false);
                if (this._attackCommandResult.IsGutsInvoked)
                {
                    // Raises the attacker's shown life by one and spawns the guts effect at the
                    // attacker, destroying it when its Start animation ends.
                    attacker.UpdateLifeTextByDelta(1);
                    GameObject prefab = TeldaRel.Singleton<ResourceManager>.Instance.LoadPrefab(ResourceManager.PrefabType.UIEffect, "FieldCard/GutsStart", false);
                    GameObject gutsGameObject = CommonUITools.SpawnPrefab(prefab, this._battleUI.GetInnerBattleOverlayCanvasRectTransform());
                    gutsGameObject.transform.position = attacker.CachedTransform.position;
                    AnimatorHandler componentInChildren = gutsGameObject.GetComponentInChildren<AnimatorHandler>();
                    MANA_ASSERT.IsNotNull(componentInChildren, ErrorCode.IS_NOT_NULL, string.Empty, new object[0]);
                    componentInChildren.Play("Start", delegate {
                        UnityEngine.Object.Destroy(gutsGameObject);
                    }, false);
                }
                complete = true;
            };

            // Runs when the 0.35 s approach ends and starts the attacker's 0.15 s return, whose
            // completion runs onMoveBackComplete.
            TweenCallback onAttackHit = delegate {
                attacker.PlayDirectAttackHitSound(this._attackCommandResult.DamageToDefender);
                if (LifeGameComponentType.Unit == defender.LifeGameComponentType)
                {
                    attacker.PlayDamageSwingAnimation(this._attackCommandResult.DamageToAttacker);
                }
                defender.PlayDamageSwingAnimation(this._attackCommandResult.DamageToDefender);
                this._battleUI.GetCameraController().ShakeCameraByDamage(this._attackCommandResult.DamageToDefender, defender);
                this._battleUI.GetEffectController().PlayAnimation("Prefabs/BattleScene/Effect/Damage/EffectDamageFieldCard", "EffectDamageParticle", this._battleUI.GetInnerBattleOverlayCanvasRectTransform(), defender.CachedTransform.position, true);
                attacker.CardContainerTransform.DOMove(attackerPosition, 0.15f, false).OnStart<Tweener>(new TweenCallback(attacker.OnAfterAttack)).SetEase<Tweener>(Ease.OutCubic).OnComplete<Tweener>(onMoveBackComplete);
            };

            TweenCallback onDefenderMoveComplete = delegate {
                ((FieldCard) defender).CardContainerTransform.DOMove(moveBackStartPosition, 0.15f, false).SetEase<Tweener>(Ease.OutCubic);
            };

            Vector3 attackTargetPosition = this._GetAttackTargetPosition(originalDefender, defender, attacker);
            attacker.CardContainerTransform.DOMove(attackTargetPosition, 0.35f, false).OnStart<Tweener>(new TweenCallback(attacker.OnAttack)).SetEase<Tweener>(Ease.InCubic).OnComplete<Tweener>(onAttackHit);
            // Only a redirected defender moves, with the same 0.35 s InCubic tween, so both cards
            // reach the meeting point together.
            if (originalDefender != defender)
            {
                ((FieldCard) defender).CardContainerTransform.DOMove(attackTargetPosition, 0.35f, false).SetEase<Tweener>(Ease.InCubic).OnComplete<Tweener>(onDefenderMoveComplete);
            }

            // Waits frame by frame until onMoveBackComplete has run.
            while (!complete)
            {
                yield return null;
            }
        }

        private Vector3 _GetAttackTargetPosition(ILifeGameComponent originalDefender, ILifeGameComponent defender, FieldCard attacker)
        {
            // Intersects the line from the attacker to originalDefender with the horizontal row at
            // the defender's y. For example, take attacker (0,0), originalDefender (2,4) and
            // defender y 2. The slope is 2 and the intercept 0, so pointX = (0-2)/(0-2) = 1,
            // giving (1,2) before the offset.
            if (originalDefender != defender)
            {
                float originalDefenderX = originalDefender.CachedTransform.position.x;
                float originalDefenderY = originalDefender.CachedTransform.position.y;
                float defenderY = defender.CachedTransform.position.y;
                float attackerX = attacker.CachedTransform.position.x;
                float attackerY = attacker.CachedTransform.position.y;
                float slope = (originalDefenderY - attackerY) / (originalDefenderX - attackerX);
                float intercept = originalDefenderY - (slope * originalDefenderX);
                float rowSlope = 0f;
                // An infinite slope means attacker and originalDefender share an x, so the line is
                // vertical and that x is used directly.
                float pointX = float.IsInfinity(slope) ? originalDefenderX : ((intercept - defenderY) / (rowSlope - slope));
                float pointY = defenderY;
                float rowOffset = 0.1f;
                // The point moves 0.1 down when the attacker's card IsSelfCard and 0.1 up
                // otherwise. z is 0.
                if (attacker.GetUserCard().IsSelfCard)
                {
                    pointY -= rowOffset;
                    return new Vector3(pointX, pointY);
                }
                pointY += rowOffset;
                return new Vector3(pointX, pointY);
            }
            // With no redirection, the attacker goes straight to the defender's position.
            return defender.CachedTransform.position;
        }
    }
}
