/*
 * Fetches bytes for a path and delivers them as a UniRx observable.
 */
namespace Mana.Framework.WebTexture
{
    using UniRx;

    public interface IWebAccessor
    {
        IObservable<byte[]> Fetch(string path);
    }
}
