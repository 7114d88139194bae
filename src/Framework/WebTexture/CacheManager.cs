/*
 * Returns a resource's bytes from the local cache when its stored version equals the requested
 * one. Otherwise it downloads the resource, saves the bytes and the version, and returns the
 * download. Concurrent requests for the same path share one published, ref-counted observable kept
 * in observableBytes while the download is pending. That entry is removed once the download yields
 * bytes or fails.
 */
namespace Mana.Framework.WebTexture
{
    using System;
    using UniRx;
    using System.Collections.Generic;

    public class CacheManager : ICacheManager
    {
        public CacheManager(IVersionAccessor versionAccessor, IContentAccessor contentAccessor, IWebAccessor webAccessor)
        {
            this.webAccessor = webAccessor;
            this.contentAccessor = contentAccessor;
            this.versionAccessor = versionAccessor;
        }

        public IObservable<byte[]> Load(string path, uint version)
        {
            // The version lives in a sidecar file named path + ".version". A missing or unparsable
            // file gives null, which forces a download.
            var currentVersion = versionAccessor.GetVersion(path + ".version");

            // Example: stored 3 and requested 3 reads from disk; requested 4 fetches "path?v=4".
            // Any mismatch downloads, even a request for an older version.
            if (currentVersion.HasValue && currentVersion.Value == version)
            {
                return contentAccessor.Load(path);
            }

            IObservable<byte[]> observableBytes;
            // Pending downloads are keyed by path only, so a request for another version of the
            // same path while one is pending receives that pending download.
            if (!this.observableBytes.TryGetValue(path, out observableBytes))
            {
                observableBytes = webAccessor.Fetch(path + "?v=" + version)
                    .Do(bytes =>
                    {
                        // Content is saved before the version is updated, so if saving throws, the
                        // version file does not claim the new bytes.
                        contentAccessor.SaveCache(path, bytes);
                        versionAccessor.UpdateVersion(path + ".version", version);
                        this.observableBytes.Remove(path);
                    }, e =>
                    {
                        this.observableBytes.Remove(path);
                    })
                    .Publish()
                    .RefCount();
                this.observableBytes[path] = observableBytes;
            }

            return observableBytes;
        }

        [System.Diagnostics.ConditionalAttribute("DEVELOPMENT_BUILD"), System.Diagnostics.ConditionalAttribute("UNITY_EDITOR")]
        public void SetWebAccessorTimeout(TimeSpan timeout)
        {
            var webAccessor = this.webAccessor as WebAccessor;
        }

        private IVersionAccessor versionAccessor;
        private IContentAccessor contentAccessor;
        private IWebAccessor webAccessor;

        private Dictionary<string, IObservable<byte[]>> observableBytes = new Dictionary<string, IObservable<byte[]>>();
    }
}
