using UniRx;
using UnityEngine;

namespace Mana.Framework.Login.Process
{
    /// <summary>
    /// Signs in to the game server as the player this device played as, or as a new player on the
    /// first start, and keeps the id for the next start.
    /// </summary>
    public class GetOrCreatePlayerDataProcess : ILoginProcess
    {
        public const string PLAYER_ID_KEY = "SAKASHO_PLAYER_ID";

        private readonly LoginContext _context;

        public GetOrCreatePlayerDataProcess(LoginContext context)
        {
            _context = context;
        }

        public LoadingNotifier.LoadingStatus LoadingStatus
        {
            get { return LoadingNotifier.LoadingStatus.Login; }
        }

        public IObservable<Unit> Execute()
        {
            return Observable.Defer(() =>
            {
                uint savedId = (uint)PlayerPrefs.GetInt(PLAYER_ID_KEY, 0);
                uint playerId = SakashoServer.Login(savedId);
                PlayerPrefs.SetInt(PLAYER_ID_KEY, (int)playerId);
                PlayerPrefs.Save();
                _context.LoginPlayerId = (int)playerId;
                return Observable.ReturnUnit();
            });
        }
    }
}
