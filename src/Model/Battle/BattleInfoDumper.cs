/*
 * Builds a text picture of the battle board for editor debugging. It shows the opponent's hand
 * count and life, then the opponent's field slots, a divider, the self field slots, and then the
 * self hand count and life. Each slot shows the creature's current power and life. Because of the
 * Conditional attribute, calls to Dump are kept only when UNITY_EDITOR is defined.
 */
using Mana.Model.Card;
using System.Diagnostics;
using System.Text;

namespace Mana.Model.Battle
{
    public class BattleInfoDumper
    {
        [Conditional("UNITY_EDITOR")]
        public static void Dump(BattleInfo battleInfo)
        {
            var opponentUser = battleInfo.OpponentUser;
            var selfUser = battleInfo.SelfUser;

            var builder = new StringBuilder();

            builder.AppendLine(string.Empty);
            builder.AppendFormat("Opp. Hand : {0}", opponentUser.RemainingCardNumInHand()).AppendLine();
            builder.AppendFormat("Opp. Life : {0}", opponentUser.Life).AppendLine();
            builder.AppendLine("==================");
            builder.Append("|");

            // Opponent slots are walked from the highest index down, so their rows print mirrored
            // and face the self rows. For example, with 6 slots and 3 columns this prints indices
            // 5, 4 and 3, breaks the line after index 3, opens the next row with a bar, then
            // prints 2, 1 and 0.
            for (int cardIndex = (int)Config.FIELD_CARD_NUM - 1; cardIndex >= 0; cardIndex--)
            {
                if (cardIndex == (int)Config.FIELD_CARD_COLUMN - 1)
                {
                    builder.Append("|");
                }
                UserCard creature = opponentUser.GetCreatureUserCardByFieldIndex((uint)cardIndex);
                uint power = 0;
                uint life = 0;
                // An empty slot (null creature) prints as 0/0 instead of being skipped, so every
                // row keeps the same number of cells.
                if (creature != null)
                {
                    power = creature.GetCurrentPower();
                    life = creature.GetCurrentLife();
                }

                builder.Append(power.ToString() + "/" + life.ToString() + "|");

                if (cardIndex == Config.FIELD_CARD_COLUMN)
                {
                    builder.AppendLine();
                }
            }

            builder.AppendLine().AppendLine("==================");
            builder.Append("|");

            // Self slots run upward, so the row split mirrors the opponent loop. The line breaks
            // after index FIELD_CARD_COLUMN - 1, and the next row opens with a bar at index
            // FIELD_CARD_COLUMN.
            for (int cardIndex = 0; cardIndex < Config.FIELD_CARD_NUM; cardIndex++)
            {
                if (cardIndex == (int)Config.FIELD_CARD_COLUMN)
                {
                    builder.Append("|");
                }
                UserCard creature = selfUser.GetCreatureUserCardByFieldIndex((uint)cardIndex);
                uint power = 0;
                uint life = 0;
                if (creature != null)
                {
                    power = creature.GetCurrentPower();
                    life = creature.GetCurrentLife();
                }

                builder.Append(power.ToString() + "/" + life.ToString() + "|");


                if (cardIndex == Config.FIELD_CARD_COLUMN - 1)
                {
                    builder.AppendLine();
                }
            }

            builder.AppendLine().AppendLine("==================").AppendLine();
            builder.AppendFormat("Self Hand : {0}", selfUser.RemainingCardNumInHand()).AppendLine();
            builder.AppendFormat("Self Life : {0}", selfUser.Life).AppendLine();
        }
    }
}
