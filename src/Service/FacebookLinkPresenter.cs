using Facebook.Unity;
using UniRx;

namespace Mana.Service
{
	/// <summary>
	/// Names of Facebook accounts for the migration windows (the signed-in account's, and the one a user id
	/// links to), asked of Facebook's Graph API. Both need a Facebook sign-in, and the SDK of this build has no
	/// Graph API: without a sign-in they end in a "not signed in" error, with one in a "not available" error.
	/// </summary>
	public class FacebookLinkPresenter
	{
		public IObservable<string> GetLoginAccountUserName()
		{
			return _AskName("me");
		}

		public IObservable<string> GetUserNameFromUserId(string userId)
		{
			return _AskName(userId);
		}

		private static IObservable<string> _AskName(string who)
		{
			return Observable.Defer(() => Observable.Throw<string>(FB.IsLoggedIn
				? new System.NotSupportedException("Facebook: the Graph API (name of " + who + ") is not available in this build")
				: new System.InvalidOperationException("Facebook: not signed in")));
		}
	}
}
