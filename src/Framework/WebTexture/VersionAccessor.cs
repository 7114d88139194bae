/*
 * Stores one unsigned version number per resource as decimal text in a file under basePath,
 * reading it back in GetVersion and overwriting it in UpdateVersion.
 */
namespace Mana.Framework.WebTexture
{
    using UnityEngine;
    using System.IO;

    public class VersionAccessor : IVersionAccessor
    {
        public VersionAccessor(string basePath)
        {
            this.basePath = basePath;
        }

        private bool IsVersionFileExist(string path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// Returns null when the file is missing or its text is not a valid uint. For example, "12"
        /// gives 12, while "" or "-1" gives null.
        /// </summary>
        public uint? GetVersion(string path)
        {
            var filePath = basePath + path;

            if (IsVersionFileExist(filePath))
            {
                var text = File.ReadAllText(filePath);

                uint ver;
                if (uint.TryParse(text, out ver))
                {
                    return ver;
                }
            }

            return null;
        }

        public void UpdateVersion(string path, uint version)
        {
            var filePath = basePath + path;
            // CreateDirectory does nothing when the directory already exists, so this is called
            // unconditionally before every write.
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            File.WriteAllText(filePath, version.ToString());
        }

        private string basePath;

        private object updateVerLock = new object();
    }
}
