/*
 * Looks up one SkillTargetModel for a given SkillTargetType.
 */
using Mana.Model.Battle.Skill;
using Mana.Model.MasterData;

namespace Mana.Repository.MasterData
{
    public interface ISkillTargetRepository
    {
        SkillTargetModel GetByType(SkillTargetType skillTargetType);
    }
}
