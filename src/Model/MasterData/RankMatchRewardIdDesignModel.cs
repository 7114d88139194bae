/*
 * Read-only record that maps a rank match reward ID to three display choices: a rank match button
 * type for the colosseum scene and guardian-frame and versus-frame types for the battle scene.
 * Only the ID is kept in a GuardProperty wrapper; the three enum values are plain auto-properties.
 */
using Mana.Model.RankMatchRewardIdDesign;

namespace Mana.Model.MasterData
{
    public class RankMatchRewardIdDesignModel
    {
        /// <summary>
        /// The ID setter writes this wrapper's Value, and the getter returns the wrapper, which is
        /// read back as a uint.
        /// </summary>
        GuardProperty.GuardUint _ID = new GuardProperty.GuardUint();

        public RankMatchRewardIdDesignModel() { }

        public RankMatchRewardIdDesignModel(uint id, ColosseumSceneRankMatchButtonType colosseumSceneRankMatchButtonType, BattleSceneGardianFrameType battleSceneGardianFrameType, BattleSceneVsFrameType battleSceneVsFrameType)
        {
            this.ID = id;
            this.ColosseumSceneRankMatchButtonType = colosseumSceneRankMatchButtonType;
            this.BattleSceneGardianFrameType = battleSceneGardianFrameType;
            this.BattleSceneVsFrameType = battleSceneVsFrameType;
        }

        public uint ID { get { return _ID; } private set { _ID.Value = value; } }
        public ColosseumSceneRankMatchButtonType ColosseumSceneRankMatchButtonType { get; private set; }
        public BattleSceneGardianFrameType BattleSceneGardianFrameType { get; private set; }
        public BattleSceneVsFrameType BattleSceneVsFrameType { get; private set; }
    }
}
