/*
 * Applies a sorting layer and order, supplied by a subclass, to every Renderer and every Xffect
 * component under this object, including inactive ones. The same pass runs in Awake at startup and
 * in OnValidate whenever the component is edited in the Inspector. Subclasses must therefore
 * return usable values from GetLayerName and GetOrderInLayer at both times.
 */
using static Mana.Model.Config;

using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI {
    /// <summary>
    /// エフェクトのソートレイヤー設定コンポーネント
    /// </summary>
    public abstract class CommonEffectSortingLayerSetter : GameBehaviour {

        /// <summary>
        /// ソートレイヤーの名前を取得する
        /// </summary>
        /// <returns>ソートレイヤー名</returns>
        public abstract string GetLayerName();

        /// <summary>
        /// 順序値を取得する
        /// </summary>
        /// <returns>順序値</returns>
        public abstract int GetOrderInLayer();

        /// <summary>
        /// 開始時処理
        /// </summary>
        private void Awake() {
            this._SetLayer(this.CachedTransform, this.GetLayerName(), this.GetOrderInLayer());
        }

        /// <summary>
        /// インスペクタからフィールドの変更に反応する
        /// </summary>
        private void OnValidate() {
            this._SetLayer(this.CachedTransform, this.GetLayerName(), this.GetOrderInLayer());
        }

        /// <summary>
        /// 指定した階層配下のエフェクトにレイヤー設定を適用する
        /// </summary>
        /// <param name="targetTransform">ソートレイヤーを設定したいエフェクトがアタッチされているGameObjectのTransform</param>
        /// <param name="layerName">ソートレイヤー</param>
        /// <param name="orderInLayer">順序値</param>
        private void _SetLayer(Transform targetTransform, string layerName, int orderInLayer) {
            // The true argument includes inactive children, so effects that are enabled later
            // already carry the layer.
            Renderer[] renderer = targetTransform.GetComponentsInChildren<Renderer>(true);

            for(int index = 0; index < renderer.Length; index++) {
                renderer[index].sortingLayerName = layerName;
                renderer[index].sortingOrder = orderInLayer;
            }

            // Xffect components receive the same layer and order, and UseWith2DSprite is also
            // switched on for each.
            Xft.XffectComponent[] xffectComponents = targetTransform.GetComponentsInChildren<Xft.XffectComponent>(true);

            for(int index = 0; index < xffectComponents.Length; index++) {
                xffectComponents[index].UseWith2DSprite = true;
                xffectComponents[index].SortingLayerName = layerName;
                xffectComponents[index].SortingOrder = orderInLayer;
            }
        }
    }
}
