// Stand-in for the ReplayKit bridge plugin (iOS screen broadcasting): this host has no broadcasting API, so a start fails.
using System;

public class ReplayKitBridge
{
    private static readonly ReplayKitBridge s_instance = new ReplayKitBridge();

    public static ReplayKitBridge Instance
    {
        get { return s_instance; }
    }

    public event Action onStartBroadcastingSuccessCallback = () => { };
    public event Action onStartBroadcastingFailureCallback = () => { };
    public event Action onStopBroadcastingCallback = () => { };

    /// <summary>Whether the device offers broadcasting (never on this host).</summary>
    public static bool IsBroadcastingAPIAvailable
    {
        get { return false; }
    }

    public static bool IsBroadcasting { get; private set; }

    public static bool IsMicrophoneEnabled { get; set; }

    /// <summary>The texts of the alert that offers to restart a broadcast the system stopped.</summary>
    public static string[] RestartBroadcastingAlertText { get; private set; }

    public static void SetRestartBroadcastingAlertText(string title, string message, string stopButton, string restartButton)
    {
        RestartBroadcastingAlertText = new[] { title, message, stopButton, restartButton };
    }

    /// <summary>Without the API the start fails at once.</summary>
    public static void StartBroadcasting()
    {
        if (!IsBroadcastingAPIAvailable)
        {
            s_instance.onStartBroadcastingFailureCallback();
            return;
        }
        IsBroadcasting = true;
        s_instance.onStartBroadcastingSuccessCallback();
    }

    public static void StopBroadcasting()
    {
        if (!IsBroadcasting)
        {
            return;
        }
        IsBroadcasting = false;
        s_instance.onStopBroadcastingCallback();
    }
}
