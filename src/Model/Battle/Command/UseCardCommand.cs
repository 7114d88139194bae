/*
 * Turns a played card into follow-up commands. The constructor reads the sequential card ID, the
 * card info and the chosen target from the build info. Execution queues a summon for creatures or
 * an instant-skill command for sorcery and awakening cards. It logs the use to the mission log for
 * the self user, increments the caller's used-card count by card type, and returns the queued
 * command with no result data.
 */
using Mana.Model.Battle.Skill;
using Mana.Model.Card;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// カードを使用するCommand
    /// サモン、カードのスキルの発動などを行う。呼び出されるタイミングはカードをドラッグして離した瞬間
    /// </summary>
    public class UseCardCommand : LogicCommandBase
    {
        private uint _sequentialCardId;
        /// <summary>
        /// Cardの使用先に指定しているBattleTargetInfo
        /// Sorceryの場合に使う
        /// </summary>
        private BattleTargetInfo _choiceBattleTargetInfo;

        public UseCardCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
            // The build info must be a UseCardCommandBuildInfo, or this cast throws
            // InvalidCastException.
            var cb = (UseCardCommandBuildInfo)commandBuildInfo;

            _sequentialCardId = cb.SequentialCardId;
            _cardInfo = cb.CardInfo;
            _choiceBattleTargetInfo = cb.ChoiceBattleTargetInfo;
        }

        protected override LogicCommandResultInfo _Execute()
        {
            var commandQueue = new Queue<ILogicCommand>();

            var caller = _battleInfo.GetUserByUserId(_callerUserId);

            // The creature check runs first, so a card that reports both creature and sorcery is
            // summoned.
            if (_cardInfo.IsCreature())
            {
                var command = _SummonCreature();
                commandQueue.Enqueue(command);
            }
            else if (_cardInfo.IsSorcery() || _cardInfo.IsAwakening())
            {
                // Sorcery and awakening cards must carry an Instant-timed skill; the assert
                // message names that timing when the skill is missing.
                var instantSkill = _cardInfo.GetSkill(TimingType.Instant);
                MANA_ASSERT.IsNotNull(instantSkill, TimingType.Instant.ToString());

                var source = CommandSource.BuildPlayerCommandSource(caller.UserId, _cardInfo);

                // The chosen target travels inside the instant timing info, while the command's
                // own target info goes directly into the skill build info.
                var additionalParameter = new Skill.AdditionalSkillParameter.AdditionalSkillParameter(new Mana.Model.Battle.Skill.TimingInfo.InstantTimingInfo(_choiceBattleTargetInfo));

                // This path uses group ID 0 and constructs the command directly rather than
                // through LogicCommandFactory, unlike the summon path.
                var skillCommandBuildInfo = new SkillCommandBuildInfo(source, _battleInfo, _battleTargetInfo, instantSkill, 0, null, additionalParameter);
                var command = new SkillLogicCommand(skillCommandBuildInfo);
                commandQueue.Enqueue(command);
            }
            else
            {
                // Any other card type throws before the mission log and used-card count updates
                // run.
                throw new NotImplementedException();
            }

            // The mission log records only the self user's cards, but the used-card count below is
            // incremented for either side.
            if (_battleInfo.IsSelfUser(_callerUserId))
            {
                _battleInfo.BattleMissionLogModel.UseCard(_cardInfo);
            }
            _battleInfo.GetUserByUserId(_callerUserId).IncrementUsedCardCount(_cardInfo.CardType);

            return new LogicCommandResultInfo(new Queue<LogicResultDataBase>(), commandQueue, false, false);
        }

        private ILogicCommand _SummonCreature()
        {
            // The summon receives a fresh command group ID along with both the command target and
            // the chosen target.
            var commandBuildInfo = new SummonCommandBuildInfo(CommandSource.BuildPlayerCommandSource(_callerUserId, _cardInfo), _battleInfo, _battleTargetInfo, _choiceBattleTargetInfo, _cardInfo, _sequentialCardId, _battleInfo.GetSequentialCommandGroupID());
            return LogicCommandFactory.Build(commandBuildInfo);
        }

        public override string ToString()
        {
            // Text with the sequential card ID, the caller user ID and the card ID.
            return string.Format("[UseCardCommand] sequentialCardId : " + _sequentialCardId + " userId : " + _callerUserId + " cardId : " + _cardInfo.ID);
        }
    }
}
