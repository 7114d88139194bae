// Stand-in for the ReplayKit broadcasting plugin (iOS live broadcast of the screen, native, not rebuilt): this host has no
// broadcasting, so the API answers unavailable and a start fails through the failure callback.
using System;

public class ReplayKitBridge
{
    private static readonly ReplayKitBridge s_instance = new ReplayKitBridge();

    public static ReplayKitBridge Instance
    {
        get { return s_instance; }
    }

    public Action onStartBroadcastingSuccessCallback = () => { };
    public Action onStartBroadcastingFailureCallback = () => { };
    public Action onStopBroadcastingCallback = () => { };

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
