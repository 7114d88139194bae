/*
 * Immutable event data for a creature entering the field: the entering model, the terrain card
 * beneath it and an optional chosen battle target. Both extras default to null.
 * HasChoiceBattleTarget reports whether a target was supplied, and TimingConditionFactory reads
 * the entering model and below terrain.
 */
using Mana.Model.Card;

namespace Mana.Model.Battle.Skill.TimingInfo
{
    public class CreatureOnEnterBattleFieldTimingInfo : ITimingInfo, ITimingInfoChoiceBattleTarget
    {
        public CreatureOnEnterBattleFieldTimingInfo(
            ILifeModel enterBattleFieldLifeModel,
            UserCard belowTerrain = null,
            BattleTargetInfo choiceBattleTargetInfo = null
        )
        {
            EnterBattleFieldLifeModel = enterBattleFieldLifeModel;
            BelowTerrain = belowTerrain;
            ChoiceBattleTargetInfo = choiceBattleTargetInfo;
        }

        public bool HasChoiceBattleTarget()
        {
            return ChoiceBattleTargetInfo != null;
        }

        public UserCard BelowTerrain { get; private set; }

        public BattleTargetInfo ChoiceBattleTargetInfo { get; private set; }

        public ILifeModel EnterBattleFieldLifeModel { get; private set; }
    }
}
