/*
 * Launches every listed ShotParam. It can first turn the whole group to face the target; then, for
 * each shot, it hides it, waits its delay, places it at the source plus its offset (mirrored for
 * the opponent) and starts its trail. Each shot runs in its own coroutine, so shots with different
 * delays fly independently.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Mana.GameComponent.Battle.Command.EffectLogic
{
    // ShotParamを管理するクラス
    // 射線に飛んでいく画像とTrailのターゲットに向かう進行方向を揃える設定
    // を行うためのクラス
    public class ShotParamManager : GameBehaviour
    {
        [SerializeField]
        private List<ShotParam> _shotParamList;
        [SerializeField]
        bool _shouldLookAtTarget;

        public void Play(Vector3 sourcePosition, Vector3 targetPosition, bool isSelfUser)
        {
            if (_shouldLookAtTarget)
            {
                Vector3 diff = targetPosition - CachedTransform.position;
                float offset = 90f;
                // Subtracting 90 from the Atan2 angle makes the group's local up axis point at the
                // target.
                float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg - offset;
                CachedTransform.eulerAngles = new Vector3(
                                        CachedTransform.rotation.x,
                                        CachedTransform.rotation.y,
                                        angle);
            }
            
            foreach (var shotParam in _shotParamList)
            {
                // Hidden first so that a delayed shot does not show before it launches.
                shotParam.CachedGameObject.SetActive(false);
                StartCoroutine(_Play(shotParam, sourcePosition, targetPosition, isSelfUser));
            }
        }

        private IEnumerator _Play(ShotParam shotParam, Vector3 sourcePosition, Vector3 targetPosition, bool isSelfUser)
        {
            yield return new WaitForSeconds(shotParam.Delay);
            shotParam.CachedGameObject.SetActive(true);

            shotParam.CachedTransform.position = sourcePosition;
            if (isSelfUser)
            {
                // The offset is added to localPosition after the world position is set, so it is
                // applied in the parent's space.
                shotParam.CachedTransform.localPosition += shotParam.InitialLocalPosition;
            }
            else
            {
                shotParam.CachedTransform.localPosition += shotParam.GetOpponentInitialLocalPosition();
            }
            
            shotParam.GetShotTrailLogic().ShowEffect(shotParam.CachedTransform, targetPosition, shotParam.ShouldLookAtTarget);
        }
    }
}
