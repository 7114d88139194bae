using Mana.GameComponent.Common.UI;
using UnityEngine;

namespace Mana.GameComponent.Battle.UI
{
    /// <summary>
    /// パーティクルやアニメーションの Sorting Layer の設定を行うクラス
    /// </summary>
    public class GachaEffectSortingLayerSetter : CommonEffectSortingLayerSetter
    {
        /// <summary>Sorting Layer</summary>
        [SerializeField]
        private EffectPartsSortingLayer _gachaLayer;

        /// <summary>Order in Layer</summary>
        [SerializeField]
        [Range(-10000, 10000)]
        private int _orderInLayer;

        /// <summary>
        /// Sorting Layer の種類
        /// </summary>
        public enum EffectPartsSortingLayer
        {
            /// <summary>ガチャ時背景シーン</summary>
            GachaBG,

            /// <summary>ガチャ時背景UI上エフェクト</summary>
            GachaBGEffect,

            /// <summary>ガチャ時ガチャポイント</summary>
            GachaField,

            /// <summary>ガチャ時カード裏面エフェクト</summary>
            GachaCardBackEffect,

            /// <summary>ガチャ時カード裏面</summary>
            GachaCard,

            /// <summary>ガチャ時カード裏面上エフェクト</summary>
            GachaCardEffect,
        }

        /// <summary>
        /// Sorting Layer を取得
        /// </summary>
        /// <returns>Sorting Layer</returns>
        public override string GetLayerName()
        {
            // The enum member name is used as the sorting layer name, so renaming a member must
            // match a sorting layer with that name.
            return _gachaLayer.ToString();
        }

        /// <summary>
        /// Order in Layer を取得
        /// </summary>
        /// <returns>Order in Layer</returns>
        public override int GetOrderInLayer()
        {
            // The inspector limits this value to -10000 through 10000.
            return _orderInLayer;
        }
    }
}
