using System.Linq;
using TeldaRel.Transaction;
using UniRx;

namespace Mana.Framework.Login.Process
{
    /// <summary>
    /// Reads every player data table of the logged-in player from the server into the heap.
    /// </summary>
    public class LoadPlayerDataProcess : ILoginProcess
    {
        public LoadingNotifier.LoadingStatus LoadingStatus
        {
            get { return LoadingNotifier.LoadingStatus.GetData; }
        }

        public IObservable<Unit> Execute()
        {
            return Observable.Defer(() =>
            {
                string[] keys = TransactionSetting.PlayerClassFullNames
                    .Select(fullName => fullName.Substring(fullName.LastIndexOf('.') + 1) + TransactionSetting.PlayerClassPrefix)
                    .ToArray();
                return HeapManager.CreateLoadPlayerDataJob(keys, "LoadPlayerData");
            });
        }
    }
}
