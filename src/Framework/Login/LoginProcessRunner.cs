using System.Collections.Generic;
using UniRx;

namespace Mana.Framework.Login
{
    /// <summary>
    /// Runs login steps one after another; each step starts when the one before has emitted, and is
    /// logged to the context (which reports its loading status) when it is done.
    /// </summary>
    public static class LoginProcessRunner
    {
        public static IObservable<Unit> Run(ILoginContext context, IEnumerable<System.Func<ILoginProcess>> steps)
        {
            IObservable<Unit> chain = Observable.ReturnUnit();
            foreach (System.Func<ILoginProcess> step in steps)
            {
                System.Func<ILoginProcess> make = step;
                chain = chain.SelectMany(_ => Observable.Defer(() =>
                {
                    ILoginProcess process = make();
                    return process.Execute().Take(1).Do(__ => context.LogDone(process));
                }));
            }
            return chain;
        }
    }
}
