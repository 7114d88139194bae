/*
 * Counts the caster's terrain cards whose CardStatusId equals argList[0] and queues one
 * multi-damage command built from that count. The result data it returns records only this
 * sub-skill, with zero values.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;
using Mana.Model.Battle.Command;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// 引数で指定したステータスIDを持つ自分の場地カードの数だけダメージを与えるスキルコマンド。
    /// </summary>
    public class TerrainNumDamageSkillCommand : SubSkillLogicCommandBase
    {
        private const int _TERRAIN_CARD_STATUS_ID_INDEX = 0;

        public TerrainNumDamageSkillCommand(CommandBuildInfo commandBuildInfo) : base((SubSkillCommandBuildInfo)commandBuildInfo, true) { }

        protected override LogicCommandResultInfo _Execute()
        {
            // Not checked against any list of known ids. An id that matches no terrain card simply
            // gives a count of 0.
            uint statusId = (uint)_subSkill.argList[_TERRAIN_CARD_STATUS_ID_INDEX];

            BattleUser user = _battleInfo.GetUserByUserId(_commandSource.userId);
            List<UserCard> terrainList = user.GetTerrainUserCards();
            // Example: three terrain cards, two of which have the given status id, give 2. That
            // count is used for both numeric slots below.
            uint terrainNum = (uint)terrainList.Count(terrainUserCard => terrainUserCard.CardStatusId == statusId);
            
            Queue<ILogicCommand> commandQueue = new Queue<ILogicCommand>();

            DamageMultiCommandBuildInfo buildInfo = new DamageMultiCommandBuildInfo(_commandSource, _battleInfo
                                                                                   , _subSkillTargetInfo, _battleLogData, terrainNum, terrainNum);
            commandQueue.Enqueue(LogicCommandFactory.Build(buildInfo));

            Battle.BattleLog.BattleLogData modifiedLogData = _battleLogData;

            SubSkillLogicResultData resultData = new SubSkillLogicResultData(
                _commandSource, _battleInfo, _subSkill, new TargetValueSet(_subSkillTargetInfo, _subSkill.skillType, 0, 0, 0, false, false), null, 0, modifiedLogData);

            return new LogicCommandResultInfo(resultData, commandQueue, false);
        }
    }
}
