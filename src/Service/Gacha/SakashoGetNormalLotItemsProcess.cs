/*
 * Requests the normal lot items for a product and quantity and emits only the item list.
 */
using System;
using System.Collections.Generic;

using MIDEFEN.Domain.TransactionObject;
using TeldaRel.Transaction;

using UniRx;

namespace Mana.Service.Gacha
{
    public class SakashoGetNormalLotItemsProcess
    {
        public IObservable<List<SakashoGetNormalLotItems.NormalLotItem>> StartProcess(int productId, int quantity)
        {
            // Unlike a deferred wrapper, the request object is built as soon as StartProcess runs.
            var api = new SakashoGetNormalLotItems(productId, quantity);
            return api.EnqueueOrStart().Select(result => result.NormalLotItems);
        }
    }
}
