/*
 * Holds two enums for PvP views: the kind of match, and the matching state.
 */
namespace Mana.GameComponent.Common.UI
{
	public class PvPViewState 
	{
		public PvPViewState()
		{
		}

		public enum MatchMode
		{
			None,
			RankMatch,
			EventMatch,
			FreeMatch,
			PrivateMatch,
		}

		public enum MatchingState
		{
			None,
			Finding,
			Canceled,
			Found,
			NotFound,
		}
	}
}
