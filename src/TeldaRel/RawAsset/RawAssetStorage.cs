/*
 * Reads, writes and checks raw asset files under RawAssetSettings.StorageFolder, joining each file
 * name to that folder and keeping the bytes exactly as given.
 */
using System.IO;

namespace TeldaRel.RawAsset
{
    /// <summary>
    /// The downloaded raw asset files, kept as they came (scrambled) in the storage folder.
    /// </summary>
    public class RawAssetStorage : IRawAssetStorage
    {
        public RawAssetStorage(ICrypter crypter)
        {
        }

        public bool Exists(string fileName)
        {
            return File.Exists(Path.Combine(RawAssetSettings.StorageFolder, fileName));
        }

        public byte[] Read(string fileName)
        {
            // File.ReadAllBytes throws when the file is absent, so callers can check Exists first.
            return File.ReadAllBytes(Path.Combine(RawAssetSettings.StorageFolder, fileName));
        }

        public void Write(string fileName, byte[] data)
        {
            string path = Path.Combine(RawAssetSettings.StorageFolder, fileName);
            // File.WriteAllBytes fails if the folder is missing, so the folder is created first,
            // including any subfolders named in fileName.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data);
        }
    }
}
