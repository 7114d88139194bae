/*
 * Loads remote images as Sprites. Initialize wires up a CacheManager backed by version files,
 * cached content and a web fetcher under the app's persistent data folder, and registers decoders
 * for .png and .webp. LoadAsync checks an in-memory sprite cache first, then asks the CacheManager
 * for bytes at the current server texture version. It decodes them with the loader chosen by file
 * extension and stores the resulting Sprite by path. Initialize must run before LoadAsync, which
 * reads the fields it sets.
 */
namespace Mana.Framework.WebTexture
{
    using Mana.Framework.UI.TextureLoader;
    using System;
    using System.IO;
    using System.Collections.Generic;
    using UniRx;
    using UnityEngine;

    public static class CachePath
    {
        /// <summary>
        /// Ends with "/" because the accessors append paths by plain concatenation.
        /// </summary>
        public static readonly string Base = Path.Combine(Application.persistentDataPath, "WebTexture") + "/";
    }

    public class WebTextureManager : GameComponent.GameSingleton<WebTextureManager>
    {
        public void Initialize(string baseUrl)
        {
            // Ensures a trailing slash, so a base of "tex" becomes "tex/" before paths are
            // appended.
            baseUrl = baseUrl.EndsWith("/", StringComparison.Ordinal)
                ? baseUrl
                : baseUrl + "/";

            GameComponent.GameSingleton<WebTextureManager>.Instance.cacheManager = new CacheManager(
                new VersionAccessor(CachePath.Base + "Version/"),
                new ContentAccessor(CachePath.Base + "Cache/"),
                new WebAccessor(baseUrl, TimeSpan.FromSeconds(10), 3, TimeSpan.FromSeconds(1))
            );

            this.loaders = new Dictionary<String, ITextureLoader>
            {
                { ".png", PngTextureLoader.GetLoader() },
                { ".webp", WebpTextureLoader.GetLoader() }
            };
        }

        /// <summary>
        /// Only in-memory sprites are dropped; the files on disk are untouched.
        /// </summary>
        public void Clear()
        {
            spriteCache.Clear();
        }

        public static IObservable<Sprite> LoadAsync(string path)
        {
            Sprite cache;

            var serverVersion = Mana.Version.WebTexture;
            // GetExtension includes the dot, and the lookup is case-sensitive, so ".PNG" finds no
            // loader and yields a null sprite.
            var extension = Path.GetExtension(path);
            if (GameComponent.GameSingleton<WebTextureManager>.Instance.spriteCache.TryGetValue(path, out cache))
            {
                return Observable.Return(cache);
            }

            ITextureLoader textureLoader;

            if (GameComponent.GameSingleton<WebTextureManager>.Instance.loaders.TryGetValue(extension, out textureLoader))
            {
                return GameComponent.GameSingleton<WebTextureManager>.Instance.cacheManager.Load(path, serverVersion).Select(bytes =>
               {
                   // Checked again because another load of the same path may have finished first.
                   // Without this check, Dictionary.Add would throw on the duplicate key.
                   if (GameComponent.GameSingleton<WebTextureManager>.Instance.spriteCache.TryGetValue(path, out cache))
                   {
                       return cache;
                   }
                   var texture = textureLoader.LoadTexture(bytes);
                   // The sprite covers the whole texture with its pivot at the centre.
                   var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                   GameComponent.GameSingleton<WebTextureManager>.Instance.spriteCache.Add(path, sprite);

                   return sprite;
               });
            }

            // An unsupported extension yields a single null instead of an error.
            return Observable.Return<Sprite>(null);
        }

        [System.Diagnostics.ConditionalAttribute("DEVELOPMENT_BUILD"), System.Diagnostics.ConditionalAttribute("UNITY_EDITOR")]
        public static void SetWebAccessorTimeout(TimeSpan timeout)
        {
            var cacheManager = GameComponent.GameSingleton<WebTextureManager>.Instance.cacheManager as CacheManager;
        }

        private ICacheManager cacheManager;

        private Dictionary<string, Sprite> spriteCache = new Dictionary<string, Sprite>();
        private Dictionary<String, ITextureLoader> loaders;
    }
}
