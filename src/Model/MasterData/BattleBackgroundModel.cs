/*
 * Holds one battle background record: an ID, the background ID it uses, a BGM name, and whether it
 * may be picked at random. Every setter is private, so the values are fixed once the four-argument
 * constructor runs.
 */
using UniRx;

namespace Mana.Model.MasterData
{
    public class BattleBackgroundModel
    {
        public BattleBackgroundModel()
        {
        }

        public BattleBackgroundModel(uint id, uint backgroundId, string bgmName, bool isRandomAvailable)
        {
            ID = id;
            BackgroundId = backgroundId;
            BgmName = bgmName;
            IsRandomAvailable = isRandomAvailable;
        }

        public uint ID
        {
            get;
            private set;
        }

        public uint BackgroundId
        {
            get;
            private set;
        }

        public string BgmName
        {
            get;
            private set;
        }

        public bool IsRandomAvailable
        {
            get;
            private set;
        }
    }
}
