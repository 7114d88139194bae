/*
 * Snapshots a CommandSource into the plain values the view needs; they are set once in the
 * constructor and are read-only afterwards.
 */
using System;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
    public class ViewCommandSource
    {
        public enum SourceType : byte
        {
            System,
            Player,
            UserCard,
            GuardianPower,
            Trap,
            BattleUserAbility
        }

        public ViewCommandSource(CommandSource command)
        {
            userId = command.userId;
            cardInfo = command.cardInfo;
            triggeredNum = command.triggeredNum;

            // Without a source card, the field index, trigger icon flag and sequential card ID
            // keep their defaults of 0 and false.
            if (command.userCard != null)
            {
                fieldIndex = command.userCard.FieldIndex;
                hasTriggerIconAbility = command.userCard.HasTriggerIconAbility();
                sequentialCardId = command.userCard.SequentialCardId;
            }

            // 対応するSourceTypeが無い場合は例外になるので、実装時点で気付ける
            sourceType = (ViewCommandSource.SourceType)(byte)Enum.Parse(typeof(ViewCommandSource.SourceType), command.sourceType.ToString());
        }

        public SourceType sourceType { get; private set; }
        public uint userId { get; private set; }
        public uint fieldIndex { get; private set; }
        public CardInfo cardInfo { get; private set; }
        public uint triggeredNum { get; private set; }
        public bool hasTriggerIconAbility { get; private set; }
        public uint sequentialCardId { get; private set; }
    }
}
