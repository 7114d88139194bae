using System.Collections;
using Mana.Framework.Login.Serialization.Response;
using TeldaRel.Transaction;
using UniRx;

namespace Mana.Framework.Login
{
    /// <summary>
    /// Asks the server to move a player's data to this device: by the player id and passphrase issued on the
    /// old device, or by a sign-in platform's token.
    /// </summary>
    public class SakashoMigratePlayerData : ObservableSakashoApiBase<MigratePlayerDataResponse>
    {
        private readonly string _platform;
        private readonly string _token;
        private readonly int _originalPlayerId;

        /// <summary>platform is null for the passphrase migration.</summary>
        public SakashoMigratePlayerData(string platform, string token, int originalPlayerId)
        {
            _platform = platform;
            _token = token;
            _originalPlayerId = originalPlayerId;
        }

        protected override ICancelable SendSakashoRequest(ISakashoHandler sakashoHandler)
        {
            if (_platform == null)
            {
                return SakashoPlayerMigration.MigrateWithPassphrase(_originalPlayerId, _token, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
            }
            return SakashoPlayerMigration.MigrateWithPlatformToken(_platform, _token, sakashoHandler.OnSuccess, sakashoHandler.OnError).ToCancelable();
        }

        protected override MigratePlayerDataResponse Parse(IDictionary dict)
        {
            return new MigratePlayerDataResponse { PlayerId = int.Parse(dict["player_id"].ToString()) };
        }
    }
}
