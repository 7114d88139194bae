using Mana.Model.Mission;

namespace Mana.Model.MasterData
{
    /// <summary>
    /// Mission a new player starts with: the mission, its status, progress and reset time (raw string).
    /// </summary>
    public class InitMissionModel
    {
        public InitMissionModel()
        {
        }

        public InitMissionModel(uint id, uint missionID, MissionStatus missionStatus, int currentNum, string resetsAt)
        {
            ID = id;
            MissionID = missionID;
            MissionStatus = missionStatus;
            CurrentNum = currentNum;
            ResetsAt = resetsAt;
        }

        public uint ID { get; private set; }

        public uint MissionID { get; private set; }

        public MissionStatus MissionStatus { get; private set; }

        public int CurrentNum { get; private set; }

        public string ResetsAt { get; private set; }
    }
}
