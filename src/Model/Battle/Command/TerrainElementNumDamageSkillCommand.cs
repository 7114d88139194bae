/*
 * Counts the caster's terrain cards whose element equals argList[0]. It then queues one
 * multi-damage command built from that count for this sub-skill's targets. The result data it
 * returns records only the sub-skill, with zero values.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;
using Mana.Model.Battle.Command;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// 引数で指定した属性を持つ場地カードの数だけダメージを与えるスキルコマンド。
    /// </summary>
    public class TerrainElementNumDamageSkillCommand : SubSkillLogicCommandBase
    {
        private const int _TERRAIN_ELEMENT_ID_INDEX = 0;

        public TerrainElementNumDamageSkillCommand(CommandBuildInfo commandBuildInfo) : base((SubSkillCommandBuildInfo)commandBuildInfo, true) { }

        protected override LogicCommandResultInfo _Execute()
        {
            uint terrainElementArg = (uint)_subSkill.argList[_TERRAIN_ELEMENT_ID_INDEX];
            // An argument that is not an ElementType member fails the assertion before the count
            // is taken.
            MANA_ASSERT.Assert(System.Enum.IsDefined(typeof(ElementType), (ElementType)terrainElementArg), Config.ErrorCode.INVALID_PARAMETERS, "Not implemented ElementType:" + terrainElementArg);
            ElementType terrainElement = (ElementType)terrainElementArg;

            BattleUser user = _battleInfo.GetUserByUserId(_commandSource.userId);
            List<UserCard> terrainList = user.GetTerrainUserCards();
            // Example: if two of the caster's three terrain cards have the given element, the
            // count is 2. When nothing matches, the damage command is still queued, with 0.
            uint terrainNum = (uint)terrainList.Count( terrainUserCard => terrainUserCard.CardInfo.ElementType == terrainElement);

            Queue<ILogicCommand> commandQueue = new Queue<ILogicCommand>();

            // The same count fills both numeric slots of the damage build info.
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
