using System.IO;

namespace Mana.Library
{
	/// <summary>
	/// The device battery as the battle screen's indicator shows it: the charge in percent and
	/// whether it is charging. Read from the host's power supply (Linux /sys/class/power_supply);
	/// a host without a battery reports full and Unknown.
	/// </summary>
	public static class BatteryManager
	{
		public enum State
		{
			Unknown,
			Charging,
			Discharging,
			NotCharging,
			Full
		}

		private const string _POWER_SUPPLY_PATH = "/sys/class/power_supply";

		public static int GetBatteryLevel()
		{
			var capacity = _ReadBatteryFile("capacity");
			int level;
			if (capacity != null && int.TryParse(capacity, out level))
			{
				return level;
			}
			return 100;
		}

		public static State GetBatteryStatus()
		{
			switch (_ReadBatteryFile("status"))
			{
				case "Charging":
					return State.Charging;
				case "Discharging":
					return State.Discharging;
				case "Not charging":
					return State.NotCharging;
				case "Full":
					return State.Full;
				default:
					return State.Unknown;
			}
		}

		private static string _ReadBatteryFile(string name)
		{
			if (!Directory.Exists(_POWER_SUPPLY_PATH))
			{
				return null;
			}
			foreach (var supply in Directory.GetDirectories(_POWER_SUPPLY_PATH, "BAT*"))
			{
				var path = Path.Combine(supply, name);
				if (File.Exists(path))
				{
					return File.ReadAllText(path).Trim();
				}
			}
			return null;
		}
	}
}
