using MIDEFEN.Repository;
using Mana.Service;
using UniRx;

namespace Mana.Framework.Login.Process
{
    /// <summary>
    /// Gives a player without data (the first start) the first profile, decks, cards, titles and
    /// guardians, and saves them to the server; a player with data is left as is.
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
                UserDataInitService service = new UserDataInitService();
                if (service.HasInitialized())
                {
                    return Observable.ReturnUnit();
                }
                StorableDaoTransaction tx = new StorableDaoTransaction();
                service.Execute(tx);
                return tx.Commit().AsUnitObservable();
            });
        }
    }
}
