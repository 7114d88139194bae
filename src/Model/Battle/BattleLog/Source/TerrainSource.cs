/*
 * Logs a card acting from play as the cause of an action, copying only its card id from the given
 * UserCard when constructed. BattleLogData uses it for non-creature cards, and passing a null card
 * throws.
 */
using Mana.Model.Battle.BattleLog.Target;
using Mana.Model.Card;

namespace Mana.Model.Battle.BattleLog.Source
{
    public class TerrainSource : BattleLogSourceBase
    {
        public uint CardId { get; private set; }

        public TerrainSource(LogType logType, OwnerType ownerType, UserCard userCard):
            base(logType, ownerType)
        {
            this.CardId = userCard.CardId;
        }

        public override string ToString()
        {
            return string.Format("[TerrainSource LogType={0}, OwnerType={1}, CardId={2}]", LogType, OwnerType, CardId);
        }
    }
}
