/*
 * Login context that adds a settable player id and account status to the base class's progress
 * logging.
 */
using UniRx;

namespace Mana.Framework.Login
{
    public class LoginContext : LoginContextBase
    {
        public int LoginPlayerId { get; set; }

        public LoginContext(IProgress<LoadingNotifier.LoadingStatus> loadingReporter)
          : base(loadingReporter)
        {
        }

        public bool IsLoggedIn
        {
            get { return true; }
        }

        public int? PlayerAccountStatus { get; set; }
    }
}
