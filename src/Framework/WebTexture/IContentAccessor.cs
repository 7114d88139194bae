/*
 * Loads content bytes for a path as an observable, and saves bytes under a path.
 */
namespace Mana.Framework.WebTexture
{
    using UniRx;

    public interface IContentAccessor
    {
        IObservable<byte[]> Load(string path);

        void SaveCache(string path, byte[] textureBytes);
    }
}
