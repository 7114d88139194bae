/*
 * Context for the startup flow, adding nothing beyond the base progress logging.
 */
using UniRx;

namespace Mana.Framework.Login
{
    public class StartupContext : LoginContextBase
    {
        public StartupContext(IProgress<LoadingNotifier.LoadingStatus> loadingReporter)
            : base(loadingReporter)
        {
        }
    }
}
