/*
 * Builds BannerModel objects from the banner master table, pairing each entry with the banner text
 * entry of the same ID. CreateById reads both entries from _masterContext and passes them to
 * _CreateByEntry, which substitutes a placeholder when the text entry is missing. CreateAll runs
 * CreateById on every entry ID.
 */
using System.Collections.Generic;
using System.Reflection;

using Mana.Dao;
using Mana.Dao.MasterData;
using Mana.MasterContext;
using static Mana.Model.Config;
using Mana.Model.MasterData;

using UniRx;

namespace Mana.Repository.MasterData
{
	/// <summary>
	/// バナーのマスタリポジトリ
	/// </summary>
	public class BannerRepository : MasterDaoRepositoryBase<BannerMaster, BannerMasterEntry, BannerModel>
	{
		/// masterContext
		private IDefaultMasterContext _masterContext = null;

		 /// <summary>
		 /// Leaves _masterContext null, so CreateById and CreateAll need an instance from the other
		 /// constructor or from GetRepository.
		 /// </summary>
		 public BannerRepository()
		{
		}

		public BannerRepository(IDefaultMasterContext masterContext)
		{
			this._masterContext = masterContext;
		}

		/// デフォルトのリポジトリでリポジトリを構築する
		public static BannerRepository GetRepository()
		{
			return new BannerRepository(MasterContextMap.Default);
		}

		/// <summary>
		/// IDから作成
		/// </summary>
		public override BannerModel CreateById(uint id)
		{
			// ID 0 means no banner and yields null before any lookup.
			if(id == 0)
				return null;
				
			var entry = this._masterContext.BannerMaster.GetEntry(new GuardProperty.GuardUint(id));
			MANA_ASSERT.IsNotNull(entry, Mana.Model.Config.ErrorCode.IS_NULL, "BannerのID:" + id.ToString() + "がnullです");
			
			// The text entry may be absent; that null is handled in _CreateByEntry instead of
			// asserted.
			var textEntry = this._masterContext.BannerTextMaster.GetEntry(id);
			
			return this._CreateByEntry(entry, textEntry);
		}


		/// <summary>
		/// 全ての要素を取得
		/// </summary>
		public override List<BannerModel> CreateAll()
		{
			var entries = this._masterContext.BannerMaster.GetAllEntries();
			var instances = new List<BannerModel>();

			for (int i = 0; i < entries.Count; i++)
			{
				// Going back through CreateById joins each entry's text, and an entry with ID 0
				// would add null to the list.
				instances.Add(this.CreateById(entries[i].ID));
			}

			return instances;
		}
		
		/// <summary>
		/// Entryから作成
		/// </summary>
		private BannerModel _CreateByEntry(BannerMasterEntry daoEntry, BannerTextMasterEntry textDaoEntry)
		{
			// テキストのEntryが見つからない場合は IDを表示させる
			if (textDaoEntry == null)
			{
				textDaoEntry = new BannerTextMasterEntry();

				if (UnityEngine.Debug.isDebugBuild)
				{
					// すべての項目に ID:999に対応するテキストマスタのIDがありません と表示
					PropertyInfo[] propertyInfos = textDaoEntry.GetType().GetProperties();
					foreach (var propertyInfo in propertyInfos)
					{
						if (propertyInfo.Name == "ID") continue;
						if (propertyInfo.Name == "IDAsString") continue;

						// Every property except ID and IDAsString is given a string, so for banner
						// ID 12 each one holds the message with 12 in it; release builds skip this
						// and keep their defaults.
						propertyInfo.SetValue(textDaoEntry, string.Format("ID:{0}に対応するテキストマスタのIDがありません",daoEntry.ID), null);
					}
				}
			}
			
			// Arguments are positional and must follow the BannerModel constructor's order; only
			// Param1 and Param2 come from the text entry.
			var model = new BannerModel(daoEntry.ID, daoEntry.ImagePath, daoEntry.BannerType, daoEntry.ConditionType, daoEntry.ConditionId, daoEntry.DisplayOrder, daoEntry.IsForBeginner, daoEntry.StartedAt, daoEntry.EndedAt, textDaoEntry.Param1, textDaoEntry.Param2);

			return model;
		}
	}
}
