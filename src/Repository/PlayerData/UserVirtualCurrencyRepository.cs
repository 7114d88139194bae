/*
 * Keeps the player's currency balances in a static in-memory pool of UserVirtualCurrencyModel
 * instead of writing entries through a transaction. The transactional Store override only reports
 * an invalid call. Initialize, the balance overload and the purchase-result overload all go
 * through the single-argument Store. That Store drops any pooled model with the same currency ID,
 * adds the new one and raises an update event. Get and the event hand out the result of Clone, not
 * the pooled instance. CreateById and CreateAll read stored entries, not the pool.
 */
using static MIDEFEN.Domain.TransactionObject.SakashoPurchase;
using System.Collections.Generic;
using System.Linq;
using MIDEFEN.DomainEvents;
using TeldaRel.Transaction;
using MIDEFEN.Repository;
using Mana.Dao.PlayerData;
using static Mana.Model.Config;
using Mana.Model.PlayerData;
using UnityEngine;

namespace Mana.Repository.PlayerData
{
    /// <summary>
    /// 保持通貨リポジトリ
    /// </summary>
    public class UserVirtualCurrencyRepository : PlayerDaoRepositoryBase<UserVirtualCurrencyData, UserVirtualCurrencyDataEntry, UserVirtualCurrencyModel>
    {
        /// <summary>
        /// Static, so every instance of the repository shares one pool. Store removes existing
        /// matches before adding, so the pool holds at most one model per currency ID.
        /// </summary>
        private static List<UserVirtualCurrencyModel> _pool = new List<UserVirtualCurrencyModel>();

        public override UserVirtualCurrencyModel CreateById(uint id)
        {
            if (id == 0)
            {
                return null;
            }

            var entry = GetEntry(id);

            if (entry == null)
            {
                return null;
            }

            return _CreateByEntry(entry);
        }

        public override List<UserVirtualCurrencyModel> CreateAll()
        {
            return GetAllEntries().Select((entry) =>
            {
                return _CreateByEntry(entry);
            }).ToList();
        }

        private UserVirtualCurrencyModel _CreateByEntry(UserVirtualCurrencyDataEntry daoEntry)
        {
            var model = new UserVirtualCurrencyModel(daoEntry.ID, daoEntry.CurrencyID, daoEntry.Balance);
            return model;
        }

        /// <summary>
        /// 使わない
        /// 呼ばれたらエラーログ出して例外送信する
        /// やり直しが発生するので使わないように
        /// </summary>
        public override void Store(UserVirtualCurrencyModel model, IStorableDaoTransaction tx)
        {
			MANA_ASSERT.Fail (ErrorCode.INVALID_METHOD_CALL, "UserVirtualCurrencyのStoreが呼ばれました");
        }
            
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="userVirtualCurrencyModels">User virtual currency models.</param>
        public void Initialize(IEnumerable<UserVirtualCurrencyModel> userVirtualCurrencyModels)
        {
            foreach (var userVirtualCurrencyModel in userVirtualCurrencyModels)
            {
                // Each model replaces any pooled model for its currency and raises its own update
                // event. Duplicate currencies in the input leave the last one in the pool.
                this.Store(userVirtualCurrencyModel);
            }
        }

        /// <summary>
        /// 指定通貨の保持通貨モデル取得.
        /// </summary>
        public UserVirtualCurrencyModel Get(uint currencyID)
        {
            // FirstOrDefault yields null for a currency that has not been stored yet, and the next
            // check passes that null straight back.
            var finded = _pool.FirstOrDefault((model) => model.CurrencyID == currencyID);

            if (finded == null)
            {
                return null;
            }

            // Returns Clone() of the pooled model rather than the reference held in the pool.
            return finded.Clone();
        }

        public void Store(uint currencyId, int balance)
        {
            // Wraps the currency and balance in a model and sends it through the pool-updating
            // Store, so the update event is raised too.
            this.Store(new UserVirtualCurrencyModel(currencyId, balance));
        }

        public void Store(PurchaseResult purchaseResult)
        {
            foreach (var currencyBalance in purchaseResult.BalancesContainer.EntryList)
            {
                // Only the balance for currency 100 is taken from the purchase result, and every
                // other currency is skipped.
                if (currencyBalance.CurrencyId != 100) continue;

                // Total becomes the pooled balance. If the result lists currency 100 twice, for
                // example with totals 50 and 80, the pool ends with 80 because each Store replaces
                // the previous model.
                this.Store(new UserVirtualCurrencyModel(100u, currencyBalance.Total));
            }
        }

        /// <summary>
        /// 保持通貨モデルを格納して、参照データプールを更新する
        /// </summary>
        /// <param name="userVirtualCurrencyModel">User virtual currency model.</param>
        public void Store(UserVirtualCurrencyModel userVirtualCurrencyModel)
        {
            // Walks backwards so RemoveAt never shifts an index still to be visited. For example,
            // with matches at 1 and 2, removing 2 first leaves 1 where the loop expects it.
            for (var index = _pool.Count - 1; index >= 0; index--)
            {
                if (_pool[index].CurrencyID == userVirtualCurrencyModel.CurrencyID)
                {
                    _pool.RemoveAt(index);
                }
            }

            _pool.Add(userVirtualCurrencyModel);

            // Raised only after the pool is updated, with the model read back through Get, so
            // listeners receive a clone of what was just stored.
            DomainEvents.Raise<IUpdatedVirtualCurrencyEvent>(new UpdatedVirtualCurrencyEvent(Get(userVirtualCurrencyModel.CurrencyID)));
        }

        /// <summary>
        /// Private event type. Listeners can only reach it through IUpdatedVirtualCurrencyEvent,
        /// which exposes the updated model.
        /// </summary>
        private sealed class UpdatedVirtualCurrencyEvent : IDomainEvent, IUpdatedVirtualCurrencyEvent
        {
            public UpdatedVirtualCurrencyEvent(UserVirtualCurrencyModel model)
            {
                UserVirtualCurrencyModel = model;
            }

            public UserVirtualCurrencyModel UserVirtualCurrencyModel { get; private set; }
        }
    }
}
