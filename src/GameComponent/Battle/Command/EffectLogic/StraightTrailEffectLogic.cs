/*
 * Supplies the movement tween for a trail effect that flies to its target in a straight line. The
 * base class receives the trail and hit prefab names, with one shared hit prefab or separate
 * creature and guardian ones; this class only builds the move. The move lasts _duration seconds
 * with the chosen easing, which defaults to one second with InQuad.
 */
using DG.Tweening;
using Mana.GameComponent.Battle.BattleAnimation;
using UnityEngine;

namespace Mana.GameComponent.Battle.Command.EffectLogic
{
	/// <summary>
	/// 直線でターゲットへ飛んでいき、当たるとエフェクトを出す攻撃用軌跡エフェクトを演出するクラス
	/// </summary>
	public class StraightTrailEffectLogic : TrailEffectLogicBase
	{
		private float _duration;
		private Ease _easeType;

		/// <param name="duration">秒</param>
		public StraightTrailEffectLogic(string tailEffectPrefabName, string hitEffectPrefabName, BattleUI battleUI, float duration = 1f, Ease easeType = DG.Tweening.Ease.InQuad) : base(tailEffectPrefabName, hitEffectPrefabName, battleUI)
		{
			_duration = duration;
			_easeType = easeType;
		}

		/// <param name="duration">秒</param>
		public StraightTrailEffectLogic(string tailEffectPrefabName, string hitOnCreatureEffectPrefabName, string hitOnGuardianEffectPrefabName, BattleUI battleUI, float duration = 1f, Ease easeType = DG.Tweening.Ease.InQuad) : base(tailEffectPrefabName, hitOnCreatureEffectPrefabName, hitOnGuardianEffectPrefabName, battleUI)
		{
			_duration = duration;
			_easeType = easeType;
		}

		protected override Tweener _GetTrailTweener(Transform trailEffectTransform, Vector3 targetPosition)
		{
			// DOMove tweens the world position from wherever the transform is now, so with the
			// defaults the trail covers the full distance in 1 second, starting slowly and
			// speeding up under InQuad.
			return trailEffectTransform.DOMove(targetPosition, _duration).SetEase(_easeType);
		}
	}
}
