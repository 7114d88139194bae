namespace Mana.Service.Mission.MissionChecker
{
	/// <summary>
	/// What happened in the game that a mission checker measures its missions against (a saved deck, dust got,
	/// a rank reached, ...).
	/// </summary>
	public interface IMissionCheckerParameter
	{
	}
}
