namespace TeldaRel.Transaction
{
	/// <summary>
	/// Dropping the player's data tables from the heap (the debug menus' data reset).
	/// </summary>
	public static partial class HeapManager
	{
		/// <summary>
		/// Removes every player data table (TransactionSetting.PlayerClassFullNames) from the heap; the master
		/// data tables stay.
		/// </summary>
		public static void ResetSakashoPlayerData()
		{
			foreach (var fullName in TransactionSetting.PlayerClassFullNames)
			{
				Remove(fullName);
			}
		}
	}
}
