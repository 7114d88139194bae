/*
 * Shows a card being placed on the field. The constructor casts the result data and resolves one
 * target side user and one field slot. The ViewExecute coroutine has the field card controller
 * summon the card there and waits for it. For a summon whose card has a summon animation id above
 * zero, it then plays that skill animation, capped at ten seconds. Finally it calls OnSummoned on
 * the field card found at the same slot, while _PlaySummonAnimation turns the view's first
 * onNextAction callback into a finished AnimationResult.
 */
using System.Collections;
using Mana.GameComponent.Battle.Command.EffectLogic;
using Mana.GameComponent.Battle.Controller;
using Mana.GameComponent.Battle.UI.Field;
using Mana.Library.Animation;
using Mana.Model.Battle.Command;
using Mana.Model.Battle.Skill;
using Mana.Model.MasterData;
using Mana.Repository.MasterData;
using UnityEngine;

namespace Mana.GameComponent.Battle.Command.Effect
{
    public class DeployEffectCommand : ViewCommandBase
    {
        private uint _targetUserId;
        private uint _targetFieldIndex;

        private Mana.Model.Card.UserCard _deployedUserCard;

        private DeployCommandResultData _resultData;

        public DeployEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
        {
            // This is an explicit cast, so result data of any other type throws
            // InvalidCastException here.
            _resultData = (DeployCommandResultData) resultData;
            //注) 下記のメソッドはチェックしない状態で使ってるのでバグる可能性あり
            var targetFieldArea = _resultData.battleTargetInfo.GetSingleTargetFieldArea();
            // The user id and slot are kept so ViewExecute places the card and later finds it
            // again at the same position.
            _targetUserId = targetFieldArea.TargetSideUserId;
            _targetFieldIndex = targetFieldArea.GetSingleFieldIndex();
            _deployedUserCard = _resultData.DeployedUserCard;
        }

		// DeployアニメーションがDataに存在しない場合も考慮
		private static float _MAX_ANIMATION_DURATION = 10f;
        public override IEnumerator ViewExecute()
        {
            var fieldCardController = _battleUI.GetFieldCardController();
            var animationResult = fieldCardController.SummonCreature(_deployedUserCard, _targetUserId, _targetFieldIndex);
            // Polls once per frame until the placement animation reports done.
            while (!animationResult.IsDone)
            {
                yield return null;
            }
            //召喚時は、setupを行う
            if (_resultData.IsSummon)
            {
                // With an id of zero the summon animation is skipped and only the placement is
                // shown.
                if (_deployedUserCard.CardInfo.SummonAnimationId > 0)
                {
                    var summonAnimationId = _deployedUserCard.CardInfo.SummonAnimationId;
                    animationResult = _PlaySummonAnimation(summonAnimationId);
                    var elapsedTime = 0f;
                    while (!animationResult.IsDone)
                    {
                        // Frame times add up, so at 60 fps the cap is reached after about 600
                        // frames; Done is then called so a view that never signals cannot hold the
                        // command forever.
                        elapsedTime += Time.deltaTime;
                        if (elapsedTime >= _MAX_ANIMATION_DURATION)
                        {
                            animationResult.Done();
                        }
                        yield return null;
                    }
                }
            }

            // The card is looked up only after all waits, so OnSummoned runs once the animations
            // are over.
            var DeployedFieldCard = fieldCardController.GetFieldCardByUserIdAndFieldIndex(_targetUserId, _targetFieldIndex);
            DeployedFieldCard.OnSummoned();
        }

        /// <summary>
        /// Loads the animation from master data by id and asserts that the row exists. It builds a
        /// view whose target value set uses SkillType.Undef and zero values, then returns a result
        /// that completes on the view's first onNextAction.
        /// </summary>
        private AnimationResult _PlaySummonAnimation(uint animationId)
        {
            var skillAnimationRepository = new SkillAnimationRepository();
            var skillAnimationModel = skillAnimationRepository.CreateById(animationId);
        
            MANA_ASSERT.IsNotNull(skillAnimationModel, $"SummonAnimationID: {animationId}に対応するSkillAnimationMasterのデータがありません");
        
            var skillAnimationView = new SkillAnimationView(skillAnimationModel, _battleUI, _resultData.battleInfo, _resultData.commandSource, new Mana.Model.Battle.TargetValueSet(_resultData.battleTargetInfo, SkillType.Undef, 0, 0, 0), null);
            var result = new AnimationResult();
            skillAnimationView.onNextAction += (e) =>
            {
                // The guard limits Done to the first onNextAction; later callbacks leave the
                // result alone.
                if (!result.IsDone)
                {
                    result.Done();
                }
            };
            skillAnimationView.Play();
            return result;
        }
    }
}
