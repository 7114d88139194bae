/*
 * Collects every XffectComponent under this object once, in Awake, and then resets, restarts,
 * stops emitting or smoothly stops all of them together.
 */
using System.Linq;
using UnityEngine;
using Xft;
using System.Collections.Generic;

namespace Mana.GameComponent.Common.UI {
    /// <summary>
    /// Xffect制御用のクラス
    /// エフェクト単位で呼ぶのではなく、画面単位で呼ぶ
    /// </summary>
    public class XffectHelper : GameBehaviour {
        private List<XffectComponent> _xffectComponentList = new List<XffectComponent>();

        private void Awake() {
            // Passing true includes inactive children, so effects that start disabled are still
            // controlled later.
            _xffectComponentList = GetComponentsInChildren<XffectComponent>(true).ToList();
        }

        /// <summary>
        /// Reset runs before activation, so each effect starts fresh when its GameObject is
        /// enabled.
        /// </summary>
        public void RestartEffect() {
            ResetEffect();
            _xffectComponentList.ForEach((xffect) => {
                xffect.gameObject.SetActive(true);
            });
        }

        public void ResetEffect() {
            _xffectComponentList.ForEach((xffect) => {
                xffect.Reset();
            });
        }

        public void StopEmit() {
            _xffectComponentList.ForEach((xffect) => {
                xffect.StopEmit();
            });
        }

        public void StopSmoothly(float fadeTime) {
            _xffectComponentList.ForEach((xffect) => {
                xffect.StopSmoothly(fadeTime);
            });
        }
    }
}
