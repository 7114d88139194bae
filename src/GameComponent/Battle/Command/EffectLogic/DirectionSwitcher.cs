/*
 * Mirrors an effect horizontally when it is told it is at the configured column edge. It negates
 * the x scale of its own transform and the x of each child effect layer's velocity axis and emit
 * point. A call with any other edge does nothing.
 */
using Mana.GameComponent.Battle.UI;
using UnityEngine;

namespace Mana.GameComponent.Battle.Command.EffectLogic
{
	// gameobjectのscaleXとXのvelocity,emitPointの向きを、特定の位置にいるときに反転させるアニメーション
	// ※targetColumnEndType == invalidの場合は一度も反転されない
	public class DirectionSwitcher : GameBehaviour
	{
		[SerializeField]
		[Tooltip("右端、左端どちらにいるときにscaleXを反転させるか")]
		private EffectPositionMarker.ColumnEdgeType _targetColumnEdgeType;

		public void SwitchDirectionX(EffectPositionMarker.ColumnEdgeType columnEdgeType)
		{
			// Each matching call flips the effect again, so two calls with the same edge restore
			// the original direction.
			if (columnEdgeType == _targetColumnEdgeType) {
				_SwitchTransformDirection ();
				_SwitchXffectDirection ();
			}
		}

		private void _SwitchTransformDirection () {
			Vector3 localScale = CachedTransform.localScale;
			CachedTransform.localScale = new Vector3 (-1 * localScale.x, localScale.y, localScale.z);
		}

		private void _SwitchXffectDirection () {
			// GetComponentsInChildren also returns layers on this object itself, so those are
			// flipped too.
			Xft.EffectLayer[] effectLayers = GetComponentsInChildren<Xft.EffectLayer> ();
			foreach (var effectLayer in effectLayers) {
				Vector3 velocityAxis = effectLayer.OriVelocityAxis;
				Vector3 emitPoint = effectLayer.EmitPoint;
				effectLayer.OriVelocityAxis = new Vector3 (-1 * velocityAxis.x, velocityAxis.y, velocityAxis.z);
				effectLayer.EmitPoint = new Vector3 (-1 * emitPoint.x, emitPoint.y, emitPoint.z);
			}
		}
	}
}
