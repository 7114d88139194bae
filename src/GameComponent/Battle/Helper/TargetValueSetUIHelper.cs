/*
 * Walks a TargetValueSet's guardian and unit entries and hands each one, paired with its on-screen
 * life component, to a callback.
 */
using System;
using UnityEngine;
using Mana.GameComponent.Battle.Controller;
using Mana.GameComponent.Battle.UI.Field;
using Mana.GameComponent.Battle.UI.Guardian;
using Mana.GameComponent.Battle.UI;
using Mana.Model.Battle;

namespace Mana.GameComponent.Battle.Helper
{
	public class TargetValueSetUIHelper
	{
		private TargetValueSet _targetValueSet;
		private BattleUI _battleUI;

		public TargetValueSetUIHelper(TargetValueSet targetValueSet, BattleUI battleUI)
		{
			_targetValueSet = targetValueSet;
			_battleUI = battleUI;
		}

		/// <summary>
		/// Guardians are visited before units. Each component is looked up through BattleUI at call
		/// time: guardians by user id, units by user id plus field index.
		/// </summary>
		public void ForEachLifeGameComponent(Action<ILifeGameComponent, TargetValue> callback)
		{
			_targetValueSet.GuardianTargetValueList.ForEach((TargetValue targetValue) =>
				{
					callback(_battleUI.GetGuardianController().GetFieldGuardianByUserId(targetValue.userId), targetValue);
				}
			);
			_targetValueSet.UnitTargetValueList.ForEach((TargetValue targetValue) =>
				{
					callback(_battleUI.GetFieldCardController().GetFieldCardByUserIdAndFieldIndex(targetValue.userId, targetValue.fieldIndex), targetValue);
				}
			);
		}
	}
}
