/*
 * Exposes one LoadingNotifier both as a progress sink and as an observable, so statuses reported
 * through the first reach subscribers of the second. Both properties are null until OnCreated
 * runs.
 */
using UniRx;

namespace Mana
{
    public class GlobalNotifierManager : Mana.Framework.GameComponent.GameSingleton<GlobalNotifierManager>
    {
        private LoadingNotifier loadingNotifier;

        public IProgress<LoadingNotifier.LoadingStatus> LoadingProgressReporter { get { return loadingNotifier; } }

        public IObservable<LoadingNotifier.LoadingStatus> LoadingProgressAsObservable { get { return loadingNotifier; } }

        protected override void OnCreated()
        {
            base.OnCreated();
            this.loadingNotifier = new LoadingNotifier();
        }
    }
}
