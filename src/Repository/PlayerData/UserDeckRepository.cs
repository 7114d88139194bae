/*
 * Converts between stored deck entries and UserDeckModel. It also accepts two other deck shapes,
 * UserDeck and InitDeckModel, by first rebuilding each as a UserDeckModel and passing it to the
 * main Store. Card IDs are kept on the entry as GuardProperty.GuardUint wrappers, so reading
 * unwraps each one through Value and storing wraps each ID again. Every write, including Remove,
 * ends by registering the entry with the caller's transaction.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.PlayerData;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Library;
using Mana.Model.Deck;

namespace Mana.Repository.PlayerData
{
    // デッキ
    public class UserDeckRepository : PlayerDaoRepositoryBase<UserDeckData, UserDeckDataEntry, UserDeckModel>, IUserDeckRepository
    {
        #region コンストラクタ

        public UserDeckRepository()
        {
        }

        #endregion

        #region Repository

        public override UserDeckModel CreateById(uint id)
        {
            // ID 0 means no deck; null is also returned when no entry has the ID.
            if (id == 0)
            {
                return null;
            }

            var userEntry = GetEntry(id);
            if (userEntry == null)
            {
                return null;
            }

            return _CreateByEntry(userEntry);
        }

        public override List<UserDeckModel> CreateAll()
        {
            var vos = GetAllEntries().Select(entry => _CreateByEntry(entry));
            return vos.ToList();
        }

        private UserDeckModel _CreateByEntry(UserDeckDataEntry daoEntry)
        {
            // Card order is kept: the stored wrappers are unwrapped in sequence into a uint array.
            var model = new UserDeckModel(
											daoEntry.ID,
											daoEntry.Name,
											daoEntry.AllianceId,
											daoEntry.GuardianId,
											daoEntry.CardIds.Select(cardId => cardId.Value).ToArray(),
                                            daoEntry.LastBattleDateTime);
            return model;
        }

        public override void Store(UserDeckModel model, MIDEFEN.Repository.IStorableDaoTransaction tx)
        {
            var entry = GetEntryOrInsert(model.ID, true);
            entry.Name.Value = model.Name;
            entry.AllianceId.Value = model.AllianceId;
            entry.GuardianId.Value = model.GuardianId;
            // The whole card array is replaced rather than merged, so a 30-card deck stored over a
            // 40-card entry leaves exactly 30 wrappers.
            entry.CardIds = model.CardIds.Select(cardId => new GuardProperty.GuardUint(cardId)).ToArray();
            entry.LastBattleDateTime.Value = model.LastBattleDateTime;

            tx.Register(entry);
        }

        #endregion

        /// <summary>
        /// Copies CardIdList into a new array with ToArray, then delegates to the model-based
        /// Store.
        /// </summary>
        public void Store(UserDeck userDeck, MIDEFEN.Repository.IStorableDaoTransaction tx)
        {
            var model = new UserDeckModel(
                                                userDeck.ID,
                                                userDeck.Name,
                                                userDeck.AllianceId,
                                                userDeck.GuardianId,
                                                userDeck.CardIdList.ToArray(),
                                                userDeck.LastBattleDateTime);
            Store(model, tx);
        }

        /// <summary>
        /// An initial deck is stored with an empty string as LastBattleDateTime, and its card array
        /// is passed on as given.
        /// </summary>
        public void Store(InitDeckModel initDeckModel, MIDEFEN.Repository.IStorableDaoTransaction tx)
        {
            var model = new UserDeckModel(
                                                initDeckModel.ID,
                                                initDeckModel.Name,
                                                initDeckModel.AllianceId,
                                                initDeckModel.GuardianId,
                                                initDeckModel.CardIds,
                                                string.Empty);
            Store(model, tx);
        }

        /// <summary>
        /// The entry is removed first and then registered, so the transaction receives it in its
        /// removed state.
        /// </summary>
        public void Remove(uint id, MIDEFEN.Repository.IStorableDaoTransaction tx)
        {
            var entry = GetEntry(id);
            RemoveEntry(entry);
            tx.Register(entry);
        }
    }
}
