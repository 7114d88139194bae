/*
 * Logs a spell card as the cause of an action by its card id alone. BattleLogData never matches it
 * to a target, so no target effect is ever folded into it.
 */
using Mana.Model.Battle.BattleLog.Target;
using Mana.Model.Card;

namespace Mana.Model.Battle.BattleLog.Source
{
    public class SpellSource : BattleLogSourceBase
    {
        public uint CardId { get; private set; }

        public SpellSource(LogType logType, OwnerType ownerType, uint cardId):
            base(logType, ownerType)
        {
            this.CardId = cardId;
        }

        public override string ToString()
        {
            return string.Format("[SpellSource LogType={0}, OwnerType={1}, CardId={2}]", LogType, OwnerType, CardId);
        }
    }
}
