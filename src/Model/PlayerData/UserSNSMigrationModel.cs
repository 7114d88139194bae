/*
 * Per-user SNS migration flag; SetSNSMigrated only ever sets it to true and offers no way to clear
 * it.
 */
namespace Mana.Model.PlayerData
{
	public class UserSNSMigrationModel
	{
		public UserSNSMigrationModel()
		{
		}

		public UserSNSMigrationModel(uint id, bool sNSMigrated)
		{
			ID = id;
			SNSMigrated = sNSMigrated;
		}

		public uint ID { get; private set; }

		public bool SNSMigrated { get; private set; }

		public void SetSNSMigrated()
		{
			SNSMigrated = true;
		}
	}
}
