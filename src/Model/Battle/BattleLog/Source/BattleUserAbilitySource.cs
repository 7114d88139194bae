/*
 * Logs a battle user ability as the cause of an action. It carries only log type and owner, with
 * value zero and both types None.
 */
using Mana.Model.Card;

namespace Mana.Model.Battle.BattleLog.Source
{
    public class BattleUserAbilitySource : BattleLogSourceBase
    {
        public BattleUserAbilitySource(LogType logType, OwnerType ownerType):
            base(logType, ownerType)
        {
        }

        public override string ToString()
        {
            return string.Format("[BattleUserAbilitySource LogType={0}, OwnerType={1}]", LogType, OwnerType);
        }
    }
}
