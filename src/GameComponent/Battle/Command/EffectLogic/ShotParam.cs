/*
 * Holds the inspector settings for one shot object: path type, duration, ease, start delay, start
 * offset, facing flag and per-axis mirroring for the opponent's side. ShotParamManager reads these
 * to time and place the shot, and GetShotTrailLogic turns the type, duration and ease into a trail
 * logic object.
 */
using DG.Tweening;
using UnityEngine;

namespace Mana.GameComponent.Battle.Command.EffectLogic
{
    // プレハブに設定し、エフェクトを個別に制御する際に利用するクラス
    public class ShotParam : GameBehaviour
    {
        [SerializeField]
        private ShotTrailType _shotTrailType;
        public ShotTrailType ShotTrailType
        {
            get
            {
                return _shotTrailType;
            }
        }

        [SerializeField]
        private float _duration = 1.0f;
        public float Duration
        {
            get
            {
                return _duration;
            }
        }

        [SerializeField]
        private Ease _easeType = Ease.InQuad;
        public Ease EaseType
        {
            get
            {
                return _easeType;
            }
        }

        [SerializeField]
        private float _delay;
        public float Delay
        {
            get
            {
                return _delay;
            }
        }

        [SerializeField]
        [Tooltip("Shotの発生位置")]
        private Vector3 _initialLocalPosition = Vector3.zero;
        public Vector3 InitialLocalPosition
        {
            get
            {
                return _initialLocalPosition;
            }
        }

        [SerializeField]
        [Tooltip("ターゲットとなるオブジェクトの方を向いてShotを飛ばすかどうか")]
        private bool _shouldLookAtTarget;
        public bool ShouldLookAtTarget
        {
            get
            {
                return _shouldLookAtTarget;
            }
        }

        [SerializeField]
        [Tooltip("Shotの発生位置をずらしたときに敵側で反転させるかどうか")]
        private bool _reversibleX = true;
        [SerializeField]
        [Tooltip("Shotの発生位置をずらしたときに敵側で反転させるかどうか")]
        private bool _reversibleY = true;
        [SerializeField]
        [Tooltip("Shotの発生位置をずらしたときに敵側で反転させるかどうか")]
        private bool _reversibleZ = true;

        /// <summary>
        /// Returns a new logic object on every call; the curve logic gets its default angle of 40
        /// and ratio of 0.5.
        /// </summary>
        public ShotTrailEffectLogicBase GetShotTrailLogic()
        {
            switch (ShotTrailType)
            {
                case ShotTrailType.Straight:
                    return new ShotStraightTrailEffectLogic(Duration, EaseType);
                case ShotTrailType.Curve:
                    return new ShotCurveTrailEffectLogic(Duration, EaseType);
                default:
                    // Any trail type other than Straight or Curve throws.
                    throw new System.NotImplementedException(ShotTrailType.ToString());
            }
        }

        // 相手のuserから表示をする場合のinitialLocalPositionを取得する
        public Vector3 GetOpponentInitialLocalPosition()
        {
            // Example: offset (10, 5, 0) with all flags on becomes (−10, −5, 0); with _reversibleY
            // off it becomes (−10, 5, 0).
            float x = InitialLocalPosition.x;
            if (_reversibleX)
            {
                x *= -1;
            }
            float y = InitialLocalPosition.y;
            if (_reversibleY)
            {
                y *= -1;
            }
            float z = InitialLocalPosition.z;
            if (_reversibleZ)
            {
                z *= -1;
            }

            return new Vector3(x, y, z);
        }
    }
}
