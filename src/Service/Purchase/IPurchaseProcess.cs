/*
 * Starts a purchase of a Product and emits the resulting Balance array.
 */
using MIDEFEN.Domain.TransactionObject.Response;
using TeldaRel.Transaction;
using UniRx;

namespace Mana.Service.Purchase
{
    public interface IPurchaseProcess
    {
        IObservable<Balance[]> StartProcess(Product product);
    }
}
