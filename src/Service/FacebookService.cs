using System;
using System.Collections;
using Facebook.Unity;

namespace Mana.Service
{
	/// <summary>
	/// Facebook sign-in over the Facebook SDK: initialize once, log out of a former account, log in; a login
	/// answers Success with the access token, Cancel, or Error with the SDK's message.
	/// </summary>
	public static class FacebookService
	{
		public enum LoginResult
		{
			Success,
			Cancel,
			Error
		}

		private static readonly string[] _READ_PERMISSIONS = { "public_profile" };

		/// <summary>onInitialized gets whether the SDK is ready.</summary>
		public static void Initialize(Action<bool> onInitialized)
		{
			if (FB.IsInitialized)
			{
				onInitialized(true);
				return;
			}
			FB.Init(() =>
			{
				FB.ActivateApp();
				onInitialized(FB.IsInitialized);
			});
		}

		public static void LogOut()
		{
			FB.LogOut();
		}

		public static void LogIn(Action<LoginResult, string> onFinished)
		{
			FB.LogInWithReadPermissions(_READ_PERMISSIONS, result =>
			{
				if (result == null || !string.IsNullOrEmpty(result.Error))
				{
					onFinished(LoginResult.Error, result == null ? string.Empty : result.Error);
				}
				else if (result.Cancelled)
				{
					onFinished(LoginResult.Cancel, string.Empty);
				}
				else
				{
					IDictionary raw = MiniJSON.Json.Deserialize(result.RawResult ?? "{}") as IDictionary;
					string token = raw != null && raw.Contains("access_token") ? raw["access_token"].ToString() : string.Empty;
					onFinished(string.IsNullOrEmpty(token) ? LoginResult.Error : LoginResult.Success, token);
				}
			});
		}
	}
}
