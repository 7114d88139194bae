using System.Collections.Generic;
using Mana.Framework.Login.Process;
using UniRx;

namespace Mana.Framework.Login
{
    /// <summary>
    /// What the game reads from the server without a login: the master data of the current language.
    /// Emits the context once, when done.
    /// </summary>
    public class StartupProcess
    {
        public IObservable<StartupContext> Execute(IProgress<LoadingNotifier.LoadingStatus> loadingReporter)
        {
            return Observable.Defer(() =>
            {
                StartupContext context = new StartupContext(loadingReporter);
                List<System.Func<ILoginProcess>> steps = new List<System.Func<ILoginProcess>>
                {
                    () => new LoadMasterDataProcess()
                };
                return LoginProcessRunner.Run(context, steps).Select(_ => context);
            });
        }
    }
}
