/*
 * One tutorial progress entry per key; SetIntValue can overwrite the integer value, while the key
 * and ID stay fixed.
 */
namespace Mana.Model.PlayerData
{
	public class UserTutorialProgressModel
	{
		public UserTutorialProgressModel()
		{
		}

		public UserTutorialProgressModel(uint id, string progressKey, int progressValue)
		{
			ID = id;
			ProgressKey = progressKey;
			ProgressValue = progressValue;
		}

		public uint ID { get; private set; }

		public string ProgressKey { get; private set; }

		public int ProgressValue { get; private set; }

		public void SetIntValue(int value)
		{
			ProgressValue = value;
		}
	}
}
