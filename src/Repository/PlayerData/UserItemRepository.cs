/*
 * Tracks held item counts, each entry pairing an item ID and item type with a count. CreateById
 * and CreateAll read entries as UserItemModel, and CreateByItemId finds the first entry by item ID
 * alone. GiveByItemeIdAndType and ConsumeByItemeIdAndType match on both ID and type and change the
 * count directly on the stored entry. Every write registers the entry with the caller's
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.PlayerData;
using Mana.Model.PlayerData;
using Mana.MasterContext;

namespace Mana.Repository.PlayerData
{
    // ユーザアイテム情報
    public class UserItemRepository : PlayerDaoRepositoryBase<UserItemData, UserItemDataEntry, UserItemModel>
    {
        #region コンストラクタ

        public UserItemRepository()
        {
        }

        #endregion

        #region Repository

        public override UserItemModel CreateById(uint id)
        {
            // ID 0 and unknown IDs both return null.
            if (id == 0)
            {
                return null;
            }

            var userItemEntry = GetEntry(id);
            if (userItemEntry == null)
            {
                return null;
            }

            return _CreateByEntry(userItemEntry);
        }

        public override List<UserItemModel> CreateAll()
        {
            var userItemModels = GetAllEntries().Select(entry => _CreateByEntry(entry));
            return userItemModels.ToList();
        }

        private UserItemModel _CreateByEntry(UserItemDataEntry daoEntry)
        {
            var userItemModel = new UserItemModel(daoEntry.ID, daoEntry.ItemID, daoEntry.ItemType, daoEntry.Num);
            return userItemModel;
        }

        public override void Store(UserItemModel model, MIDEFEN.Repository.IStorableDaoTransaction tx)
        {
            var entry = GetEntryOrInsert(model.ID, true);
            entry.ItemID.Value = model.ItemID;
            entry.ItemType = model.ItemType;
            entry.Num.Value = model.Num;

            tx.Register(entry);
        }

        #endregion

        /// <summary>
        /// Matches on ItemID only, so when one ID is held under several types the first matching
        /// entry is returned.
        /// </summary>
        public UserItemModel CreateByItemId(uint itemId)
        {
            if (itemId == 0)
            {
                return null;
            }

            var userItemEntry = GetFirstMatchedEntry(entry => entry.ItemID == itemId);
            if (userItemEntry == null)
            {
                return null;
            }

            return _CreateByEntry(userItemEntry);
        }

        /// <summary>
        /// Adds num to the held count, creating the entry with that count when the item is not yet
        /// held. The existing entry is found by both item id and item type.
        /// </summary>
        public void GiveByItemeIdAndType(uint itemId, Model.UserItem.UserItemType itemType, int num, MIDEFEN.Repository.IStorableDaoTransaction tx)
        {
            var userItemEntry = GetFirstMatchedEntry(entry => entry.ItemID == itemId && entry.ItemType == itemType);
            var userItem = userItemEntry == null ? null : _CreateByEntry(userItemEntry);
            if (userItem == null)
            {
                // With no entry for this ID and type, a new model with ID 0 and the given count
                // goes through Store; giving 3 of an unheld item leaves a count of 3.
                userItem = new UserItemModel(0u, itemId, itemType, num);
                Store(userItem, tx);
            }
            else
            {
                var entry = GetEntryOrInsert(userItem.ID, true);
                // Adds to the entry's current count, so 4 held plus 3 given leaves 7.
                entry.Num.Value = entry.Num.Value + num;

                tx.Register(entry);
            }
        }

        public void ConsumeByItemeIdAndType(uint itemId, Model.UserItem.UserItemType itemType, int num, MIDEFEN.Repository.IStorableDaoTransaction tx)
        {
            // First throws InvalidOperationException when no entry has this ID and type, so
            // consuming an item never held fails before the count check.
            var entry = GetAllEntries().First(a => a.ItemID == itemId && a.ItemType == itemType);
            // Held 5 and using 3 leaves 2; held 3 and using 5 throws with the item ID, held count
            // and requested count, and the entry is neither changed nor registered.
            if(entry.Num < num)
            {
                throw new Exception(string.Format("アイテム数が足りません。ID:{0}, 所持数:{1}, 使用数:{2}", itemId, entry.Num, num));
            }

            entry.Num.Value = entry.Num.Value - num;

            tx.Register(entry);
        }
    }
}
