// Stand-in for the Crittercism crash-reporting SDK: keeps the user name and the reported errors in memory, sends nothing.
using System.Collections.Generic;
using UnityEngine;

public static class Crittercism
{
    private static readonly List<string> s_reports = new List<string>();

    public static bool IsInitialized { get; private set; }

    public static string Username { get; private set; }

    public static IList<string> Reports
    {
        get { return s_reports; }
    }

    public static void Init()
    {
        IsInitialized = true;
    }

    public static void SetUsername(string username)
    {
        Username = username;
    }

    /// <summary>
    /// Records an error or exception log once the SDK is initialised.
    /// </summary>
    public static void CallOnDebugLogCallbackHandler(string logString, string stackTrace, LogType type)
    {
        if (!IsInitialized)
        {
            return;
        }
        if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
        {
            s_reports.Add(type + ": " + logString);
        }
    }
}
