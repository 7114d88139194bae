/*
 * Event data for a death: the model that died and the terrain card beneath it, both read by
 * TimingConditionFactory.
 */
using Mana.Model.Card;

namespace Mana.Model.Battle.Skill.TimingInfo
{
    public class OnDieTimingInfo : ITimingInfo
    {
        public OnDieTimingInfo(ILifeModel diedLifeModel, UserCard belowTerrain)
        {
            DiedLifeModel = diedLifeModel;
            BelowTerrain = belowTerrain;
        }

        public ILifeModel DiedLifeModel { get; private set; }

        public UserCard BelowTerrain { get; private set; }
    }
}
