// Stand-in for MockServer (the development mock of the game server, not here): the server stand-in SakashoServer plays its part; ClearSavedPlayerData forgets the player data saved for the logged-in player.
public static class MockServer
{
    /// <summary>Forgets every player data record saved for the logged-in player (nothing when no one is logged in).</summary>
    public static void ClearSavedPlayerData()
    {
        var data = SakashoServer.DataOf(SakashoServer.PlayerId);
        if (data != null)
        {
            data.Clear();
        }
    }
}
