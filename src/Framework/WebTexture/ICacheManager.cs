/*
 * Loads bytes for a path and version, delivered as a UniRx observable.
 */
namespace Mana.Framework.WebTexture
{
    using UniRx;

    public interface ICacheManager
    {
        IObservable<byte[]> Load(string path, uint version);
    }
}
