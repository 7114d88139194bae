using UniRx;

namespace Mana.Framework.Login
{
    /// <summary>
    /// One step of a login flow: the loading status it shows and the work, which emits once when done.
    /// </summary>
    public interface ILoginProcess
    {
        LoadingNotifier.LoadingStatus LoadingStatus { get; }

        IObservable<Unit> Execute();
    }
}
