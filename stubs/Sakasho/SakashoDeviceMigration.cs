// Stand-in for the Sakasho game server SDK: device migration passphrases over SakashoServer (a new one each time asked,
// the last one valid).
using System.Collections.Generic;

public static class SakashoDeviceMigration
{
    private const string Letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

    /// <summary>Issues the player's passphrase; answers {"passphrase"}.</summary>
    public static SakashoAPICallContext GetPassphrase(OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() =>
        {
            var chars = new char[12];
            for (int i = 0; i < chars.Length; i++)
            {
                chars[i] = Letters[SakashoServer.Next(Letters.Length)];
            }
            var passphrase = new string(chars);
            SakashoServer.Passphrases[SakashoLoginSetting.PlayerId] = passphrase;
            return new Dictionary<string, object> { ["passphrase"] = passphrase };
        }, onSuccess, onError);
    }
}
