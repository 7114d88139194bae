using UniRx;

namespace Mana.Framework.Login.Process
{
    /// <summary>
    /// Downloads the raw assets (the master data's text tables) the server's index lists, on each start (the
    /// downloader skips those the device keeps, and fetches again those a cache clear deleted); the master
    /// data is then read from them.
    /// </summary>
    public class SetupRawAssetProcess : ILoginProcess
    {
        public LoadingNotifier.LoadingStatus LoadingStatus
        {
            get { return LoadingNotifier.LoadingStatus.Loading; }
        }

        public IObservable<Unit> Execute()
        {
            return Observable.Defer(() => RawAssetHolder.Setup().AsUnitObservable());
        }
    }
}
