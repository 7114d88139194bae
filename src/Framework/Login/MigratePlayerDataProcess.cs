using Mana.Framework.Login.Process;
using Mana.Framework.Login.Serialization.Response;
using UniRx;
using UnityEngine;

namespace Mana.Framework.Login
{
    /// <summary>
    /// Device migration: the server moves the player's data to this device (by the old device's player id and
    /// passphrase, or by a Facebook or Twitter sign-in), and this device keeps the player's id, so the next login
    /// at the title plays as that player.
    /// </summary>
    public class MigratePlayerDataProcess
    {
        public enum MigrateTokenKey
        {
            Passphrase,
            FacebookToken,
            Twitter
        }

        private readonly IProgress<LoadingNotifier.LoadingStatus> _loadingReporter;
        private readonly MigrateTokenKey _tokenKey;
        private readonly string _token;
        private readonly int _originalPlayerId;

        /// <summary>
        /// token is the passphrase (with the old player's id) or the platform's access token; the reporter
        /// (may be null) is told of the login step.
        /// </summary>
        public MigratePlayerDataProcess(IProgress<LoadingNotifier.LoadingStatus> loadingReporter, MigrateTokenKey tokenKey, string token, int originalPlayerId = 0)
        {
            _loadingReporter = loadingReporter;
            _tokenKey = tokenKey;
            _token = token;
            _originalPlayerId = originalPlayerId;
        }

        public IObservable<MigratePlayerDataResponse> Execute()
        {
            return Observable.Defer(() =>
            {
                if (_loadingReporter != null)
                {
                    _loadingReporter.Report(LoadingNotifier.LoadingStatus.Login);
                }
                string platform = _tokenKey == MigrateTokenKey.Passphrase ? null : _tokenKey.ToString();
                return new SakashoMigratePlayerData(platform, _token, _originalPlayerId).EnqueueOrStart();
            })
            .Do(response =>
            {
                PlayerPrefs.SetInt(GetOrCreatePlayerDataProcess.PLAYER_ID_KEY, response.PlayerId);
                PlayerPrefs.Save();
            });
        }
    }
}
