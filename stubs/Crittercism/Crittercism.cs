// Stand-in for the Crittercism crash reporting SDK (not rebuilt): it keeps the user name and the logs it is handed; nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public static class Crittercism
{
    public static bool IsInitialized { get; private set; }

    public static string Username { get; private set; }

    public static readonly List<string> Logs = new List<string>();

    public static void Init()
    {
        IsInitialized = true;
    }

    public static void SetUsername(string username)
    {
        Username = username;
    }

    public static void CallOnDebugLogCallbackHandler(string logString, string stackTrace, LogType type)
    {
        Logs.Add(type + ": " + logString);
    }
}
