/*
 * Animator handler for status effects that forwards animation events to the FieldStatusAnimation
 * passed to Play: deleting the start effect, starting and deleting the loop effect, and playing a
 * field card animation. It also plays sounds. Play must be called before any event arrives, since
 * the event methods use the stored status animation without a null check.
 */
using System.Collections.Generic;
using Mana.GameComponent.Battle.UI.Field;
using Mana.GameComponent.Common.Sound;
using Mana.Library.Animation;
using UnityEngine;

namespace Mana.GameComponent.Battle.BattleAnimation{
	/// <summary>
	/// ステータス用のAnimatorHandler
	/// </summary>
	public class StatusAnimatorHandler : AnimatorHandler {
		/// <summary>
		/// ステータスアニメーション
		/// </summary>
		private FieldStatusAnimation _statusAnimation;

		/// <summary>
		/// 再生
		/// </summary>
		/// <param name="animationName">アニメーション名</param>
		/// <param name="battleUI">バトルUI</param>
		/// <param name="statusAnimation">ステータスアニメーション</param>
		/// <param name="onAnimationEnd">アニメーション終了時のコールバック</param>
		public void Play(string animationName, BattleUI battleUI, FieldStatusAnimation statusAnimation, System.Action onAnimationEnd) {
			// Stored before the base Play starts the animation, so events fired during playback
			// find it.
			_statusAnimation = statusAnimation;

			Play(animationName, onAnimationEnd);
		}

		/// <summary>
		/// 開始エフェクトを削除
		/// </summary>
		/// <param name="e">Animationイベント</param>
		public void DeleteStartEffect(AnimationEvent e) {
			_statusAnimation.DeleteStartEffect();
		}

		/// <summary>
		/// ループエフェクトを再生
		/// </summary>
		/// <param name="e">Animationイベント</param>
		public void PlayLoopEffect(AnimationEvent e) {
			_statusAnimation.PlayLoopEffect();
		}

		/// <summary>
		/// ループエフェクトを削除
		/// </summary>
		/// <param name="e">Animationイベント</param>
		public void DeleteLoopEffect(AnimationEvent e) {
			_statusAnimation.DeleteLoopEffect();
		}

		/// <summary>
		/// フィールドカードのアニメーション
		/// </summary>
		/// <param name="e">Animationイベント</param>
		public void PlayAnimation(AnimationEvent e)
		{
			var parameterList = _ParseStringParameter(e.stringParameter);
			var key = "AnimationName";

			if (!parameterList.ContainsKey(key))
				return;

			_statusAnimation.PlayFieldCardAnimation(parameterList[key]);
		}

		/// <summary>
		/// 音を再生
		/// </summary>
		/// <param name="e">Animationイベント情報</param>
		public void PlaySound(AnimationEvent e) {
			var parameterList = _ParseStringParameter(e.stringParameter);
			var key = "Sound";

			if (!parameterList.ContainsKey(key))
				return;

			GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, parameterList[key]);
		}

		/// <summary>
		/// 文字列をパースし、パラメータに分解する
		/// </summary>
		/// <param name="str">パース対象文字列</param>
		/// <returns>パラメータ一覧</returns>
		private Dictionary<string, string> _ParseStringParameter(string str) {
			// Splits the string on commas into entries and each entry on colons. An entry that
			// does not split into exactly two parts is skipped, so a value containing a colon is
			// dropped. Keys and values are trimmed and a repeated key keeps its last value, so
			// 'AnimationName: Hit, Sound:se_hit' gives AnimationName=Hit and Sound=se_hit.
			var retList = new Dictionary<string, string>();

			var stringParameters = str.Split(',');

			foreach (var param in stringParameters) {
				var paramKeyAndValue = param.Split(':');
				if (paramKeyAndValue.Length != 2) {
					continue;
				}
				var key = paramKeyAndValue[0].Trim();
				var value = paramKeyAndValue[1].Trim();

				retList[key] = value;
			}
			return retList;
		}
	}
}
