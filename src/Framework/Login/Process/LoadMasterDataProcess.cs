using Mana.Framework.GameComponent;
using UniRx;

namespace Mana.Framework.Login.Process
{
    /// <summary>
    /// Loads the master data (and its texts in the current language) and makes the localized texts
    /// of the master data available.
    /// </summary>
    public class LoadMasterDataProcess : ILoginProcess
    {
        public LoadingNotifier.LoadingStatus LoadingStatus
        {
            get { return LoadingNotifier.LoadingStatus.Loading; }
        }

        public IObservable<Unit> Execute()
        {
            return Observable.Defer(() => MasterContextMap.Initialize(GameSingleton<LocalizationManager>.Instance.Language))
                .Do(_ => GameSingleton<LocalizationManager>.Instance.UpdateDictionary());
        }
    }
}
