/*
 * Takes currency ids and returns an observable of BalanceEntryContainer results for their
 * remaining amounts.
 */
using System.Collections.Generic;
using MIDEFEN.Domain.TransactionObject.SakashoEntryContainers;
using UniRx;

namespace Mana.Service
{
    public interface ISakashoGetCurrencyRemainingProcess
    {
        IObservable<BalanceEntryContainer> StartProcess(IEnumerable<int> currencyIds);
    }
}
