// Stand-in for the SimpleDiskUtils plug-in (not on this machine): free space in MB of the real disk that holds
// Application.persistentDataPath, for internal and external storage alike.
using System.IO;
using UnityEngine;

namespace SimpleDiskUtils
{
    public static class DiskUtils
    {
        public static int CheckAvailableSpace(bool isExternalStorage = true)
        {
            string path = Path.GetFullPath(Application.persistentDataPath);
            DriveInfo best = null;
            foreach (var drive in DriveInfo.GetDrives())
            {
                string root = drive.RootDirectory.FullName;
                if (drive.IsReady && path.StartsWith(root) && (best == null || root.Length > best.RootDirectory.FullName.Length))
                {
                    best = drive;
                }
            }
            return best == null ? 0 : (int)(best.AvailableFreeSpace / (1024 * 1024));
        }
    }
}
