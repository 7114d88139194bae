namespace TeldaRel.Transaction
{
	/// <summary>
	/// A repository of one player data table (its models are TModel).
	/// </summary>
	public interface IPlayerDataRepository<TModel>
	{
	}
}
