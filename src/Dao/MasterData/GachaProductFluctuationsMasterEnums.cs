namespace Mana.Dao.MasterData
{
	// The codes of the GachaProductFluctuations table's columns. GachaProductFluctuationsModel and its
	// repository see them through `using Mana.Dao.MasterData`, so they stand in this namespace.
	// No caller names a member, so each enum carries only what the table's own codes give.

	/// <summary>
	/// The currency a fluctuating product is paid in, as the table's integer code.
	/// </summary>
	public enum CurrencyType
	{
	}

	/// <summary>
	/// The label shown on a fluctuating product, as the table's integer code.
	/// </summary>
	public enum ProductLabel
	{
	}
}
