/*
 * Event data for a terrain entering the field, holding just the new terrain model that
 * terrain-creation timing conditions inspect.
 */
namespace Mana.Model.Battle.Skill.TimingInfo
{
    public class TerrainOnEnterBattleFieldTimingInfo : ITimingInfo
    {
        public TerrainOnEnterBattleFieldTimingInfo(ILifeModel enterBattleFieldLifeModel)
        {
            EnterBattleFieldLifeModel = enterBattleFieldLifeModel;
        }

        public ILifeModel EnterBattleFieldLifeModel { get; private set; }
    }
}
