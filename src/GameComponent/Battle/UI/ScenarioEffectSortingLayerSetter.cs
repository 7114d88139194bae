/*
 * Supplies a sorting layer name and order for a scenario effect from two inspector fields,
 * overriding the two accessors of the common effect setter; the layer name returned is the
 * selected enum member's name.
 */
using Mana.GameComponent.Common.UI;
using UnityEngine;


#region Namespace Mana.GameComponent.Battle.UI

namespace Mana.GameComponent.Battle.UI
{
	public class ScenarioEffectSortingLayerSetter : CommonEffectSortingLayerSetter
	{
		public enum EffectPartsSortingLayer
		{
			ScenarioBGEffect,
			ScenarioFieldEffect,
			ScenarioBackCharacterEffect,
			ScenarioFrontCharacterEffect,
			ScenarioWindowEffect,
			ScenarioFrontEffect,
			ScenarioBGBackEffect,
			ScenarioBGFrontEffect,
		}

		[SerializeField] private EffectPartsSortingLayer _scenarioLayer;
		/// <summary>
		/// The Range attribute only limits the inspector slider to -10000..10000; the stored value
		/// is an int.
		/// </summary>
		[SerializeField, Range( -10000f, 10000f )] private int _orderInLayer;

		public override string GetLayerName()
		{
			return _scenarioLayer.ToString();
		}

		public override int GetOrderInLayer()
		{
			return _orderInLayer;
		}
	}
}

#endregion Namespace
