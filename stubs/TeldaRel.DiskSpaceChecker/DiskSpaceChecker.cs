// Stand-in for the TeldaRel disk space checker (native plugin, not rebuilt): the free space of the drive that holds the path, in MB.
using System.IO;

namespace TeldaRel.DiskSpaceChecker
{
    public static class DiskSpaceChecker
    {
        public static int GetFreeDiskSpace(string path)
        {
            string full = Path.GetFullPath(string.IsNullOrEmpty(path) ? "." : path);
            DriveInfo best = null;
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if (full.StartsWith(drive.RootDirectory.FullName) && (best == null || drive.RootDirectory.FullName.Length > best.RootDirectory.FullName.Length))
                {
                    best = drive;
                }
            }
            return best != null ? (int)(best.AvailableFreeSpace / (1024 * 1024)) : 0;
        }
    }
}
