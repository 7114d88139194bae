/*
 * Plays the visible side of a passive ability update on a user card. First it starts the
 * pre-activation skill animations and waits for all of them, up to a time cap. For cards that are
 * not terrain, it then plays a start status effect for each activated sub-skill and an end effect
 * for each deactivated one, followed by the power and life change. Two counters, shared with the
 * start-effect callbacks, track how many effects have reached their loop, and the coroutine ends
 * only when the counters match or the cap is hit. The field card must be looked up before any
 * per-card step, because every later step acts on it.
 */
using Mana.GameComponent.Battle.Command.EffectLogic;
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.Sound;
using Mana.Library.Animation;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;
using Mana.Model.Battle.Skill;
using Mana.Model.MasterData;
using Mana.Model.SkillAnimation;
using Mana.Repository.MasterData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mana.GameComponent.Battle.Command.Effect
{
	// ユーザーカードのパッシブ能力更新時に表示するエフェクト
	public class UpdateUserCardPassiveAbilityEffectCommand : UpdatePassiveAbilityEffectCommandBase
	{
		/// <summary>
		/// Time cap in seconds for each of the two waits in ViewExecute; once it is passed, that
		/// wait is ended by force.
		/// </summary>
		private const float _MAX_ANIMATION_DURATION = 10.0f;
		/// <summary>
		/// Seconds to pause after one status effect reaches its loop, before the next sub-skill's
		/// effect starts.
		/// </summary>
		private const float _EFFECT_WAITING_DURATION = 0.3f;

		private UpdateUserCardPassiveAbilityCommandResultData _resultData;

		public UpdateUserCardPassiveAbilityEffectCommand (LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
		{
			_resultData = (UpdateUserCardPassiveAbilityCommandResultData)resultData;
		}

		public override IEnumerator ViewExecute ()
		{
			List<AnimationResult> animationResultList = new List<AnimationResult> ();

			// スキルアニメーションを発生
			_resultData.activatedAbilitySubSkillList
				.Where (subSkill => subSkill.HasValidPreActivatePassiveAbilityAnimationID ())
				.ToList ()
				.ForEach (subSkill => {
					// All these animations start in the same frame; each result is completed by
					// its view's first onNextAction event.
					animationResultList.Add (_PlaySkillAnimation (subSkill.preActivatePassiveAbilityAnimationID));
				});

			// スキルアニメーションが終わるまで待つ
			{
				float elapsedTime = 0;
				while (animationResultList.Any (animationResult => !animationResult.IsDone)) {
					elapsedTime += Time.deltaTime;

					// いつまで経っても終わらない場合は、強制終了する
					if (elapsedTime >= _MAX_ANIMATION_DURATION) {
						// Forcing Done makes the loop condition false, so the loop exits on the
						// next check; the IsDone guard in _PlaySkillAnimation stops a late event
						// from completing a result twice.
						animationResultList.ForEach (animationResult => animationResult.Done ());
					}

					yield return null;
				}
			}
			// ここから下の処理はエフェクトの種類に応じて変える
			if (_commandSource.cardInfo.IsTerrain ()) {
				// 地形カードの場合は何もしない
				yield break;
			}

			// どのエリアのカードに対しても対象になる場合を考慮し、
			// ユーザーカードベースでゾーンを検索する
			var fieldCardController = _battleUI.GetFieldCardController ();
			// The result is stored in the inherited _fieldCard, which every step below and
			// _PlayChangeParameter rely on.
			_fieldCard = fieldCardController.GetFieldCardByUserIdAndFieldIndex (_commandSource.userId, _commandSource.fieldIndex);

			int playedStartEffectNum = 0; // 再生した起動エフェクトの数
			int playedLoopEffectNum = 0; // 再生したループエフェクトの数

			for (int i = 0; i < _resultData.activatedAbilitySubSkillList.Count; i++) {
				var subSkill = _resultData.activatedAbilitySubSkillList [i];
				if (subSkill.HasValidStatusAnimationID ()) {
					StatusAnimationModel statusAnimationModel = new StatusAnimationRepository ().CreateById (subSkill.statusAnimationID);

					playedStartEffectNum++;
					// Declared inside the loop, so each callback sets its own flag, while both
					// counters are shared by all callbacks.
					bool isFinishedCurrentStatusEffect = false;

					fieldCardController.PlayStartStatusEffect (_fieldCard, statusAnimationModel, () => {
						playedLoopEffectNum++;
						isFinishedCurrentStatusEffect = true;
					});

					// 現在のステータスエフェクトが終了するまで待つ
					// パッシブ能力の発動対象数分ステータスエフェクトが発動するため、その数分繰り返す
					bool shouldWait = i < _resultData.activatedAbilitySubSkillList.Count - 1; // 最後の一回はパッシブ発動に応じてウェイトがかかっても困るため、ウェイトしない
					while (!isFinishedCurrentStatusEffect && shouldWait) {
						yield return null;
					}

					// 次のステータスエフェクトが再生されるまで少し待つ
					float waitingTime = 0;
					while (waitingTime < _EFFECT_WAITING_DURATION && shouldWait) {
						waitingTime += Time.deltaTime;
						yield return null;
					}
				}
				// Runs for every activated sub-skill, whether or not it had a status animation.
				_fieldCard.OnUpdatePassiveAbility ();
			}
			// 消滅するステータスエフェクトを再生し、パッシブ能力一覧を更新する
			_resultData.deactivatedAbilitySubSkillList.ForEach (subSkill => {
				if (subSkill.HasValidStatusAnimationID ()) {
					StatusAnimationModel statusAnimationModel = new StatusAnimationRepository ().CreateById (subSkill.statusAnimationID);
					fieldCardController.PlayEndStatusEffect (_fieldCard, statusAnimationModel);
				}
				_fieldCard.OnUpdatePassiveAbility ();
			});

			// Example: max toughness going from 3 to 5 gives a delta of +2.
			_fieldCard.UpdateMaxLifeByDelta (_GetMaxToughnessDiff ());
			_PlayChangeParameter ();

			// ステータスアニメーションが一周終わるまで待つ
			{
				float elapsedTime = 0;
				// Catches callbacks that are still pending, mainly the last start effect, which
				// was not waited on; at the cap the counters are set equal to end the wait.
				while (playedStartEffectNum != playedLoopEffectNum) {
					elapsedTime += Time.deltaTime;

					// いつまで経っても終わらない場合は、強制終了する
					if (elapsedTime >= _MAX_ANIMATION_DURATION) {
						playedLoopEffectNum = playedStartEffectNum;
					}

					yield return null;
				}
			}
		}
			
		/// <summary>
		/// Returns at once with a result that is not yet done, and the caller polls IsDone; a
		/// missing master-data entry is reported by the assertion.
		/// </summary>
		private AnimationResult _PlaySkillAnimation (uint skillAnimationID)
		{
			var skillAnimationRepository = new SkillAnimationRepository ();
			SkillAnimationModel skillAnimationModel = skillAnimationRepository.CreateById (skillAnimationID);
			MANA_ASSERT.IsNotNull (skillAnimationModel, string.Format ("SkillAnimationID: {0}に対応するマスタデータがありません", skillAnimationID));

			var skillAnimationView = new SkillAnimationView (skillAnimationModel, _battleUI,
				                         _resultData.battleInfo, _resultData.commandSource,
				                         new TargetValueSet (_resultData.battleTargetInfo, SkillType.Undef, 0, 0, 0, false, false),
				                         null);

			AnimationResult result = new AnimationResult ();

			skillAnimationView.onNextAction += (AnimationEvent e) => {
				if (!result.IsDone) {
					result.Done ();
				}
			};

			skillAnimationView.Play ();

			return result;
		}

		// パラメータ変動を再生する
		private void _PlayChangeParameter ()
		{
			var afterPower = _resultData.beforeAfterPower.Item2;
			var afterToughness = _resultData.beforeAfterToughness.Item2;
			_fieldCard.PlayPowerChangeAnimation (afterPower);
			_fieldCard.PlayLifeChangeAnimation (afterToughness);
		}

		// 力の変化量を返す
		private int _GetPowerDiff ()
		{
			return _GetDiff (_resultData.beforeAfterPower);
		}

		// 体力の変化量を返す
		private int _GetToughnessDiff ()
		{
			return _GetDiff (_resultData.beforeAfterToughness);
		}

		private int _GetMaxToughnessDiff ()
		{
			return _GetDiff (_resultData.beforeAfterMaxToughness);
		}

		// 変化量を返す
		private int _GetDiff (Tuple<uint, uint> beforeAfter)
		{
			uint before = beforeAfter.Item1;
			uint after = beforeAfter.Item2;
			// The subtraction is done on uint and then cast, which in an unchecked context gives
			// the signed change; e.g. before 5 and after 3: 3 − 5 wraps to 4294967294, and the
			// cast to int gives −2.
			return (int)(after - before);
		}

		// パッシブ能力の使用者を表すEffectPositionMarkerを返す
		private EffectPositionMarker _GetSourceEffectPositionMarker ()
		{
			var ownerCommandSource = _commandSource;
			// パッシブ能力の使用者の情報から、BattleTargetInfo, TargetValueSetを作成する
			// キャラクターやゾーンの情報は使用しないので、適当な数値を入力する
			var ownerBattleTargetInfo = new BattleTargetInfo (ownerCommandSource.userId, new TargetFieldArea (ownerCommandSource.fieldIndex, ownerCommandSource.userId));
			var ownerTargetValueSet = new TargetValueSet (ownerBattleTargetInfo, SkillType.Undef, 0, 0, 0, false, false);

			// Builds a target from only the source's user ID and field index, and asks for one
			// EACH_TARGET marker at that position.
			return _battleUI.GetEffectPositionController ().GetSingleEffectPositionMarker (PositionType.EACH_TARGET, ownerTargetValueSet);
		}

	}
}
