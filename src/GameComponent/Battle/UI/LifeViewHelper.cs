/*
 * Plays the on-screen and audio feedback for life changes on battle components. ShowDamageValue
 * spawns a floating damage number on the inner overlay canvas and can shake the camera and the
 * target. It then updates the life text, may show an automatic chat line for a guardian, chains
 * the shield and barrier effects, adds a hit effect for attacks and ends with a crowd cheer.
 * ShowHealValue and ShowDivideValue spawn their numbers on the overlay container and pass the
 * change to the life text as a signed delta.
 */
using Mana.GameComponent.Battle.Controller;
using Mana.GameComponent.Battle.UI.Chat;
using Mana.GameComponent.Battle.UI.Guardian;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.Sound;
using Mana.Library.Animation;
using Mana.Model;
using Mana.Model.Battle.Command;
using Mana.Resource;
using System;
using UnityEngine;

namespace Mana.GameComponent.Battle.UI
{
  /// <summary>
  /// All members are static and receive the BattleUI to spawn into, so no instance of this
  /// behaviour is needed.
  /// </summary>
  public class LifeViewHelper : GameBehaviour
  {
    public static void ShowDamageValue(BattleUI battleUI, uint damageValue, bool isReduceDamage, bool isBarrierDamage, Vector3 targetPosition, ILifeGameComponent lifeGameComponent, bool isAttack, bool shakeCamera = true, bool shakeLifeGameComponent = true)
    {
      FieldCardController fieldCardController = battleUI.GetFieldCardController();
      GameObject effectDamageNumberPrefab = fieldCardController.GetEffectDamageNumberPrefab();
      EffectNumberChanger manaCostChanger = CommonUITools.SpawnPrefab<EffectNumberChanger>(effectDamageNumberPrefab, (Transform) battleUI.GetInnerBattleOverlayCanvasRectTransform(), true);
      manaCostChanger.CachedTransform.position = targetPosition;
      manaCostChanger.SetNumber(damageValue);
      manaCostChanger.Show();
      if (shakeCamera)
        battleUI.GetCameraController().ShakeCameraByDamage(damageValue, lifeGameComponent);
      // Damage is applied to the life text as a negative delta, so 300 damage becomes -300.
      lifeGameComponent.UpdateLifeTextByDelta(-(int) damageValue);
      if (shakeLifeGameComponent)
        lifeGameComponent.PlayDamageSwingAnimation(damageValue);
      if (lifeGameComponent is FieldGuardian)
      {
        FieldGuardian fieldGuardian = (FieldGuardian) lifeGameComponent;
        uint currentLife = fieldGuardian.GetCurrentLife();
        // Automatic chat lines are considered only while the guardian still has life.
        if (currentLife > 0U)
        {
          // The life percentage is rounded up, so 45 of 200 gives 22.5, which becomes 23. Any
          // living guardian counts as at least 1 percent.
          int num = Mathf.CeilToInt((float) currentLife * 100.0f / fieldGuardian.GetMaxLife());
          // The crisis chat is shown at most once per user, as tracked by HasAutoCrisisOpened, and
          // takes precedence. Once crisis has been shown, or above the crisis rate, a hit of at
          // least LARGE_DAMAGE_VALUE shows the large-damage chat instead.
          if (Config.CRISIS_HP_VALUE_RATE >= num && !battleUI.GetChatController().HasAutoCrisisOpened(fieldGuardian.UserId))
            battleUI.GetChatController().ShowAutoChat(ChatBalloon.AutoChatType.Crisis, fieldGuardian.UserId);
          else if ((long) Config.LARGE_DAMAGE_VALUE <= (long) damageValue)
            battleUI.GetChatController().ShowAutoChat(ChatBalloon.AutoChatType.LargeDamage, fieldGuardian.UserId);
        }
      }
      // The barrier effect is wrapped in a delegate so it can run at once or be started from the
      // shield animation.
      Action playBarrierDamage = (Action) (() =>
      {
        if (!isBarrierDamage)
          return;
        GameObject original = TeldaRel.Singleton<ResourceManager>.Instance.LoadPrefab(ResourceManager.PrefabType.UIEffect, "FieldCard/BarrierStart", false);
        GameObject barrierDamage = CommonUITools.SpawnPrefab(original, (Transform) battleUI.GetInnerBattleOverlayCanvasRectTransform());
        barrierDamage.transform.position = targetPosition;
        AnimatorHandler componentInChildren = barrierDamage.GetComponentInChildren<AnimatorHandler>();
        MANA_ASSERT.IsNotNull((object) componentInChildren, Config.ErrorCode.IS_NOT_NULL);
        // The barrier effect object is destroyed when its Start animation reports completion.
        componentInChildren.Play("Start", (Action) (() => UnityEngine.Object.Destroy((UnityEngine.Object) barrierDamage)), false);
      });
      if (isReduceDamage)
      {
        GameObject original = TeldaRel.Singleton<ResourceManager>.Instance.LoadPrefab(ResourceManager.PrefabType.UIEffect, "FieldCard/ShieldStart", false);
        GameObject reduceDamage = CommonUITools.SpawnPrefab(original, (Transform) battleUI.GetInnerBattleOverlayCanvasRectTransform());
        reduceDamage.transform.position = targetPosition;
        AnimatorHandler componentInChildren = reduceDamage.GetComponentInChildren<AnimatorHandler>();
        MANA_ASSERT.IsNotNull((object) componentInChildren, Config.ErrorCode.IS_NOT_NULL);
        // PlayWithNext receives the barrier delegate and the shield's destruction as two separate
        // callbacks. With both flags set, the barrier is started from the shield animation rather
        // than at the same time.
        componentInChildren.PlayWithNext("Start", (Action) (() => playBarrierDamage()), (Action) (() => UnityEngine.Object.Destroy((UnityEngine.Object) reduceDamage)), false);
      }
      else
        playBarrierDamage();
      if (isAttack)
      {
        // The threshold is inclusive, so damage equal to LARGE_DAMAGE_VALUE already uses
        // DefaultHitBig.
        string effectName = (long) Config.LARGE_DAMAGE_VALUE > (long) damageValue ? "DefaultHit" : "DefaultHitBig";
        GameObject original = TeldaRel.Singleton<ResourceManager>.Instance.LoadPrefab(ResourceManager.PrefabType.UIEffect, "Hit/" + effectName, false);
        AnimatorHandler hitEffectHandler = CommonUITools.SpawnPrefab<AnimatorHandler>(original, (Transform) battleUI.GetInnerBattleOverlayCanvasRectTransform(), true);
        // The hit effect keeps the target's x and y but has z set to 0.
        hitEffectHandler.CachedTransform.position = (Vector3) new Vector2(targetPosition.x, targetPosition.y);
        hitEffectHandler.Play(effectName, (Action) (() => UnityEngine.Object.Destroy((UnityEngine.Object) hitEffectHandler.CachedGameObject)), false);
      }
      LifeViewHelper._RegistCheerSE(damageValue, lifeGameComponent);
    }

