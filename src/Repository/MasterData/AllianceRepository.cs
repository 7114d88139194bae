/*
 * Builds AllianceModel objects from two tables in the injected master context: the alliance master
 * supplies the IDs, and the alliance text master supplies the name, sub name, ruby name and
 * description. It reads through _masterContext rather than the inherited Master property.
 * CreateAll walks the master entries and calls CreateById for each one. A missing text row is
 * replaced by an empty entry, which debug builds fill with an error message so the gap is visible.
 */
using Mana.Dao.MasterData;
using Mana.MasterContext;
using Mana.Model.MasterData;
using System.Collections.Generic;
using UnityEngine;

namespace Mana.Repository.MasterData
{
    public class AllianceRepository : MasterDaoRepositoryBase<AllianceMaster, AllianceMasterEntry, AllianceModel>
    {
        /// <summary>
        /// Stays null under the parameterless constructor, so it must be set through the other
        /// constructor before CreateById or CreateAll is called.
        /// </summary>
        private IDefaultMasterContext _masterContext;
        
        public AllianceRepository()
        {
            
        }
        
        public AllianceRepository( IDefaultMasterContext masterContext )
        {
            this._masterContext = masterContext;
        }

        public static AllianceRepository GetRepository()
        {
            return new AllianceRepository(MasterContextMap.Default);
        }
        
        /// <summary>
        /// IDによるモデルの生成
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public override AllianceModel CreateById( uint id )
        {
            // ID 0 returns null without touching either table.
            if ( id == 0 ) return null;
            
            var allianceMasterEntry = this._masterContext.AllianceMaster.GetEntry( id );
            
            MANA_ASSERT.IsNotNull( allianceMasterEntry, Mana.Model.Config.ErrorCode.IS_NULL, "AllianceのID:" + id + "がnullです" );
            
            // The text row may be missing; _CreateByEntry substitutes an entry for it.
            var allianceTextMasterEntry = this._masterContext.AllianceTextMaster.GetEntry( id );
            
            var model = this._CreateByEntry( allianceMasterEntry, allianceTextMasterEntry );
            return model;
        }
        
        /// <summary>
        /// すべての陣営モデルの生成
        /// </summary>
        /// <returns></returns>
        public override List<AllianceModel> CreateAll()
        {
            var allianceMasterEntryList = this._masterContext.AllianceMaster.GetAllEntries();
            var models = new List<AllianceModel>();
            
            for( var i=0; i<allianceMasterEntryList.Count; i++ )
            {
                // Each entry is looked up again by its ID, so an entry with ID 0 would add a null
                // model to the list.
                models.Add( this.CreateById(allianceMasterEntryList[i].ID) );
            }

            return models;
        }

        /// <summary>
        /// daoEntryからAllianceModelを生成する
        /// </summary>
        /// <param name="daoEntry"></param>
        /// <returns></returns>
        private AllianceModel _CreateByEntry( AllianceMasterEntry daoEntry, AllianceTextMasterEntry textDaoEntry )
        {
            //====================================================================
            // 多言語対応不備の場合はそれがわかるように全パラメータにエラーを設定しておく
            //====================================================================
            
            if (textDaoEntry == null)
            {
                textDaoEntry = new AllianceTextMasterEntry();
                
                // Release builds keep the new entry's default values instead of the error text.
                if (Debug.isDebugBuild)
                {
                    // Every public property other than ID and IDAsString must accept a string, or
                    // SetValue throws.
                    var properties = textDaoEntry.GetType().GetProperties();
                    
                    foreach (var p in properties)
                    {
                        if (p.Name == "ID") continue;
                        if (p.Name == "IDAsString") continue;
                    
                        // For alliance ID 3 every text field reads "ID:3に対応するテキストマスタのIDがありません".
                        p.SetValue(textDaoEntry, "ID:" + daoEntry.ID + "に対応するテキストマスタのIDがありません", null);
                    }
                }
            }
            
            var model = new AllianceModel(
                daoEntry.ID,
                textDaoEntry.Name,
                textDaoEntry.SubName,
                textDaoEntry.RubyName,
                textDaoEntry.Description
            );
            return model;
        }
    }
}
