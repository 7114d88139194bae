/*
 * Describes where a battle command came from: the kind of source, the acting user id and, for
 * card-driven commands, the card, its card info, which trigger ability fired, how many times it
 * had run and the card's transform count. Instances come only from the static factories, which
 * fill the fields each kind needs and leave the rest at defaults (null references, uint.MaxValue
 * for the ability index, zero counts). GetLifeModel later maps a source back to the object that
 * holds life in a given BattleInfo.
 */
using Mana.Model.Card;
using Mana.Model.Card.Ability;

namespace Mana.Model.Battle.Command {
    public class CommandSource {
        public enum SourceType : byte{
            System,
            Player,
            UserCard,
            GuardianPower,
            Trap,
            BattleUserAbility,
        }

        public readonly SourceType sourceType;
        public readonly uint userId;
        public readonly UserCard userCard;
        public readonly uint triggerAbilityIndex;
        public readonly uint triggeredNum;
        public readonly CardInfo cardInfo;
        public readonly uint transformCount;

        /// <summary>
        /// Private, so every instance comes from one of the static factories below;
        /// triggerAbilityIndex defaults to uint.MaxValue when no ability index is passed.
        /// </summary>
        private CommandSource(SourceType sourceType,
                              uint userId,
                              UserCard userCard = null,
                              CardInfo cardInfo = null,
                              uint triggerAbilityIndex = uint.MaxValue,
                              uint triggeredNum = 0,
                              uint transformCount = 0
                             ) {
            this.sourceType = sourceType;
            this.userId = userId;
            this.userCard = userCard;
            this.cardInfo = cardInfo;
            this.triggerAbilityIndex = triggerAbilityIndex;
            this.triggeredNum = triggeredNum;
            this.transformCount = transformCount;
        }

        public static CommandSource BuildSystemCommandSource(uint userId) {
            return new CommandSource(
                sourceType: SourceType.System,
                userId: userId
                );
        }

        public static CommandSource BuildPlayerCommandSource(uint userId, CardInfo cardInfo) {
            return new CommandSource(
                sourceType: SourceType.Player,
                userId: userId,
                cardInfo: cardInfo
                );
        }

        /// <summary>
        /// Produces the same SourceType.BattleUserAbility kind as
        /// BuildBattleUserAbilityCommandSource, with only the user id set.
        /// </summary>
        public static CommandSource BuildBattleUserCommandSource(uint userId) {
            return new CommandSource(
                sourceType: SourceType.BattleUserAbility,
                userId: userId
                );
        }

        /// <summary>
        /// userCard must be non-null, since it is dereferenced right away; userId is taken from the
        /// card's current side rather than passed in. triggeredNum is a snapshot of the ability's
        /// ExecutedNum at build time, or 0 when GetTriggerAbility returns null for the index.
        /// </summary>
        public static CommandSource BuildUserCardCommandSource(UserCard userCard, uint triggerAbilityIndex = uint.MaxValue) {
            UserCardTriggerAbility trigggerAbility = userCard.GetTriggerAbility(triggerAbilityIndex);
            return new CommandSource(
                sourceType: SourceType.UserCard,
                userId: userCard.CurrentSide.UserId,
                userCard: userCard,
                cardInfo: userCard.CardInfo,
                triggerAbilityIndex: triggerAbilityIndex,
                triggeredNum: trigggerAbility != null ? trigggerAbility.ExecutedNum : 0,
                transformCount: userCard.TransformCount
                );
        }

        public static CommandSource BuildGuardianPowerCommandSource(uint userId) {
            return new CommandSource(
                sourceType: SourceType.GuardianPower,
                userId: userId
                );
        }

        public static CommandSource BuildBattleUserAbilityCommandSource(uint userId) {
            return new CommandSource(
                sourceType: SourceType.BattleUserAbility,
                userId: userId
                );
        }

        /// <summary>
        /// Player and GuardianPower sources resolve to the user looked up by userId, and UserCard
        /// sources resolve to the stored card. System and BattleUserAbility sources fall to default
        /// and give null, so callers must handle a null result.
        /// </summary>
        public ILifeModel GetLifeModel(BattleInfo battleInfo) {
            switch (sourceType) {
                case SourceType.Player:
                case SourceType.GuardianPower:
                    return battleInfo.GetUserByUserId(userId);
                case SourceType.UserCard:
                    return userCard;
                default:
                    return null;
            }
        }
        
        /// <summary>
        /// Requires a UserCard source whose index names an existing trigger ability, because both
        /// userCard and the looked-up ability are dereferenced directly.
        /// </summary>
        public bool IsUserCardTriggerAbilityActive() {
            return userCard.GetTriggerAbility(triggerAbilityIndex).IsActive;
        }
    }
}
