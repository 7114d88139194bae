using System.Collections.Generic;
using Mana.Framework.Login.Process;
using UniRx;

namespace Mana.Framework.Login
{
    /// <summary>
    /// The login at the title: sign in to the game server (a new player on first start), read the
    /// player's data into the heap and the gem balance into the currency repository. Emits the context once, when all is done. (A player's first data
    /// is made afterwards, by InitializePlayerDataProcess.)
    /// </summary>
    public class LoginProcess
    {
        public IObservable<LoginContext> Execute(IProgress<LoadingNotifier.LoadingStatus> loadingReporter)
        {
            return Observable.Defer(() =>
            {
                LoginContext context = new LoginContext(loadingReporter);
                List<System.Func<ILoginProcess>> steps = new List<System.Func<ILoginProcess>>
                {
                    () => new GetOrCreatePlayerDataProcess(context),
                    () => new LoadPlayerDataProcess(),
                    () => new LoadVirtualCurrencyProcess()
                };
                return LoginProcessRunner.Run(context, steps).Select(_ => context);
            });
        }
    }
}
