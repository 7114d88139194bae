/*
 * Reads and writes cached resource bytes as files whose names are basePath with the resource path
 * appended directly, so basePath must end in a separator.
 */
namespace Mana.Framework.WebTexture
{
    using UnityEngine;
    using UniRx;
    using System.IO;

    public class ContentAccessor : IContentAccessor
    {
        public ContentAccessor(string basePath)
        {
            this.basePath = basePath;
        }

        public IObservable<byte[]> Load(string path)
        {
            var loadPath = basePath + path;
            // The file is read at call time rather than on subscription. A missing file emits a
            // single null instead of an error.
            return Observable.Return(File.Exists(loadPath) ? File.ReadAllBytes(loadPath) : null);
        }

        public void SaveCache(string path, byte[] textureBytes)
        {
            var savePath = basePath + path;
            // The directory is created only when the file does not exist yet; an existing file is
            // overwritten.
            if (!File.Exists(savePath))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(savePath));
            }
            File.WriteAllBytes(savePath, textureBytes);
        }

        private string basePath;
    }
}
