// TeldaRel asset bundles: bundles are files of a server folder that a download copies into a cache folder; assets load from the cache, then from Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UniRx;
using UnityEngine;

namespace TeldaRel.AssetBundle
{
    public enum AssetBundleType
    {
        Normal,
        Audio,
        Movie
    }

    public enum AssetProgressStatus
    {
        FetchIndex,
        Write,
        WriteEnd
    }

    public static class AssetBundleSetting
    {
        /// <summary>The folder the "server" serves bundles from: one file per bundle, grouped by folder; beside the device's data folder, not in it.</summary>
        public static string ServerFolder = Path.GetFullPath(Path.Combine(Application.persistentDataPath, "..", "AssetServer"));
        public static string OriginalFolder = "Assets/AssetBundles";
        public static bool ShouldUseSakashoAPI = false;
        public static bool ShouldUseLocalBundlePath = true;
    }

    public static class AssetBundleIndexInfo
    {
        public static string CacheBasePath = Path.Combine(Application.persistentDataPath, "AssetBundleCache");
    }

    public static class AssetBundleLoader
    {
        /// <summary>Groups the loads of one screen; disposing it forgets them (nothing is held here).</summary>
        public class LoadingContext : IDisposable
        {
            public void Dispose()
            {
            }
        }

        public class AssetProgress
        {
            public AssetProgressStatus AssetProgressStatus { get; internal set; }
            public int SavedAssetBundleCount { get; internal set; }
            public int TotalAssetBundleCount { get; internal set; }
            public ulong SavedBytes { get; internal set; }
            public ulong TotalBytes { get; internal set; }
            public ulong DownloadedBytes { get; internal set; }

            /// <summary>The share of the bytes downloaded, 0 to 1.</summary>
            public float DownloadProgress
            {
                get { return TotalBytes == 0 ? 1f : (float)DownloadedBytes / TotalBytes; }
            }
        }

        /// <summary>
        /// The bundles on the server whose path (relative, with '/') matches the groups and that are not
        /// in the cache, or differ in size from the cached copy.
        /// </summary>
        private static List<string> _Missing(Regex groups)
        {
            List<string> missing = new List<string>();
            string server = AssetBundleSetting.ServerFolder;
            if (!Directory.Exists(server))
            {
                return missing;
            }
            foreach (string file in Directory.GetFiles(server, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                string rel = Path.GetRelativePath(server, file).Replace('\\', '/');
                if (!groups.IsMatch(rel))
                {
                    continue;
                }
                string cached = Path.Combine(AssetBundleIndexInfo.CacheBasePath, rel);
                if (!File.Exists(cached) || new FileInfo(cached).Length != new FileInfo(file).Length)
                {
                    missing.Add(rel);
                }
            }
            return missing;
        }

        /// <summary>
        /// Fetches the index of the groups and downloads what the cache lacks, one bundle a frame:
        /// reports FetchIndex with the totals, Write after each bundle and WriteEnd at the end. A caller
        /// that only wants the index unsubscribes after the first report, before anything is written.
        /// </summary>
        public static IObservable<AssetProgress> FetchGroupIndex(Regex groups)
        {
            return Observable.FromCoroutine<AssetProgress>(observer => _Fetch(groups, observer));
        }

        private static IEnumerator _Fetch(Regex groups, IObserver<AssetProgress> observer)
        {
            List<string> missing;
            try
            {
                missing = _Missing(groups);
            }
            catch (IOException e)
            {
                observer.OnError(new TeldaRelException(TeldaRelErrorType.Network, e.Message, e));
                yield break;
            }
            AssetProgress progress = new AssetProgress
            {
                AssetProgressStatus = AssetProgressStatus.FetchIndex,
                TotalAssetBundleCount = missing.Count,
                TotalBytes = (ulong)missing.Sum(rel => new FileInfo(Path.Combine(AssetBundleSetting.ServerFolder, rel)).Length)
            };
            observer.OnNext(_Copy(progress, AssetProgressStatus.FetchIndex));
            foreach (string rel in missing)
            {
                yield return null;
                try
                {
                    string from = Path.Combine(AssetBundleSetting.ServerFolder, rel);
                    string to = Path.Combine(AssetBundleIndexInfo.CacheBasePath, rel);
                    Directory.CreateDirectory(Path.GetDirectoryName(to));
                    File.Copy(from, to, true);
                    ulong size = (ulong)new FileInfo(to).Length;
                    progress.SavedAssetBundleCount++;
                    progress.SavedBytes += size;
                    progress.DownloadedBytes += size;
                }
                catch (IOException e)
                {
                    observer.OnError(new TeldaRelException(TeldaRelErrorType.DiskFullError, e.Message, e));
                    yield break;
                }
                observer.OnNext(_Copy(progress, AssetProgressStatus.Write));
            }
            observer.OnNext(_Copy(progress, AssetProgressStatus.WriteEnd));
            observer.OnCompleted();
        }

        private static AssetProgress _Copy(AssetProgress p, AssetProgressStatus status)
        {
            return new AssetProgress
            {
                AssetProgressStatus = status,
                SavedAssetBundleCount = p.SavedAssetBundleCount,
                TotalAssetBundleCount = p.TotalAssetBundleCount,
                SavedBytes = p.SavedBytes,
                TotalBytes = p.TotalBytes,
                DownloadedBytes = p.DownloadedBytes
            };
        }

        /// <summary>
        /// Loads an asset by path: bundles hold no Unity objects here, so it is read as Resources reads it.
        /// </summary>
        public static T Load<T>(string path) where T : UnityEngine.Object
        {
            return Resources.Load<T>(path);
        }

        /// <summary>
        /// Loads on the next frame; a missing asset fails with NotFound.
        /// </summary>
        public static IObservable<T> LoadAsync<T>(string path, LoadingContext context = null) where T : UnityEngine.Object
        {
            return Observable.FromCoroutine<T>(observer => _LoadAsync(path, observer));
        }

        private static IEnumerator _LoadAsync<T>(string path, IObserver<T> observer) where T : UnityEngine.Object
        {
            yield return null;
            T asset = Load<T>(path);
            if (asset == null)
            {
                observer.OnError(new TeldaRelException(TeldaRelErrorType.NotFound, "asset not found: " + path));
                yield break;
            }
            observer.OnNext(asset);
            observer.OnCompleted();
        }
    }
}
