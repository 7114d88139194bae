/*
 * Holds the three candidate guardian ids offered for one arena pick as separate properties, set
 * once by the constructor and left zero by the parameterless one.
 */
namespace Mana.Model.PlayerData
{
	// アリーナで選択候補の守護獣
	public class UserArenaPickGuardianModel
	{
		public UserArenaPickGuardianModel()
		{
		}

		public UserArenaPickGuardianModel(uint id, uint guardianId1, uint guardianId2, uint guardianId3)
		{
			ID = id;
			GuardianId1 = guardianId1;
			GuardianId2 = guardianId2;
			GuardianId3 = guardianId3;
		}

		public uint ID { get; private set; }

		public uint GuardianId1 { get; private set; }

		public uint GuardianId2 { get; private set; }

		public uint GuardianId3 { get; private set; }
	}
}
