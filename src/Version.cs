/*
 * Exposes fixed application, build, commit and protocol strings through read-only properties, plus
 * a settable WebTexture number and a game id read from the login settings.
 */
namespace Mana
{
	public static class Version
	{
		private static readonly string application = "1.12.0";
		private static readonly string build = "2441";
		private static readonly string lastCommitHash = "da48d4351a";
		private static readonly string protocol = "2";
		
		public static string Application
		{
			get	{ return application; }
		}
		
		public static string Build
		{
			get	{ return build; }
		}
		
		public static string LastCommitHash
		{
			get	{ return lastCommitHash; }
		}
		
		public static string Protocol
		{
			get	{ return protocol; }
		}

		public static uint WebTexture { get; set; }
		
		public static string GameId
		{
			get	{ return SakashoLoginSetting.SakashoGameId; }
		}

		/// <summary>
		/// Joins application and build with a dot, giving "1.12.0.2441".
		/// </summary>
		public static string Organized
		{
			get
			{
				return string.Format("{0}.{1}", Application, Build);
			}
		}
	}
}
