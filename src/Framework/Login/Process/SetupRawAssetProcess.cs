using UniRx;

namespace Mana.Framework.Login.Process
{
    /// <summary>
    /// Downloads the raw assets (the master data's text tables) the server's index lists, once; the master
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
            return Observable.Defer(() => RawAssetHolder.Default != null
                ? Observable.ReturnUnit()
                : RawAssetHolder.Setup().AsUnitObservable());
        }
    }
}
