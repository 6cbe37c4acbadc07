/*
 * Watches the folder at the path given to Initialize and reports changes.
 */
using System;

namespace SmartView2.Core
{
    public interface IFolderWatcher : IDisposable
    {
        event EventHandler<MediaFolderEventArgs> FolderModified;

        void Initialize(string path);
    }
}
