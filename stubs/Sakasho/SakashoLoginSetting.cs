// Stand-in for the Sakasho game server SDK: the logged-in player's ids.
public static class SakashoLoginSetting
{
    public static uint PlayerId
    {
        get { return SakashoServer.PlayerId; }
        set { SakashoServer.PlayerId = value; }
    }

    public static string SakashoGameId
    {
        get { return SakashoServer.GameId.ToString(); }
    }
}
