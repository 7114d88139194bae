using System.Collections.Generic;
using MIDEFEN.Repository;

namespace TeldaRel.Transaction
{
	/// <summary>
	/// A repository of one player data table: models read by ID or all, stored through a transaction.
	/// </summary>
	public interface IPlayerDataRepository<TModel>
	{
		TModel CreateById(uint id);

		List<TModel> CreateAll();

		void Store(TModel model, IStorableDaoTransaction tx);
	}
}
