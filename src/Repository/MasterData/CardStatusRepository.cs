/*
 * Builds CardStatusModel objects from the card status master table, taking the name from the card
 * status text entry with the same ID. CreateById looks up both entries in _masterContext and
 * passes them to _CreateByEntry, which uses a placeholder text entry if none is found. CreateAll
 * calls CreateById for each entry ID. Unlike the card lookup, the status lookup passes the raw ID
 * without a GuardUint wrapper.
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
	/// カードステータスのマスタリポジトリ
	/// </summary>
	public class CardStatusRepository : MasterDaoRepositoryBase<CardStatusMaster, CardStatusMasterEntry, CardStatusModel>
	{
		/// masterContext
		private IDefaultMasterContext _masterContext = null;

		 /// <summary>
		 /// Leaves _masterContext null, so use the context constructor or GetRepository before any
		 /// lookup.
		 /// </summary>
		 public CardStatusRepository()
		{
		}

		public CardStatusRepository(IDefaultMasterContext masterContext)
		{
			this._masterContext = masterContext;
		}

		/// デフォルトのリポジトリでリポジトリを構築する
		public static CardStatusRepository GetRepository()
		{
			return new CardStatusRepository(MasterContextMap.Default);
		}

		/// <summary>
		/// IDから作成
		/// </summary>
		public override CardStatusModel CreateById(uint id)
		{
			// ID 0 means no status and returns null.
			if(id == 0)
				return null;
				
			var entry = this._masterContext.CardStatusMaster.GetEntry(id);
			MANA_ASSERT.IsNotNull(entry, Mana.Model.Config.ErrorCode.IS_NULL, "CardStatusのID:" + id.ToString() + "がnullです");
			
			// This lookup can return null, in which case the name comes from the placeholder.
			var textEntry = this._masterContext.CardStatusTextMaster.GetEntry(id);
			
			return this._CreateByEntry(entry, textEntry);
		}


		/// <summary>
		/// 全ての要素を取得
		/// </summary>
		public override List<CardStatusModel> CreateAll()
		{
			var entries = this._masterContext.CardStatusMaster.GetAllEntries();
			var instances = new List<CardStatusModel>();

			for (int i = 0; i < entries.Count; i++)
			{
				// Rebuilding through CreateById joins each name, and an ID of 0 would add null.
				instances.Add(this.CreateById(entries[i].ID));
			}

			return instances;
		}
		
		/// <summary>
		/// Entryから作成
		/// </summary>
		private CardStatusModel _CreateByEntry(CardStatusMasterEntry daoEntry, CardStatusTextMasterEntry textDaoEntry)
		{
			// テキストのEntryが見つからない場合は IDを表示させる
			if (textDaoEntry == null)
			{
				textDaoEntry = new CardStatusTextMasterEntry();

				if (UnityEngine.Debug.isDebugBuild)
				{
					// すべての項目に ID:999に対応するテキストマスタのIDがありません と表示
					PropertyInfo[] propertyInfos = textDaoEntry.GetType().GetProperties();
					foreach (var propertyInfo in propertyInfos)
					{
						if (propertyInfo.Name == "ID") continue;
						if (propertyInfo.Name == "IDAsString") continue;

						// In debug builds a status with ID 40 gets the message containing 40 in
						// each property except the two ID ones; release builds leave them at their
						// defaults.
						propertyInfo.SetValue(textDaoEntry, string.Format("ID:{0}に対応するテキストマスタのIDがありません",daoEntry.ID), null);
					}
				}
			}
			
			// Only Name comes from the text entry; the other arguments are passed by position and
			// must follow the CardStatusModel constructor's order.
			var model = new CardStatusModel(daoEntry.ID, daoEntry.AllianceId, daoEntry.Rarity, daoEntry.IsUserUnusable, daoEntry.IsUnsearchable, daoEntry.MaxNumInDeck, daoEntry.Power, daoEntry.Toughness, daoEntry.Cost, daoEntry.Element, daoEntry.CardType, daoEntry.ValidDeckGuardianId, daoEntry.TribeId, daoEntry.SkillId1, daoEntry.SkillId2, daoEntry.SkillId3, daoEntry.IsBanned, textDaoEntry.Name);

			return model;
		}
	}
}
