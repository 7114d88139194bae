namespace TeldaRel.Transaction
{
	/// <summary>
	/// The game server's clock (UTC).
	/// </summary>
	public static class ServerTime
	{
		public static System.DateTime ServerDateTime
		{
			get { return SakashoServer.Now; }
		}
	}
}
