namespace Mana.Service.Mission.MissionChecker
{
	/// <summary>
	/// An arena challenge was entered; the missions of entering the arena count it once.
	/// </summary>
	public class EnterArenaMissionParameter : IMissionCheckerParameter
	{
	}
}
