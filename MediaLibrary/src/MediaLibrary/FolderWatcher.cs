/*
 * Watches one directory and turns file-system notifications into FolderModified events that say
 * whether a file or a folder changed or went away. Initialize must be called after construction to
 * set the path, filters and handlers and to start raising events; Dispose unhooks the handlers and
 * releases the watcher. Each notification is classed as a file or a folder only by whether its
 * path has an extension, and a rename is reported only as the removal of the old path.
 */
using System;
using System.IO;
using SmartView2.Core;

namespace MediaLibrary
{

    public class FolderWatcher : IFolderWatcher, IDisposable
    {
        private FileSystemWatcher fileWatcher;

        public FolderWatcher()
        {
            fileWatcher = new FileSystemWatcher();
        }

        public void Initialize(string path)
        {
            // Rejects null, empty or non-existent paths before any handler is attached, so the
            // watcher never starts on a bad path.
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                throw new ArgumentException("Wrong directory path.");
            }

            fileWatcher.Path = path;
            fileWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.LastAccess;

            fileWatcher.Changed += OnDataFolderChanged;
            fileWatcher.Deleted += OnDataFolderChanged;
            fileWatcher.Renamed += fileWatcher_Renamed;
            fileWatcher.EnableRaisingEvents = true;
        }

        void OnDataFolderChanged(object sender, FileSystemEventArgs e)
        {
            // For example, "clip.mp4" has the extension ".mp4" and counts as a file, while
            // "Photos" has none and counts as a folder; a folder named "a.b" would count as a
            // file.
            bool isFolder = string.IsNullOrEmpty(Path.GetExtension(e.FullPath));

            //Deleted-Renamed cases
            if (e.ChangeType == WatcherChangeTypes.Deleted || e.ChangeType == WatcherChangeTypes.Renamed)
            {
                if (isFolder)
                {
                    OnFileFolderAction(e.FullPath, FolderType.Folder, FolderModifyType.Removed);
                }
                else
                {
                    OnFileFolderAction(e.FullPath, FolderType.File, FolderModifyType.Removed);
                }
            }

            //Modified case
            if (e.ChangeType == WatcherChangeTypes.Changed)
            {
                if (isFolder)
                {
                    OnFileFolderAction(e.FullPath, FolderType.Folder, FolderModifyType.Changed);
                }
                else
                {
                    OnFileFolderAction(e.FullPath, FolderType.File, FolderModifyType.Changed);
                }
            }
        }

        void fileWatcher_Renamed(object sender, RenamedEventArgs e)
        {
            // Uses the old path because that entry no longer exists under its former name, so it
            // is reported as Removed.
            bool isFolder = string.IsNullOrEmpty(Path.GetExtension(e.OldFullPath));

            //Deleted-Renamed cases
            if (e.ChangeType == WatcherChangeTypes.Renamed)
            {
                if (isFolder)
                {
                    OnFileFolderAction(e.OldFullPath, FolderType.Folder, FolderModifyType.Removed);
                }
                else
                {
                    OnFileFolderAction(e.OldFullPath, FolderType.File, FolderModifyType.Removed);
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // free managed resources
                if (fileWatcher != null)
                {
                    fileWatcher.Changed -= OnDataFolderChanged;
                    fileWatcher.Deleted -= OnDataFolderChanged;
                    fileWatcher.Renamed -= fileWatcher_Renamed;
                    fileWatcher.Dispose();
                    // Setting the field to null makes any later Dispose call skip this block.
                    fileWatcher = null;
                }
            }
        }

        public event EventHandler<MediaFolderEventArgs> FolderModified;

        private void OnFileFolderAction(string path, FolderType folderType, FolderModifyType folderActionType)
        {
            // Copying the delegate first means a subscriber removed on another thread cannot leave
            // a null between the check and the call.
            var handler = FolderModified;

            if (handler != null)
            {
                handler(this, new MediaFolderEventArgs(path, folderType, folderActionType));
            }
        }
    }
}
