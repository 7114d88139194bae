/*
 * Base for player-data repositories backed by a live DAO. The DAO is fetched lazily from
 * HeapManager under the full name of its type. Reads and queries go through Dao, while subclasses
 * build models and implement Store. RemoveAllEntry removes each entry and registers it with the
 * transaction so the removal is tracked there.
 */
using System; 
using System.Collections.Generic; 
using TeldaRel.Transaction;
using MIDEFEN.Repository;

namespace Mana.Repository
{
	public abstract partial class PlayerDaoRepositoryBase<TDao, TDaoEntry, TModel> : IRemovableRepository, IPlayerDataRepository<TModel>
	where TDao : MutableDaoBase<TDaoEntry> 
	where TDaoEntry : DaoEntry, new() 
	where TModel : new()
	{
		private TDao _dao;

		public PlayerDaoRepositoryBase()
		{
		}

		public TDao Dao
		{
			get
			{
				// The fetched DAO is kept for later calls. A null result is fetched again on the
				// next access.
				if (_dao == null)
				{
					_dao = (TDao)HeapManager.Get(typeof(TDao).FullName);
				}
				return _dao;
			}
		}
		public abstract TModel CreateById(uint id);

		public abstract List<TModel> CreateAll();

		public void RemoveAllEntry(StorableDaoTransaction tx)
		{
			var entries = GetAllEntries();
			for (int i = 0; i < entries.Count; i++)
			{
				TDaoEntry entry = entries[i];
				RemoveEntry(entry);
				// Each removed entry is registered with the transaction.
				tx.Register(entry);
			}
		}

		public abstract void Store(TModel model, IStorableDaoTransaction tx);

		protected TDaoEntry GetEntry(uint id)
		{
			// The DAO is keyed by the ID's decimal string, for example 42 becomes "42". An entry
			// of another type comes back as null through the as-cast.
			return Dao.GetEntry(id.ToString()) as TDaoEntry;
		}

		/// <summary>
		/// 全テーブルのデータを取得する
		/// </summary>
		/// <returns>The all entries.</returns>
		protected IList<TDaoEntry> GetAllEntries()
		{
			return Dao.Entries<TDaoEntry>();
		}

		/// <summary>
		/// クエリを引数で指定して、取得したいレコードを絞って取得する
		/// </summary>
		/// <param name="predicate">Predicate.</param>
		protected IList<TDaoEntry> GetAllMatchedEntry(Predicate<TDaoEntry> predicate)
		{
			return Dao.GetAllMatchedEntry(predicate);
		}

		/// <summary>
		/// クエリを引数で指定して、取得したいレコードの最初の1件を絞って取得する
		/// </summary>
		/// <param name="predicate">Predicate.</param>
		protected TDaoEntry GetFirstMatchedEntry(Predicate<TDaoEntry> predicate)
		{
			return Dao.GetFirstMatchedEntry(predicate);
		}


		/// <summary>
		/// 引数で指定したIDのエントリが既についていたら直接返却して、無い場合は、一旦Insertを行う
		/// </summary>
		/// <returns>The entry or insert.</returns>
		/// <param name="Id">Id.</param>
		protected TDaoEntry GetEntryOrInsert(uint Id, bool isAutoIncrement = true)
		{
			var t = this.GetEntry(Id);
			if (t == null)
			{
				// The requested ID is used only for the lookup. The new entry is created without
				// it, by InsertNewEntry.
				t = this.InsertNewEntry(isAutoIncrement);
			}
			return t;
		}

		protected TDaoEntry InsertNewEntry(bool isAutoIncrement = true)
		{
			return this.InsertNewEntry(null, isAutoIncrement);
		}
	}
}
