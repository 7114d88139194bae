using System.IO;
using UnityEngine;

namespace TeldaRel.RawAsset
{
    /// <summary>
    /// Where the raw assets (master data files) come from and where they are kept: the server folder
    /// (beside the device's data folder, not in it) holds the index and the files, the storage folder the
    /// downloaded copies.
    /// </summary>
    public static class RawAssetSettings
    {
        public static string Key = "mana-raw-asset";
        public static string IndexName = "raw_asset_index.json";
        public static string VersionJsonName = "raw_asset_version.json";
        public static string ServerFolder = Path.GetFullPath(Path.Combine(Application.persistentDataPath, "..", "RawAssetServer"));
        public static string StorageFolder = Path.Combine(Application.persistentDataPath, "RawAsset");
    }
}
