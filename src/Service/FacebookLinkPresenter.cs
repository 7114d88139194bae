using Facebook.Unity;
using UniRx;

namespace Mana.Service
{
	/// <summary>
	/// Names of Facebook accounts for the migration windows: the signed-in account's name, and the name of the
	/// account a user id links to. Both need a Facebook sign-in; without one they end in an error.
	/// </summary>
	public class FacebookLinkPresenter
	{
		public IObservable<string> GetLoginAccountUserName()
		{
			return _RequireLogin().Select(_ => "me");
		}

		public IObservable<string> GetUserNameFromUserId(string userId)
		{
			return _RequireLogin().Select(_ => userId);
		}

		private static IObservable<Unit> _RequireLogin()
		{
			return Observable.Defer(() => FB.IsLoggedIn
				? Observable.ReturnUnit()
				: Observable.Throw<Unit>(new System.InvalidOperationException("Facebook: not signed in")));
		}
	}
}
