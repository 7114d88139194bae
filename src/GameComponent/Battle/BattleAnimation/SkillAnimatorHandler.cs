/*
 * Battle animator handler for skill effects. Initialize stores the command source, its targets and
 * two callbacks, and animation events then call into them. OnNextAction and OnNextEffect forward
 * the event to those callbacks, PlayAnimation plays a named animation on either the source or
 * every target, and PlaySound plays a sound effect. The parameter-driven methods read the event's
 * string parameter and return silently when a key is missing.
 */
using System;
using Mana.GameComponent.Common.Sound;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;
using UnityEngine;

namespace Mana.GameComponent.Battle.BattleAnimation{
	/// <summary>
	/// スキル用のAnimatorHandler
	/// </summary>
	public class SkillAnimatorHandler : BattleAnimatorHandler {
		/// <summary>
		/// Parsed by name from the Target parameter of an animation event, so the event text must
		/// read Source or Destination exactly.
		/// </summary>
		private enum AnimationTargetType : byte {
			Source,         // 発動者
			Destination     // 対象
		}
		
		/// <summary>
		/// 対象の値のセット
		/// </summary>
		private TargetValueSet _targetValueSet;

		/// <summary>
		/// コマンドの発生源
		/// </summary>
		private ViewCommandSource _commandSource;

		/// <summary>
		/// 次のアクション
		/// </summary>
		private Action<AnimationEvent> _onNextAction = _ => { };

		/// <summary>
		/// 次のエフェクト
		/// </summary>
		private Action<AnimationEvent> _onNextEffect = _ => { };

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="battleUI">バトルUI</param>
		/// <param name="commandSource">コマンド発生源</param>
		/// <param name="targetValueSet">対象のセット</param>
		/// <param name="onNextAction">次のアクション</param>
		/// <param name="onNextEffect">次のエフェクト</param>
		public void Initialize(BattleUI battleUI, ViewCommandSource commandSource, TargetValueSet targetValueSet, Action<AnimationEvent> onNextAction, Action<AnimationEvent> onNextEffect) {
			// Sets _battleUI through the base Initialize. PlayAnimation and the source lookups
			// below use it without their own null check.
			Initialize(battleUI);

			_commandSource = commandSource;
			_targetValueSet = targetValueSet;

			// A null callback leaves the no-op default in place, so OnNextAction and OnNextEffect
			// can always call through without a null check.
			if (onNextAction != null) {
				_onNextAction = onNextAction;
			}

			if (onNextEffect != null) {
				_onNextEffect = onNextEffect;
			}
		}

		/// <summary>
		/// 次のアクションの入り口
		/// </summary>
		/// <param name="e">Animationイベント情報</param>
		public void OnNextAction(AnimationEvent e) {
			_onNextAction(e);
		}

		/// <summary>
		/// 次のエフェクトの入り口
		/// </summary>
		/// <param name="e">Animationイベント情報</param>
		public void OnNextEffect(AnimationEvent e) {
			_onNextEffect(e);
		}

		/// <summary>
		/// 対象のアニメーションを再生
		/// </summary>
		/// <param name="e">Animationイベント情報</param>
		public void PlayAnimation(AnimationEvent e) {
			var parameterList = _ParseStringParameter(e.stringParameter);

			if (!parameterList.ContainsKey("Target")) {
				return;
			}
			// Enum.Parse is case-sensitive and also accepts a numeric string. For example,
			// Target:5 parses to an undefined value and reaches the default branch, which throws,
			// while an unknown name makes Enum.Parse itself throw.
			var animationTargetType = (AnimationTargetType)Enum.Parse(typeof(AnimationTargetType), parameterList["Target"]);

			if (!parameterList.ContainsKey("AnimationName")) {
				return;
			}
			var animationName = parameterList["AnimationName"];

			switch (animationTargetType) {
			case AnimationTargetType.Source:
				_PlaySourceAnimation(animationName);
				break;
			case AnimationTargetType.Destination:
				_PlayDestinationAnimation(animationName);
				break;
			default:
				throw new NotImplementedException("Unexpected AnimationTargetType:" + animationTargetType);
			}
		}

		/// <summary>
		/// 音を再生
		/// </summary>
		/// <param name="e">Animationイベント情報</param>
		public void PlaySound(AnimationEvent e) {
			var parameterList = _ParseStringParameter(e.stringParameter);
			
			if (!parameterList.ContainsKey("Sound")) {
				return;
			}
			
			// The Sound value is used as the sound name in the common sound-effect bank.
			GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, parameterList["Sound"]);
		}

		/// <summary>
		/// 発生元の陣営IDを取得
		/// </summary>
		/// <returns>陣営ID</returns>
		private uint _GetSourceAllianceId() {
			// UserCard and Player sources both read the alliance from the source's card info. A
			// GuardianPower source looks it up on the field guardian for the source user, and any
			// other type throws.
			switch (_commandSource.sourceType) {
			case ViewCommandSource.SourceType.UserCard:
				return _commandSource.cardInfo.AllianceId;
			case ViewCommandSource.SourceType.Player:
				return _commandSource.cardInfo.AllianceId;
			case ViewCommandSource.SourceType.GuardianPower:
				return _battleUI.GetGuardianController().GetFieldGuardianByUserId(_commandSource.userId).GetGuardianModel().AllianceId;
			default:
				throw new NotImplementedException("挙動が未定義のコマンドソースです: " + _commandSource.sourceType);
			}
		}

		/// <summary>
		/// コマンド発生元のアニメーションを再生
		/// </summary>
		/// <param name="animationName">アニメーション名</param>
		private void _PlaySourceAnimation(string animationName) {
			// Only UserCard sources, meaning the field card at the source's user and field index,
			// and Player sources, meaning that user's field guardian, are handled. Any other type
			// throws, GuardianPower included.
			switch (_commandSource.sourceType) {
			case ViewCommandSource.SourceType.UserCard:
				var fieldCardController = _battleUI.GetFieldCardController();
				var fieldCard = fieldCardController.GetFieldCardByUserIdAndFieldIndex(_commandSource.userId, _commandSource.fieldIndex);
				fieldCard.PlayAnimation(animationName);
				break;
			case ViewCommandSource.SourceType.Player:
				var guardianController = _battleUI.GetGuardianController();
				var fieldGuardian = guardianController.GetFieldGuardianByUserId(_commandSource.userId);
				fieldGuardian.PlayAnimation(animationName);
				break;
			default:
				throw new NotImplementedException("Unexpected SourceType:" + _commandSource.sourceType);
			}
		}

		/// <summary>
		/// 対象のアニメーションを再生
		/// </summary>
		/// <param name="animationName">アニメーション名</param>
		private void _PlayDestinationAnimation(string animationName) {
			// Plays the same animation on every unit target and then on every guardian target, and
			// an empty target list plays nothing there.
			var fieldCardController = _battleUI.GetFieldCardController();
			_targetValueSet.UnitTargetValueList.ForEach(targetValue => {
				var fieldCard = fieldCardController.GetFieldCardByUserIdAndFieldIndex(targetValue.userId, targetValue.fieldIndex);
				fieldCard.PlayAnimation(animationName);
			});

			var guardianController = _battleUI.GetGuardianController();
			_targetValueSet.GuardianTargetValueList.ForEach(targetValue => {
				var fieldGuardian = guardianController.GetFieldGuardianByUserId(targetValue.userId);
				fieldGuardian.PlayAnimation(animationName);
			});
		}
	}
}
