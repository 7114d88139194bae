/*
 * Spawns the draw-penalty black-hole effects: one effect that depends on the side goes under
 * _effectParentTransform, and one shared effect goes under this object's own transform.
 */
using TeldaRel;

using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.Library.Animation;
using Mana.Resource;

using UnityEngine;

namespace Mana.GameComponent.Battle.UI.Hand
{
    public class DrawPenalty : GameBehaviour
    {
        [SerializeField]
        private Transform _effectParentTransform;

        [SerializeField]
        private AnimatorHandler _animatorHandler;
        public AnimatorHandler AnimatorHandler
        {
            get
            {
                return _animatorHandler;
            }
        }

        /// <summary>
        /// isSelf picks the self or opponent effect prefab; the shared effect is spawned in both
        /// cases, so each call adds two new objects.
        /// </summary>
        public void Initialize(bool isSelf)
        {
            if (isSelf)
            {
                // 自分のブラックホール
                string uiEffectNameSelf = "EffectBlackholeSelf";
                GameObject uiEffectPrefabSelf = ResourceManager.Instance.LoadPrefab(
                    ResourceManager.PrefabType.UIEffect,
                    "DrawPenalty/" + uiEffectNameSelf, false);
                GameObject uiEffectObjectSelf = CommonUITools.SpawnPrefab(uiEffectPrefabSelf, _effectParentTransform);
                // Each instance is renamed to its prefab name, so it can be found by that name in
                // the hierarchy.
                uiEffectObjectSelf.name = uiEffectNameSelf;
            }
            else
            {
                // 相手のブラックホール
                string uiEffectNameOpponent = "EffectBlackholeOpponent";
                GameObject uiEffectPrefabOpponent = ResourceManager.Instance.LoadPrefab(
                    ResourceManager.PrefabType.UIEffect,
                    "DrawPenalty/" + uiEffectNameOpponent, false);
                GameObject uiEffectObjectOpponent = CommonUITools.SpawnPrefab(uiEffectPrefabOpponent, _effectParentTransform);
                uiEffectObjectOpponent.name = uiEffectNameOpponent;
            }

            // 共通のブラックホール
            string uiEffectName = "EffectBlackhole";
            GameObject uiEffectPrefab = ResourceManager.Instance.LoadPrefab(
                ResourceManager.PrefabType.UIEffect,
                "DrawPenalty/" + uiEffectName, false);
            // Unlike the effect that depends on the side, this one is parented to CachedTransform
            // rather than _effectParentTransform.
            GameObject uiEffectObject = CommonUITools.SpawnPrefab(uiEffectPrefab, CachedTransform);
            uiEffectObject.name = uiEffectName;
        }
    }
}
