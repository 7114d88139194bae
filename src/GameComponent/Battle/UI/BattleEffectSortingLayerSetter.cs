/*
 * Supplies the effect sorting setter with a layer name and an order set in the inspector; the
 * layer defaults to EffectField and the order is limited to plus or minus 10000.
 */
using Mana.GameComponent.Common.UI;
using UnityEngine;

namespace Mana.GameComponent.Battle.UI
{
    public class BattleEffectSortingLayerSetter : CommonEffectSortingLayerSetter
    {
        [SerializeField, SortingLayer]
        string _layerName = "EffectField";
        [SerializeField, Range(-10000, 10000)]
        int _orderInLayer;

        public override string GetLayerName()
        {
            return _layerName;
        }

        public override int GetOrderInLayer()
        {
            return _orderInLayer;
        }
    }
}
