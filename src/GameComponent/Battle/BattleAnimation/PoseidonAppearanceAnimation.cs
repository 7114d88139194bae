/*
 * Raises OnOtherAnimationStart when StartOtherAnimation is called, and the empty starting handler
 * keeps the event non-null.
 */
using System;
using UnityEngine;

namespace Mana.GameComponent.Battle.BattleAnimation {
	public class PoseidonAppearanceAnimation : MonoBehaviour {
		public event Action OnOtherAnimationStart = () => { };
		
		public void StartOtherAnimation() {
			OnOtherAnimationStart();
		}
	}
}
