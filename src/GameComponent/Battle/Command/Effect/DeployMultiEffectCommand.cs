/*
 * Deploys one or more cards onto the field in three phases. First, every card is summoned into its
 * slot and all summon animations run together. Then, if the effect setting allows it and the
 * result is a summon, the first card's summon skill animation plays, capped in time. Finally,
 * OnSummoned is called on each placed field card.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.Battle.Command.EffectLogic;
using Mana.GameComponent.Battle.Controller;
using Mana.GameComponent.Battle.UI.Field;
using Mana.GameComponent.Battle.UI.Menu;
using Mana.GameComponent.Common;
using Mana.Library.Animation;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;
using Mana.Model.Battle.Skill;
using Mana.Model.Card;
using Mana.Model.MasterData;
using Mana.Repository.MasterData;
using UnityEngine;

namespace Mana.GameComponent.Battle.Command.Effect
{
    /// <summary>
    /// 展開コマンドの描画を行うクラス
    /// </summary>
    public class DeployMultiEffectCommand : ViewCommandBase
    {
        private uint _targetUserId;

        private uint _targetFieldIndex;

        /// <summary> 配置 </summary>
        private List<TargetFieldArea> _deployedTargetFieldAreaList;

        /// <summary> 配置中のカードユーザーデータリスト </summary>
        private List<Model.Card.UserCard> _deployedUserCardList;

        private DeployMultiCommandResultData _resultData;

        public DeployMultiEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
        {
            _resultData = (DeployMultiCommandResultData) resultData;
            _deployedTargetFieldAreaList = _resultData.TargetFieldAreaList;
            _deployedUserCardList = _resultData.DeployedUserCardList;
        }

        /// <summary>
        /// Upper limit in seconds for the summon skill animation. When it is reached, the result is
        /// completed by force so the command can move on.
        /// </summary>
        private static float _MAX_ANIMATION_DURATION = 10.0f;

        public override IEnumerator ViewExecute()
        {
            var cnt = _deployedUserCardList.Count;
            // An empty card list ends the command early, which also keeps the
            // _deployedUserCardList[0] read below in range.
            if (cnt == 0) yield break;

            FieldCardController fieldCardController = _battleUI.GetFieldCardController();

            // VisualEffectExecutorは一度に一つのVisualEffect実行をかけられるが
            // DeployMultiEffectCommandでは若干処理が特殊であるため自前で実行コントロールを行う
            int cardInfoIndex = 0;
            List<AnimationResult> animationResultList = new List<AnimationResult>();
            // cardInfoIndex runs across all areas as one sequence. Example: areas {user A: slots
            // 1, 2} and {user B: slot 3} pair card 0 with A's slot 1, card 1 with A's slot 2 and
            // card 2 with B's slot 3. The slot count must not exceed the card count.
            for (int i = 0; i < _deployedTargetFieldAreaList.Count; i++)
            {
                TargetFieldArea targetFieldArea = _deployedTargetFieldAreaList[i];
                // カード配置
                uint targetUserId = targetFieldArea.TargetSideUserId;
                for (int j = 0; j < targetFieldArea.FieldIndexes.Length; j++)
                {
                    uint targetFieldIndex = targetFieldArea.FieldIndexes[j];
                    Model.Card.UserCard targetUserCard = _deployedUserCardList[cardInfoIndex];
                    AnimationResult result =
                        fieldCardController.SummonCreature(targetUserCard, targetUserId, targetFieldIndex);
                    animationResultList.Add(result);
                    cardInfoIndex++;
                }
            }

            // 配置アニメーションの終了待ち
            while (!animationResultList.All(result => result.IsDone))
            {
                // All summon animations were started together; this waits for the slowest of them.
                yield return null;
            }

            // スキル演出再生判定
            EffectSetting effectSetting = (EffectSetting) PreferenceAccessor.PreferenceAccessor.Instance.GetInt(PlayerPreferenceKey.BattleEffectSettings.ToString(), 0);
            bool shouldPlaySkillSummonEffect = EffectSettingHelper.ShouldPlaySummonSkillEffect(effectSetting);

            Model.Card.UserCard firstTargetUserCard = _deployedUserCardList[0];
            // Only the first deployed card's SummonAnimationId is used, and only when the result
            // is flagged as a summon and the ID is greater than 0. The other cards in the batch
            // get no skill animation of their own.
            if (shouldPlaySkillSummonEffect && _resultData.IsSummon && firstTargetUserCard.CardInfo.SummonAnimationId > 0)
            {
                // 配置演出再生
                uint animationId = firstTargetUserCard.CardInfo.SummonAnimationId;
                AnimationResult result = _PlaySummonAnimation(animationId);
                float elapsedTime = 0;
                while (!result.IsDone)
                {
                    elapsedTime += Time.deltaTime;
                    if (elapsedTime >= _MAX_ANIMATION_DURATION)
                    {
                        result.Done();
                    }
                    yield return null;
                }
            }

            for (int i = 0; i < _deployedTargetFieldAreaList.Count; i++)
            {
                TargetFieldArea targetFieldArea = _deployedTargetFieldAreaList[i];
                // カード配置
                uint targetUserId = targetFieldArea.TargetSideUserId;
                for (int j = 0; j < targetFieldArea.FieldIndexes.Length; j++)
                {
                    uint targetFieldIndex = targetFieldArea.FieldIndexes[j];
                    FieldCard DeployedFieldCard = fieldCardController.GetFieldCardByUserIdAndFieldIndex(
                        targetUserId, targetFieldIndex);

                    // OnSummoned runs only after both the placement and the skill animation have
                    // finished, walking the same areas and indexes as the placement loop.
                    DeployedFieldCard.OnSummoned();
                }
            }
        }

        /// <summary>
        /// Builds the skill animation view from master data for the command's battle info, source
        /// and targets. It returns an AnimationResult that completes on the view's first
        /// onNextAction. The IsDone guard makes later raises, or a raise after the timeout already
        /// completed it, do nothing.
        /// </summary>
        private AnimationResult _PlaySummonAnimation(uint animationId)
        {
            var skillAnimationRepository = new SkillAnimationRepository();
            var skillAnimationModel = skillAnimationRepository.CreateById(animationId);
            MANA_ASSERT.IsNotNull(skillAnimationModel, $"SummonAnimationID: {animationId.ToString()}に対応するSkillAnimationMasterのデータがありません");
            var skillAnimationView = new SkillAnimationView(skillAnimationModel, _battleUI, _resultData.battleInfo,
                _resultData.commandSource, new TargetValueSet(_resultData.battleTargetInfo, SkillType.Undef),
                null);
            var result = new AnimationResult();
            skillAnimationView.onNextAction += (e) =>
            {
                if (!result.IsDone) result.Done();
            };
            skillAnimationView.Play();
            return result;
        }
    }
}
