using System.Linq;
using Mana.Model.PlayerData;
using Mana.Repository.PlayerData;
using Mana.Service;
using UniRx;

namespace Mana.Framework.Login.Process
{
    /// <summary>
    /// Reads the player's power gem balance from the server into the currency repository, as the purchase
    /// code keeps balances, for the screens that show it.
    /// </summary>
    public class LoadVirtualCurrencyProcess : ILoginProcess
    {
        public LoadingNotifier.LoadingStatus LoadingStatus
        {
            get { return LoadingNotifier.LoadingStatus.GetData; }
        }

        public IObservable<Unit> Execute()
        {
            return new SakashoGetCurrencyRemainingProcess().StartProcess(new[] { (int)WellKnownVirtualCurrencyID.PowerGem })
                .Do(balances => new UserVirtualCurrencyRepository().Initialize(
                    balances.EntryList.Select(balance => new UserVirtualCurrencyModel((uint)balance.CurrencyId, balance.Total))))
                .AsUnitObservable();
        }
    }
}
