using Mana.Framework.GameComponent;
using Mana.Scene.Mission.Manager;
using MIDEFEN.Repository;
using Mana.Service;
using UniRx;

namespace Mana.Framework.Login.Process
{
    /// <summary>
    /// Gives a player without data (the first start) the first profile, decks, cards, titles and
    /// guardians, and every player the initial missions they lack, and saves them to the server; a player's
    /// other data is left as is. Then the mission manager reads the player's missions.
    /// </summary>
    public class InitializePlayerDataProcess : ILoginProcess
    {
        public LoadingNotifier.LoadingStatus LoadingStatus
        {
            get { return LoadingNotifier.LoadingStatus.Loading; }
        }

        public IObservable<Unit> Execute()
        {
            return Observable.Defer(() =>
            {
                StorableDaoTransaction tx = new StorableDaoTransaction();
                UserDataInitService service = new UserDataInitService();
                if (!service.HasInitialized())
                {
                    service.Execute(tx);
                }
                new InitUserMissionSaveService().Execute(tx);
                return tx.Commit().AsUnitObservable();
            })
            .SelectMany(_ => GameSingleton<MissionManager>.Instance.Initialize());
        }
    }
}
