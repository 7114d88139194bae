/*
 * Builds the DOTween sequence that flies a shot effect to its target along a curved path through
 * one randomized waypoint, and can also turn it about z to face the target. The base class plays
 * the sequence and reports completion.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mana.GameComponent.Battle.Command.EffectLogic
{
    public class ShotCurveTrailEffectLogic : ShotTrailEffectLogicBase
    {
        private float _duration;
        private Ease _easeType;
        private float _midPointAngularDegree;
        private float _midPositionRatio;

        public ShotCurveTrailEffectLogic(float duration = 1.0f,
            Ease easeType = Ease.InQuad,
            float midPointAngularDegree = 40, // 中点の座標(targetのx座標,sourceのy座標)の角度（＊90-180°が一番値として幅を持たされるため、その1/2の90増し前後を指定）
            float midPositionRatio = 0.5f) : // 通る中点の座標をで設定するためにかける割合
            base()
        {
            _duration = duration;
            _easeType = easeType;
            _midPointAngularDegree = midPointAngularDegree;
            _midPositionRatio = midPositionRatio;
        }

        override protected Sequence _GetTrailSequence(Transform shotEffectTransform, Vector3 targetPosition, bool shouldLookAtTarget)
        {
            Sequence sequence = DOTween.Sequence();

            Vector3 sourcePosition = shotEffectTransform.position;
            // With the default ratio of 0.5 this is the source-target midpoint, scaled about the
            // world origin by a random factor from 0.8 to 1.2.
            Vector3 midPosition = (targetPosition + sourcePosition) * _midPositionRatio * UnityEngine.Random.Range(0.8f, 1.2f);

            // ランダムで射線の位置を前後左右に反転させる（線の軌跡をランダムにするのに利用）
            float midPointDegree = (_midPointAngularDegree * Mathf.PI / 180) * UnityEngine.Random.Range(0.8f, 1.2f);
            // Half of the time the angle is negated, so the bend alternates between sides.
            if (UnityEngine.Random.Range(0f, 1f) >= 0.5)
            {
                midPointDegree = midPointDegree * -1;
            }

            // 移動の軌跡を曲線にしたいので、曲線の方向を中間点から座標を取る
            List<Vector3> linearPositions = new List<Vector3>();
            // Standard 2D rotation of the waypoint about the origin; z becomes zero.
            linearPositions.Add(new Vector3(midPosition.x * Mathf.Cos(midPointDegree) - midPosition.y * Mathf.Sin(midPointDegree),
               midPosition.x * Mathf.Sin(midPointDegree) + midPosition.y * Mathf.Cos(midPointDegree)));
            linearPositions.Add(targetPosition);

            PathType pathType = PathType.CatmullRom;
            // SetLookAt keeps the transform pointed at the fixed target position while it moves
            // through source, waypoint and target.
            Tweener lookAtTargetTweener = shotEffectTransform.DOPath(linearPositions.ToArray(), _duration, pathType)
                .SetLookAt(targetPosition)
                .SetEase(_easeType);
            sequence.Insert(0, lookAtTargetTweener);

            if (shouldLookAtTarget)
            {
                Vector3 diff = targetPosition - shotEffectTransform.position;
                float offset = 90f;
                // Atan2 gives the direction's angle from +x, and subtracting 90 makes the local up
                // axis face it; e.g. a target straight to the right gives −90.
                float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg - offset;
                Tweener rotationTweener = shotEffectTransform.DORotate(new Vector3(0f, 0f, angle), _duration, RotateMode.Fast)
                    .SetEase(_easeType);

                // Both tweens are inserted at time 0, so the movement and the rotation run
                // together over _duration.
                sequence.Insert(0, rotationTweener);
            }

            return sequence;
        }
    }
}
