// Stand-in for the Sakasho game server SDK: moving a player's data to this device, by the player id and the passphrase
// the player issued on the old device (SakashoDeviceMigration.GetPassphrase), or by a sign-in platform's token (no
// platform is signed in here, so that answers NO_SUCH_PLATFORM).
using System.Collections.Generic;

public static class SakashoPlayerMigration
{
    /// <summary>
    /// Checks the id and passphrase and makes this device play as that player; the passphrase is used up.
    /// Answers {"player_id"}. Errors: NotRegisteredData (no such player), GameIdAlreadyUsed (the player this
    /// device already plays as), CanNotReferMigrationData (no passphrase issued), InvalidPassPhrase.
    /// </summary>
    public static SakashoAPICallContext MigrateWithPassphrase(int originalPlayerId, string passphrase, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() =>
        {
            uint playerId = (uint)originalPlayerId;
            if (originalPlayerId <= 0 || SakashoServer.DataOf(playerId) == null)
            {
                throw new SakashoServerError(SakashoErrorId.NotRegisteredData);
            }
            if (playerId == SakashoLoginSetting.PlayerId)
            {
                throw new SakashoServerError(SakashoErrorId.GameIdAlreadyUsed);
            }
            string issued;
            if (!SakashoServer.Passphrases.TryGetValue(playerId, out issued))
            {
                throw new SakashoServerError(SakashoErrorId.CanNotReferMigrationData);
            }
            if (issued != passphrase)
            {
                throw new SakashoServerError(SakashoErrorId.InvalidPassPhrase);
            }
            SakashoServer.Passphrases.Remove(playerId);
            SakashoServer.Login(playerId);
            return new Dictionary<string, object> { ["player_id"] = (long)playerId };
        }, onSuccess, onError);
    }

    /// <summary>Moves the player linked to the platform account of the token; no platform is signed in here.</summary>
    public static SakashoAPICallContext MigrateWithPlatformToken(string platform, string token, OnSuccess onSuccess, OnError onError)
    {
        return SakashoServer.Answer(() =>
        {
            throw new SakashoServerError(SakashoErrorId.NO_SUCH_PLATFORM);
        }, onSuccess, onError);
    }
}
