/*
 * Raises one target user's maximum mana by a whole-number delta taken from the build info, and
 * reports the value before and after. The command stores the delta at construction and, on
 * execution, brackets the change with two reads of MaxMana.
 */
using UnityEngine;

namespace Mana.Model.Battle.Command
{
    public class AddMaxManaCommand : LogicCommandBase
    {
        private const int _DELTA_MANA_INDEX = 0;
        private int _deltaMaxMana;

        public AddMaxManaCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
            CommandBuildIntegerInfo buildInfo = (CommandBuildIntegerInfo)commandBuildInfo;
            // The delta is the first entry (index 0) of the integer build info's values.
            _deltaMaxMana = buildInfo.Values[_DELTA_MANA_INDEX];
        }

        override protected LogicCommandResultInfo _Execute()
        {
            uint targetUserId = _battleTargetInfo.GetSingleTargetUserId();
            BattleUser user = _battleInfo.GetUserByUserId(targetUserId);
            int beforeMaxMana = user.MaxMana;
            user.IncreaseMaxMana(_deltaMaxMana);
            // The after value is read back rather than computed as before plus delta, so the
            // result shows whatever IncreaseMaxMana actually left; with 5 before and a delta of 2
            // it is 7 unless that method changes the sum.
            int afterMaxMana = user.MaxMana;

            AddMaxManaCommandResultData resultData = new AddMaxManaCommandResultData(
                _commandName,
                _commandSource,
                _battleInfo,
                _battleTargetInfo,
                beforeMaxMana,
                afterMaxMana);
            return new LogicCommandResultInfo(resultData, false);
        }
    }

    public class AddMaxManaCommandResultData : LogicResultData
    {
        public AddMaxManaCommandResultData(string skillName, CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, int beforeMaxMana, int afterMaxMana)
            : base(skillName, commandSource, battleInfo, battleTargetInfo)
        {
            BeforeMaxMana = beforeMaxMana;
            AfterMaxMana = afterMaxMana;
        }

        public int BeforeMaxMana { get; private set; }
        public int AfterMaxMana { get; private set; }
    }
}
