/*
 * Builds CardTribeModel objects, each holding an ID from the card tribe master table and the name
 * from the tribe text entry with that ID. CreateById fetches both entries from _masterContext and
 * passes them to _CreateByEntry, which falls back to a placeholder text entry. CreateAll applies
 * CreateById to every tribe ID.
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
	/// カード種族のマスタリポジトリ
	/// </summary>
	public class CardTribeRepository : MasterDaoRepositoryBase<CardTribeMaster, CardTribeMasterEntry, CardTribeModel>
	{
		/// masterContext
		private IDefaultMasterContext _masterContext = null;

		 /// <summary>
		 /// Leaves _masterContext null, so lookups need an instance from GetRepository or from the
		 /// context constructor.
		 /// </summary>
		 public CardTribeRepository()
		{
		}

		public CardTribeRepository(IDefaultMasterContext masterContext)
		{
			this._masterContext = masterContext;
		}

		/// デフォルトのリポジトリでリポジトリを構築する
		public static CardTribeRepository GetRepository()
		{
			return new CardTribeRepository(MasterContextMap.Default);
		}

		/// <summary>
		/// IDから作成
		/// </summary>
		public override CardTribeModel CreateById(uint id)
		{
			// ID 0 means no tribe and returns null.
			if(id == 0)
				return null;
				
			var entry = this._masterContext.CardTribeMaster.GetEntry(id);
			MANA_ASSERT.IsNotNull(entry, Mana.Model.Config.ErrorCode.IS_NULL, "CardTribeのID:" + id.ToString() + "がnullです");
			
			// May be null when the tribe has no text; this is not asserted.
			var textEntry = this._masterContext.CardTribeTextMaster.GetEntry(id);
			
			return this._CreateByEntry(entry, textEntry);
		}


		/// <summary>
		/// 全ての要素を取得
		/// </summary>
		public override List<CardTribeModel> CreateAll()
		{
			var entries = this._masterContext.CardTribeMaster.GetAllEntries();
			var instances = new List<CardTribeModel>();

			for (int i = 0; i < entries.Count; i++)
			{
				// An entry with ID 0 would add null to the list.
				instances.Add(this.CreateById(entries[i].ID));
			}

			return instances;
		}
		
		/// <summary>
		/// Entryから作成
		/// </summary>
		private CardTribeModel _CreateByEntry(CardTribeMasterEntry daoEntry, CardTribeTextMasterEntry textDaoEntry)
		{
			// テキストのEntryが見つからない場合は IDを表示させる
			if (textDaoEntry == null)
			{
				textDaoEntry = new CardTribeTextMasterEntry();

				if (UnityEngine.Debug.isDebugBuild)
				{
					// すべての項目に ID:999に対応するテキストマスタのIDがありません と表示
					PropertyInfo[] propertyInfos = textDaoEntry.GetType().GetProperties();
					foreach (var propertyInfo in propertyInfos)
					{
						if (propertyInfo.Name == "ID") continue;
						if (propertyInfo.Name == "IDAsString") continue;

						// For tribe ID 3 in a debug build, each property except the two ID ones
						// gets the message with 3 in it; otherwise the defaults remain.
						propertyInfo.SetValue(textDaoEntry, string.Format("ID:{0}に対応するテキストマスタのIDがありません",daoEntry.ID), null);
					}
				}
			}
			
			var model = new CardTribeModel(daoEntry.ID, textDaoEntry.Name);

			return model;
		}
	}
}
