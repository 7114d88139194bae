/*
 * Immutable row for one day of a login bonus: the reward's type, ID and amount, the day number,
 * and flags for already received, newest and next. Only the constructor sets the values, and
 * ToString writes all of them into one bracketed line.
 */
using Mana.Model.Reward;

namespace Mana.Model.MainMenu {
    public class LoginBonusItemListCell {
        public RewardType RewardType { get; private set; }
        public int ItemId { get; private set; }
        public int Amount { get; private set; }
        public bool IsAlreadyGet { get; private set; }
        public bool IsNewest { get; private set; }
        public bool IsNext { get; private set; }
        public int DayCount { get; private set; }


        public LoginBonusItemListCell(RewardType rewardType, int itemId, int amount,
            bool isAlreadyGet, bool isNewest, bool isNext, int dayCount
            ) {
            RewardType = rewardType;
            ItemId = itemId;
            Amount = amount;
            IsAlreadyGet = isAlreadyGet;
            IsNewest = isNewest;
            IsNext = isNext;
            DayCount = dayCount;
        }

        public override string ToString() {
            return string.Format("[LoginBonusItemListCell: RewardType={0}, ItemId={1}, Amount={2}, IsAlreadyGet={3}, IsNewest={4}, IsNext={5}, DayCount={6}]", RewardType, ItemId, Amount, IsAlreadyGet, IsNewest, IsNext, DayCount);
        }
    }
}
