/*
 * Waits two seconds, then deletes every .dat file it can reach in the user's Internet cache folder
 * and all its subfolders, ignoring failures.
 */
using System;
using System.IO;
using System.Threading;

namespace ClearCache
{
    internal class Program
    {
        private static void DeleteAllFiles(DirectoryInfo diPath)
        {
            // Matches only this folder's own files; deeper ones are reached through the recursion
            // below.
            var fileInfos = diPath.GetFiles("*.dat");
            for (int i = 0; i < fileInfos.Length; i++)
            {
                try
                {
                    fileInfos[i].Delete();
                }
                catch (Exception)
                {
                }
            }

            var directoryInfos = diPath.GetDirectories();
            for (int i = 0; i < directoryInfos.Length; i++)
            {
                try
                {
                    // A subfolder that throws is skipped so its siblings are still visited.
                    DeleteAllFiles(directoryInfos[i]);
                }
                catch (Exception)
                {
                }
            }
        }

        private static void Main(string[] args)
        {
            Thread.Sleep(2000);
            var path = Environment.GetFolderPath(Environment.SpecialFolder.InternetCache);
            DeleteAllFiles(new DirectoryInfo(path));
        }
    }
}
