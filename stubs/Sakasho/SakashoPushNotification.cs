// Stand-in for the Sakasho game server SDK: push notification settings. The settings register at once (there is no OS
// here); whether the player accepts notifications is kept on SakashoServer.
using System.Collections.Generic;

public static class SakashoPushNotification
{
    public static bool IsRegistered { get; private set; }

    public static void RegisterPushNotificationSettings()
    {
        IsRegistered = true;
    }

    /// <summary>Records that the player accepts (true) or blocks (false) notifications; answers {"accepted"}.</summary>
    public static SakashoAPICallContext SetNotificationAccepted(bool accepted, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() =>
        {
            SakashoServer.NotificationAccepted[SakashoLoginSetting.PlayerId] = accepted;
            return new Dictionary<string, object> { ["accepted"] = accepted };
        }, onSuccess, onError);
    }
}
