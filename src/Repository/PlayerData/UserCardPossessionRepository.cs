/*
 * Maps stored card possession entries, each a card id with a held count, to
 * UserCardPossessionModel, and serves as the IUserCardPossessionRepository. Lookups go by record
 * ID or by card id. Writing accepts either a normal model or an InitCardPossessionModel, and both
 * overloads upsert the entry for the model's ID, set card id and count, and register it with the
 * transaction. CreateUserCardPossession gathers every stored possession into one
 * UserCardPossession.
 */
using System.Collections.Generic;
using System.Linq;
using MIDEFEN.Repository;
using Mana.Dao.PlayerData;
using Mana.Model.Deck;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Repository.PlayerData;

namespace Mana.Repository.PlayerData
{
	/// <summary>
	/// UserCardPossessionのリポジトリ。
	/// </summary>
	public class UserCardPossessionRepository :
		PlayerDaoRepositoryBase<UserCardPossessionData, UserCardPossessionDataEntry, UserCardPossessionModel>,
		IUserCardPossessionRepository
	{
		//--------------------------------------------------------------------------------
		// public API
		//--------------------------------------------------------------------------------

		// IDからCreate
		public override UserCardPossessionModel CreateById(uint id)
		{
			// ID 0 short-circuits to null without touching storage.
			if (id == 0) {
				return null;
			}

			var daoEntry = this.GetEntry(id);
			if (daoEntry == null) {
				return null;
			}

			return _CreateByEntry(daoEntry);
		}

		// すべてCreate
		public override List<UserCardPossessionModel> CreateAll()
		{
			return this.GetAllEntries().Select(entry => _CreateByEntry(entry)).ToList();
		}

		// エントリからCreate
		private UserCardPossessionModel _CreateByEntry(UserCardPossessionDataEntry daoEntry)
		{
			var model = new UserCardPossessionModel(
				daoEntry.ID,
				daoEntry.CardId,
				daoEntry.Num
			);
			return model;
		}

		// Store
		public override void Store(UserCardPossessionModel model, IStorableDaoTransaction tx)
		{
			// The count is overwritten, not added to the stored value.
			var entry = this.GetEntryOrInsert(model.ID);

			entry.CardId.Value = model.CardId;
			entry.Num.Value = model.Num;

			tx.Register(entry);
		}

		// 初期カード所持数データを保存
		public void Store(InitCardPossessionModel initCardPossessionModel, IStorableDaoTransaction tx)
		{
			// Same upsert as the other overload but fed from initial possession data, so an
			// existing entry with that ID is overwritten.
			var entry = this.GetEntryOrInsert(initCardPossessionModel.ID);

			entry.CardId.Value = initCardPossessionModel.CardId;
			entry.Num.Value = initCardPossessionModel.Num;

			tx.Register(entry);
		}

		// カードIDからCreate
		public UserCardPossessionModel CreateByCardId(uint cardId)
		{
			// The first entry whose CardId matches wins; null when the card is not held in any
			// entry.
			var entry = GetFirstMatchedEntry((entry_) => entry_.CardId == cardId);
			if (entry != null) {
				return _CreateByEntry(entry);
			}
			return null;
		}
		
		// ユーザーカード所持数を生成
		public UserCardPossession CreateUserCardPossession()
		{
			// Passes a new list of all models read at call time, empty when nothing is stored.
			return new UserCardPossession(CreateAll());
		}
	}
}
