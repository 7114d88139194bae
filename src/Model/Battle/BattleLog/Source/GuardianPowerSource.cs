/*
 * Logs a guardian power as the cause of an action, identified by the guardian id of the user who
 * used it. Value starts at zero, and value and result types start as None.
 */
using Mana.Model.Card;

namespace Mana.Model.Battle.BattleLog.Source
{
    public class GuardianPowerSource : BattleLogSourceBase
    {
        public uint GuardianId { get; private set; }

        public GuardianPowerSource(LogType logType, OwnerType ownerType, uint guardianId) : 
            base(logType, ownerType)
        {
            this.GuardianId = guardianId;
        }

        public override string ToString()
        {
            return string.Format("[GuardianPowerSource LogType={0}, OwnerType={1}, GuardianId={2}]", LogType, OwnerType, GuardianId);
        }
    }
}