    /// <summary>
    /// The damage tiers are checked from the largest down, so at most one damage cheer plays, with
    /// priorities 100, 90 or 80. Damage below SMALL_DAMAGE_VALUE plays none. For a guardian, a
    /// second request follows on the same cheer key: the big cheer when life reaches 0, or the mid
    /// cheer while IsDying is true.
    /// </summary>
    private static void _RegistCheerSE(uint damage, ILifeGameComponent lifeGameComponent)
    {
      if ((long) damage >= (long) Config.LARGE_DAMAGE_VALUE)
        TeldaRel.Singleton<GameAudioManager>.Instance.PlaySEWithPriority(GameAudioManager.BankType.SE_Common, "btl_cheer_big_a", "cheer", 100);
      else if ((long) damage >= (long) Config.MIDDLE_DAMAGE_VALUE)
        TeldaRel.Singleton<GameAudioManager>.Instance.PlaySEWithPriority(GameAudioManager.BankType.SE_Common, "btl_cheer_mid_a", "cheer", 90);
      else if ((long) damage >= (long) Config.SMALL_DAMAGE_VALUE)
        TeldaRel.Singleton<GameAudioManager>.Instance.PlaySEWithPriority(GameAudioManager.BankType.SE_Common, "btl_cheer_small_a", "cheer", 80);
      if (!(lifeGameComponent is FieldGuardian))
        return;
      FieldGuardian fieldGuardian = (FieldGuardian) lifeGameComponent;
      uint currentLife = fieldGuardian.GetCurrentLife();
      if (currentLife == 0U)
        TeldaRel.Singleton<GameAudioManager>.Instance.PlaySEWithPriority(GameAudioManager.BankType.SE_Common, "btl_cheer_big_a", "cheer", 100);
      else
      {
        if (!fieldGuardian.IsDying())
          return;
        TeldaRel.Singleton<GameAudioManager>.Instance.PlaySEWithPriority(GameAudioManager.BankType.SE_Common, "btl_cheer_mid_a", "cheer", 90);
      }
    }

    public static void ShowHealValue(BattleUI battleUI, uint healValue, Vector3 targetPosition, ILifeGameComponent lifeGameComponent, bool triggerHeal = true)
    {
      // With triggerHeal false, no number is spawned and only the life text changes.
      if (triggerHeal)
      {
        FieldCardController fieldCardController = battleUI.GetFieldCardController();
        GameObject effectHealNumberPrefab = fieldCardController.GetEffectHealNumberPrefab();
        EffectNumberChanger manaCostChanger = CommonUITools.SpawnPrefab<EffectNumberChanger>(effectHealNumberPrefab, battleUI.GetOverlayContainerRectTransform().transform, true);
        manaCostChanger.CachedTransform.position = targetPosition;
        // The heal number is shown as text with a plus sign, so 40 displays as +40.
        manaCostChanger.SetNumber("+" + (object) healValue);
        manaCostChanger.Show();
      }
      lifeGameComponent.UpdateLifeTextByDelta((int) healValue);
    }

    public static void ShowDivideValue(BattleUI battleUI, ChangeLifeTarget changeLifeTarget, Vector3 targetPosition, ILifeGameComponent lifeGameComponent)
    {
      FieldCardController fieldCardController = battleUI.GetFieldCardController();
      GameObject effectDivideNumberPrefab = fieldCardController.GetEffectDivideNumberPrefab();
      EffectNumberChanger manaCostChanger = CommonUITools.SpawnPrefab<EffectNumberChanger>(effectDivideNumberPrefab, battleUI.GetOverlayContainerRectTransform().transform, true);
      // The signed difference is displayed and applied as it is. For example, 8 before and 5 after
      // gives -3.
      int num = changeLifeTarget.AfterLife - changeLifeTarget.BeforeLife;
      manaCostChanger.CachedTransform.position = targetPosition;
      manaCostChanger.SetNumber(num);
      manaCostChanger.Show();
      lifeGameComponent.UpdateLifeTextByDelta(num);
    }
  }
}
