/*
 * Gives CommonEffectSortingLayerSetter a sorting layer named after the enum member, which is
 * TapEffect, and an order set in the inspector.
 */
using System;
using UnityEngine;

namespace Mana.GameComponent.Common.UI.Tap
{
    public class TapEffectSortingLayerSetter : CommonEffectSortingLayerSetter
    {
        public enum EffectPartsSortingLayer
        {
            TapEffect,
        }

        [SerializeField] private EffectPartsSortingLayer _gachaLayer = EffectPartsSortingLayer.TapEffect;

        /// <summary>
        /// Range limits inspector input to -10000 through 10000.
        /// </summary>
        [SerializeField]
        [Range(-10000, 10000)]
        private int _orderInLayer;

        public override string GetLayerName()
        {
            return _gachaLayer.ToString();
        }

        public override int GetOrderInLayer()
        {
            return _orderInLayer;
        }
    }
}
