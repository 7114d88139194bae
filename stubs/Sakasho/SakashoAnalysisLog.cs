// Stand-in for the Sakasho game server SDK: analysis logs, kept in SakashoServer.Logs.
public static class SakashoAnalysisLog
{
    /// <summary>Files one log line under its label.</summary>
    public static void Send(string label, string line)
    {
        SakashoServer.Logs.Add(new System.Collections.Generic.KeyValuePair<string, string>(label, line));
    }
}
