/*
 * Exposes a per-prefab delay, set in the inspector, as a read-only value for code that controls
 * effects one by one.
 */
using UnityEngine;

namespace Mana.GameComponent.Battle.Command.EffectLogic
{
	// プレハブに設定し、エフェクトを個別に制御する際に利用するクラス
	public class EffectPlayInfo : GameBehaviour
	{
		[SerializeField]
		private float _displayValueDelay;

		public float DisplayValueDelay {
			get {
				return _displayValueDelay;
			}
		}
	}
}
