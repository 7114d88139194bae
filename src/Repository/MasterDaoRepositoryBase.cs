/*
 * Base for master data repositories: it resolves the master table object from HeapManager under
 * the full type name of TDao and offers lookup by ID, full listing and predicate queries over that
 * table's entries. Subclasses turn entries into models by implementing CreateById and CreateAll.
 * The master is fetched on first access to Master and reused after that.
 */
using System;
using System.Collections.Generic;
using TeldaRel.Transaction;
using UnityEngine;   

namespace Mana.Repository
{

    public abstract class MasterDaoRepositoryBase<TDao, TDaoEntry, TModel> : IMasterDataRepository<TModel>
        where TDao : MasterDaoBase<TDaoEntry>
        where TDaoEntry : DaoEntry, new()
        where TModel : new()
    {
        /// <summary>
        /// マスターデータ
        /// </summary>
        private TDao _master;

        public MasterDaoRepositoryBase()
        {
        }
        
        /// <summary>
        /// マスターデータまたはそれを包含するコンテキストオブジェクト
        /// </summary>
        public TDao Master
        {
            get
            {
                if (null == _master)
                {
                    // The object is cast through object to TDao; if the lookup yields null,
                    // _master stays null and the next access tries again.
                    _master = (TDao)(object) HeapManager.Get(typeof(TDao).FullName);
                }
                return _master;
            }
        }
        
        public abstract TModel CreateById(uint id);
        
        public abstract List<TModel> CreateAll();
        
        /// <summary>
        /// IDによるエントリ取得
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public TDaoEntry GetEntry( uint id )
        {
            // Entries are keyed by string, so ID 42 is looked up as "42"; the as cast yields null
            // when the entry is not a TDaoEntry.
            return this.Master.GetEntry( id.ToString() ) as TDaoEntry;
        }
        
        /// <summary>
        /// マスターが持つ全エントリの取得
        /// </summary>
        /// <returns></returns>
        public IList<TDaoEntry> GetAllEntries()
        {
            return this.Master.Entries<TDaoEntry>();
        }
        
        /// <summary>
        /// 指定条件に一致したすべてのエントリを返す
        /// </summary>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public IList<TDaoEntry> GetAllMatchedEntry( Predicate<TDaoEntry> predicate )
        {
            return this.Master.GetAllMatchedEntry( predicate );
        }
        
        /// <summary>
        /// 指定条件に一致した最初のエントリを返す
        /// </summary>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public TDaoEntry GetFirstMatchedEntry( Predicate<TDaoEntry> predicate )
        {
            return this.Master.GetFirstMatchedEntry( predicate );
        }
    }
}
