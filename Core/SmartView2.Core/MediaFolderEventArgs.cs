/*
 * Describes one change reported by a folder watcher: the affected path, whether it is a folder or
 * a file, and the kind of change.
 */
using System;

namespace SmartView2.Core
{
    public class MediaFolderEventArgs : EventArgs
    {
        public MediaFolderEventArgs(string path, FolderType folderType, FolderModifyType actionType)
        {
            Path = path;
            FolderType = folderType;
            ActionType = actionType;
        }

        public string Path { get; private set; }

        public FolderType FolderType { get; private set; }

        public FolderModifyType ActionType { get; private set; }
    }
}
