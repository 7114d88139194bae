/*
 * Moves this transform along a quadratic Bézier curve from where it stands to a target, starting
 * at StartDraw. The control point comes from rotating a vector from the start toward the scaled
 * midpoint by _angle degrees in the XY plane, with a random sign. Each LateUpdate advances a
 * normalized time t; when t reaches 1 it calls the callback and stops without applying that
 * frame's position.
 */
using System;
using UnityEngine;

namespace Mana.GameComponent.Common.UI
{
    /// <summary>
    /// ２次ベジェ曲線を書く
    /// ベジェ曲線の制御点は２つの対象の中心から少しずらした地点を用いる
    /// </summary>
    public class BezierCurveDrawer : GameBehaviour
    {
        [SerializeField]
        private float _speed = 1.0f;

        [SerializeField]
        private float _angle = 30.0f;

        [SerializeField]
        private float _dividingRatio = 1.0f;

        [SerializeField]
        private float acceleration;

        private Vector3 _startPosition;
        private Vector3 _endPosition;
        private Vector3 _controlPoint;
        private float _totalTime;
        private float _elapsedTime;
        private float _currentNormalizedTime;
        private Action _callback;
        private bool _isDrawEnd = true;

        public void StartDraw(Vector3 targetPosition, Action onEndDraw = null)
        {
            _startPosition = CachedTransform.position;
            _endPosition = targetPosition;

            DecideControlPoint();

            float distance = Vector3.Distance(_startPosition, _endPosition);

            // Example: distance 5 at speed 2 gives 2.5 seconds before acceleration; a zero
            // distance gives zero, so the first frame with time passing clamps t to 1.
            _totalTime = distance / _speed;
            _elapsedTime = 0;
            _currentNormalizedTime = 0;

            _callback = onEndDraw;
            _isDrawEnd = false;
        }

        /// <summary>
        /// _dividingRatio scales the midpoint itself, so ratio 1 aims at the midpoint; the rotation
        /// drops z, leaving the control point at the start's depth.
        /// </summary>
        private void DecideControlPoint()
        {
            // 開始地点から終了地点へ伸びるベクトルの中心座標
            var center = (_endPosition + _startPosition) / 2;

            // 分割位置を考慮したベクトル
            var vector = (center * _dividingRatio) - _startPosition;

            // 角度をラジアンに変換
            float radian = _angle * Mathf.Deg2Rad;

            // 0～1の乱数を発生
            float random = UnityEngine.Random.Range(0.0f, 1.0f);

            // ランダムで±をつける
            if (random >= 0.5f)
            {
                // A random draw of 0.5 or more flips the rotation, so the curve bends to either
                // side.
                radian *= -1;
            }

            _controlPoint = _startPosition + 
                new Vector3((vector.x * Mathf.Cos(radian)) - (vector.y * Mathf.Sin(radian)),
                            (vector.x * Mathf.Sin(radian)) + (vector.y * Mathf.Cos(radian)));
        }

        private void LateUpdate()
        {
            if (_isDrawEnd)
            {
                return;
            }

            float deltaTime = Time.deltaTime;
            _elapsedTime += deltaTime;
            // The acceleration term grows with elapsed time, so a positive acceleration speeds the
            // motion up as it goes.
            _currentNormalizedTime += (deltaTime + _elapsedTime * acceleration) / _totalTime;
            _currentNormalizedTime = Mathf.Clamp(_currentNormalizedTime, 0, 1);

            var position = CalculatePosition(_currentNormalizedTime);

            if (_currentNormalizedTime == 1)
            {
                if (_callback != null)
                {
                    _callback();
                }
                _isDrawEnd = true;
            }
            else
            {
                CachedTransform.position = position;
            }
        }

        private Vector3 CalculatePosition(float t)
        {
            // B(t) = (1-t)²·start + 2(1-t)t·control + t²·end; at t = 0.5 the weights are 0.25, 0.5
            // and 0.25.
            return ((1f - t) * (1f - t)) * _startPosition +
                            2f * (1f - t) * t * _controlPoint +
                                        t * t * _endPosition;
        }
    }
}
