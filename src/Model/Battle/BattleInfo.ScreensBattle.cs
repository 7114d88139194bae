namespace Mana.Model.Battle
{
	/// <summary>
	/// The debug menu's forced result: the result state takes a forced win, then a forced loss,
	/// before it looks at the guardians' life.
	/// </summary>
	public partial class BattleInfo
	{
		public bool ForceWinResult { get; set; }

		public bool ForceLoseResult { get; set; }
	}
}
