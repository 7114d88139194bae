/*
 * Wraps the item-set record request for a given unique key in a deferred observable.
 */
using MIDEFEN.Domain.TransactionObject;
using TeldaRel.Transaction;

using UniRx;

namespace Mana.Service.Gacha
{
    public class SakashoGetItemSetRecordProcess
    {
        public IObservable<SakashoGetItemSetRecord.NormalLotItemsetContainer> StartProcess(string uniqueKey)
        {
            // Defer creates and queues a new request for each subscription, not when StartProcess
            // is called.
            return Observable.Defer(() =>
                {
                    var api = new SakashoGetItemSetRecord(uniqueKey, 4, 3);
                    TransactionManager.EnqueueOrStart(api);
                    return api;
                });
        }
    }
}
