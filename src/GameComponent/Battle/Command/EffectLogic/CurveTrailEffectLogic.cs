/*
 * Moves a trail effect from its current position to a target along a curved Catmull-Rom path
 * through one randomized waypoint, and returns the tween to the trail base class. The two
 * constructors differ only in which hit effect prefabs they pass to the base; both store the same
 * timing and curve settings.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mana.GameComponent.Battle.Command.EffectLogic
{
    public class CurveTrailEffectLogic : TrailEffectLogicBase
    {
        private float _duration;
        private Ease _easeType;
        private float _midPointAngularDegree;
        private float _midPositionRatio;

        public CurveTrailEffectLogic(string tailEffectPrefabName,
            string hitEffectPrefabName,
            BattleUI battleUI,
            float duration = 1.0f,
            Ease easeType = Ease.InQuad,
            float midPointAngularDegree = 40, // 中点の座標(targetのx座標,sourceのy座標)の角度（＊90-180°が一番値として幅を持たされるため、その1/2の90増し前後を指定）
            float midPositionRatio = 0.5f) : // 通る中点の座標をで設定するためにかける割合
        base(tailEffectPrefabName, hitEffectPrefabName, battleUI)
        {
            _duration = duration;
            _easeType = easeType;
            _midPointAngularDegree = midPointAngularDegree;
            _midPositionRatio = midPositionRatio;
        }

        public CurveTrailEffectLogic(string tailEffectPrefabName,
            string hitOnCreatureEffectPrefabName,
            string hitOnGuardianEffectPrefabName,
            BattleUI battleUI,
            float duration = 1.0f,
            Ease easeType = Ease.InQuad,
            float midPointAngularDegree = 40, // 中点の座標(targetのx座標,sourceのy座標)の角度（＊90-180°が一番値として幅を持たされるため、その1/2の90増し前後を指定）
            float midPositionRatio = 0.5f) : // 通る中点の座標をで設定するためにかける割合
            base(tailEffectPrefabName, hitOnCreatureEffectPrefabName, hitOnGuardianEffectPrefabName, battleUI)
        {
            _duration = duration;
            _easeType = easeType;
            _midPointAngularDegree = midPointAngularDegree;
            _midPositionRatio = midPositionRatio;
        }

        override protected Tweener _GetTrailTweener(Transform trailEffectTransform, Vector3 targetPosition)
        {
            Vector3 sourcePosition = trailEffectTransform.position;
            // With the default ratio of 0.5 this is the midpoint of source and target, scaled
            // about the world origin by a random factor from 0.8 to 1.2; e.g. source (0,0) and
            // target (4,2) give (2,1) times that factor.
            Vector3 midPosition = (targetPosition + sourcePosition) * _midPositionRatio * UnityEngine.Random.Range(0.8f, 1.2f);

            // ランダムで射線の位置を前後左右に反転させる（線の軌跡をランダムにするのに利用）
            float midPointDegree = (_midPointAngularDegree * Mathf.PI / 180) * UnityEngine.Random.Range(0.8f, 1.2f);
            // The angle is the degree setting in radians times 0.8 to 1.2, so 40 gives about 0.56
            // to 0.84 radians; half of the time it is negated, so the curve bends to the other
            // side.
            if (UnityEngine.Random.Range(0f, 1f) >= 0.5)
            {
                midPointDegree = midPointDegree * -1;
            }

            // 移動の軌跡を曲線にしたいので、曲線の方向を中間点から座標を取る
            List<Vector3> linearPositions = new List<Vector3>();
            // Rotates the waypoint about the world origin by that angle with the standard 2D
            // rotation; z is left at zero.
            linearPositions.Add(new Vector3(midPosition.x * Mathf.Cos(midPointDegree) - midPosition.y * Mathf.Sin(midPointDegree),
               midPosition.x * Mathf.Sin(midPointDegree) + midPosition.y * Mathf.Cos(midPointDegree)));
            linearPositions.Add(targetPosition);

            PathType pathType = PathType.CatmullRom;
            // DOPath starts from the transform's current position, so the path runs source,
            // rotated waypoint, target over _duration seconds with the chosen ease.
            return trailEffectTransform.DOPath(linearPositions.ToArray(), _duration, pathType)
                .SetEase(_easeType);
        }
    }
}
