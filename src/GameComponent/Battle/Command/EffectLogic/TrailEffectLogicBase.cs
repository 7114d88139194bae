/*
 * Shows a trail effect between two positions. A trail prefab is spawned at the source, and a tween
 * supplied by the subclass moves it toward the target. When the tween completes, a hit prefab is
 * spawned at the target and its particles are rotated to match the direction of travel. The
 * constructor loads the prefabs and finds the overlay parent once, and every ShowEffect call on
 * the instance reuses them; each call gets its own trail object and completion closure.
 */
using DG.Tweening;
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Common.UI;
using Mana.Resource;
using System;
using UnityEngine;

namespace Mana.GameComponent.Battle.Command.EffectLogic
{
    /// <summary>
    /// 跡エフェクト共通機能
    /// </summary>
    public abstract class TrailEffectLogicBase
    {
        private GameObject _trailEffectPrefab;
        private GameObject _hitOnCreatureEffectPrefab;
        private GameObject _hitOnGuardianEffectPrefab;
        private Transform _parentTransform;
        private BattleUI _battleUI;

        /// <summary>
        /// 線を動かすTweenerを作る。
        /// </summary>
        protected abstract Tweener _GetTrailTweener(Transform trailEffectTransform, Vector3 targetPosition);

        /// <summary>
        /// With only two names, the same hit prefab is used for both creature and guardian hits.
        /// </summary>
        public TrailEffectLogicBase(string tailEffectPrefabName, string hitEffectPrefabName, BattleUI battleUI) : this(tailEffectPrefabName, hitEffectPrefabName, hitEffectPrefabName, battleUI) { }

        public TrailEffectLogicBase(string tailEffectPrefabName, string hitOnCreatureEffectPrefabName, string hitOnGuardianEffectPrefabName, BattleUI battleUI)
        {
            _battleUI = battleUI;
            _trailEffectPrefab = ResourceManager.Instance.LoadFromLocal<GameObject>("Prefabs/BattleScene/Effect/Trail/" + tailEffectPrefabName);
            _hitOnCreatureEffectPrefab = ResourceManager.Instance.LoadFromLocal<GameObject>("Prefabs/BattleScene/Effect/Trail/" + hitOnCreatureEffectPrefabName);
            _hitOnGuardianEffectPrefab = ResourceManager.Instance.LoadFromLocal<GameObject>("Prefabs/BattleScene/Effect/Trail/" + hitOnGuardianEffectPrefabName);

            // Every trail and hit object spawned by ShowEffect is parented to this overlay
            // container transform.
            _parentTransform = _battleUI.GetOverlayContainerRectTransform().transform;
        }
        
        /// <summary>
        /// 軌跡エフェクトとヒットエフェクトを表示
        /// </summary>
        public void ShowEffect(Vector3 sourcePosition, Vector3 targetPosition, LifeGameComponentType lifeGameComponentType = default(LifeGameComponentType), bool isAutoDestroyTrail = true, Action onFinished = null)
        {
            var trailEffectTransform = CommonUITools.SpawnPrefab<Transform>(_trailEffectPrefab, _parentTransform, true);
            trailEffectTransform.position = sourcePosition;

            // This runs only from the OnComplete callback of the tween returned by
            // _GetTrailTweener. If that tween is killed without completing, no hit effect is
            // spawned and onFinished is not called.
            Action onComplete = () =>
            {
                if (isAutoDestroyTrail)
                {
                    UnityEngine.Object.Destroy(trailEffectTransform.gameObject);
                }

                Transform hitEffectTransform = null;
                // Only Unit and Guardian have hit prefabs. Any other value throws inside the tween
                // callback, after the trail has already been destroyed and before onFinished runs.
                switch (lifeGameComponentType)
                {
                    case LifeGameComponentType.Unit:
                        hitEffectTransform = CommonUITools.SpawnPrefab<Transform>(_hitOnCreatureEffectPrefab, _parentTransform, true);
                        break;
                    case LifeGameComponentType.Guardian:
                        hitEffectTransform = CommonUITools.SpawnPrefab<Transform>(_hitOnGuardianEffectPrefab, _parentTransform, true);
                        break;
                    default:
                        throw new NotImplementedException(lifeGameComponentType + " is not implemented");
                }

                hitEffectTransform.position = targetPosition;

                // Every particle system under the hit object gets the same start rotation, so the
                // whole hit effect turns together.
                var particles = hitEffectTransform.GetComponentsInChildren<ParticleSystem>();
                var radian = _GetRadian(sourcePosition, targetPosition);
                foreach (var ps in particles)
                {
                    ps.startRotation = radian;
                }

                if (onFinished != null)
                {
                    onFinished();
                }
            };

            _GetTrailTweener(trailEffectTransform, targetPosition).
                OnComplete(() => onComplete());
        }

        /// <summary>
        /// Measures the angle between straight up and the source-to-target direction, flips its
        /// sign when the target lies to the left, then scales it by the constant below.
        /// Vector2.Angle gives an unsigned value in degrees, so a target directly left gives 90,
        /// which becomes -90 before scaling; a target directly right stays 90.
        /// </summary>
        private float _GetRadian(Vector3 sourcePosition, Vector3 targetPosition)
        {
            //上を向くのに必要な角度差を求める。ビューの回転方向に対して逆回りに計算する。
            float angle = Vector2.Angle(new Vector2(0, 1), targetPosition - sourcePosition);
            if (sourcePosition.x > targetPosition.x)
            {
                angle *= -1;
            }

            return angle * 0.0174532922165442f;
        }
    }
}
