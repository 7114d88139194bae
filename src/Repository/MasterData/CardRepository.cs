/*
 * Builds CardModel objects from the card master table, pairing each entry with the card text entry
 * of the same ID for the artist name and flavor text. CreateById reads both entries from
 * _masterContext and hands them to _CreateByEntry, which substitutes a placeholder text entry when
 * none exists. CreateAll runs CreateById for every card ID.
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
	/// カードのマスタリポジトリ
	/// </summary>
	public class CardRepository : MasterDaoRepositoryBase<CardMaster, CardMasterEntry, CardModel>
	{
		/// masterContext
		private IDefaultMasterContext _masterContext = null;

		 /// <summary>
		 /// Leaves _masterContext null, so lookups need the context constructor or GetRepository.
		 /// </summary>
		 public CardRepository()
		{
		}

		public CardRepository(IDefaultMasterContext masterContext)
		{
			this._masterContext = masterContext;
		}

		/// デフォルトのリポジトリでリポジトリを構築する
		public static CardRepository GetRepository()
		{
			return new CardRepository(MasterContextMap.Default);
		}

		/// <summary>
		/// IDから作成
		/// </summary>
		public override CardModel CreateById(uint id)
		{
			// ID 0 means no card and yields null.
			if(id == 0)
				return null;
				
			var entry = this._masterContext.CardMaster.GetEntry(new GuardProperty.GuardUint(id));
			MANA_ASSERT.IsNotNull(entry, Mana.Model.Config.ErrorCode.IS_NULL, "CardのID:" + id.ToString() + "がnullです");
			
			// A missing text entry is not asserted; _CreateByEntry covers that case.
			var textEntry = this._masterContext.CardTextMaster.GetEntry(id);
			
			return this._CreateByEntry(entry, textEntry);
		}


		/// <summary>
		/// 全ての要素を取得
		/// </summary>
		public override List<CardModel> CreateAll()
		{
			var entries = this._masterContext.CardMaster.GetAllEntries();
			var instances = new List<CardModel>();

			for (int i = 0; i < entries.Count; i++)
			{
				// Each ID is looked up again so its text gets joined, and an ID of 0 would add
				// null to the list.
				instances.Add(this.CreateById(entries[i].ID));
			}

			return instances;
		}
		
		/// <summary>
		/// Entryから作成
		/// </summary>
		private CardModel _CreateByEntry(CardMasterEntry daoEntry, CardTextMasterEntry textDaoEntry)
		{
			// テキストのEntryが見つからない場合は IDを表示させる
			if (textDaoEntry == null)
			{
				textDaoEntry = new CardTextMasterEntry();

				if (UnityEngine.Debug.isDebugBuild)
				{
					// すべての項目に ID:999に対応するテキストマスタのIDがありません と表示
					PropertyInfo[] propertyInfos = textDaoEntry.GetType().GetProperties();
					foreach (var propertyInfo in propertyInfos)
					{
						if (propertyInfo.Name == "ID") continue;
						if (propertyInfo.Name == "IDAsString") continue;

						// In debug builds, for card ID 500, every property except the two ID ones
						// receives the message with 500 in it; release builds leave them at their
						// defaults.
						propertyInfo.SetValue(textDaoEntry, string.Format("ID:{0}に対応するテキストマスタのIDがありません",daoEntry.ID), null);
					}
				}
			}
			
			// Arguments are positional and must follow the CardModel constructor's order; only the
			// last two come from the text entry.
			var model = new CardModel(daoEntry.ID, daoEntry.CardStatusId, daoEntry.IsGolden, daoEntry.DustNumForBuy, daoEntry.DustNumForSell, daoEntry.ImageId, daoEntry.SummonAnimationId, daoEntry.FlavorTextVoiceId, daoEntry.ExpansionId, daoEntry.SerialId, daoEntry.ReleaseDate, daoEntry.AttackVoiceName, daoEntry.SummonVoiceName, daoEntry.DeathVoiceName, textDaoEntry.ArtistName, textDaoEntry.FlavorText);

			return model;
		}
	}
}
