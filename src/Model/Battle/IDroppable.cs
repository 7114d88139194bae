/*
 * Drop contract: an IsUsable flag plus the item's skill target type and card type.
 */
using Mana.Model.Battle.Skill;
using Mana.Model.Card;

namespace Mana.Model.Battle
{
    public interface IDroppable
    {
        bool IsUsable { get; }

        SkillTargetType GetTargetType();
        CardType GetCardType();
    }
}
