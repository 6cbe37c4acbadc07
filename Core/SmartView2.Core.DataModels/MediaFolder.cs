using System;
using System.Collections.Generic;
using System.Linq;

namespace SmartView2.Core.DataModels
{
    /// <summary>
    /// A folder of the library with the files added from it. A watcher on the folder reports files
    /// and folders deleted from it through FolderModified.
    /// </summary>
    public class MediaFolder : Content
    {
        private IFolderWatcher folderWatcher;

        public MediaFolder(string path)
        {
            Path = path;
        }

        public event EventHandler<MediaFolderEventArgs> FolderModified;

        public List<Content> Contents { get; } = new List<Content>();

        public int Count { get; set; }

        public void AddFolderWatcher(IFolderWatcher watcher)
        {
            folderWatcher = watcher;
            folderWatcher.FolderModified += OnFolderModified;
            folderWatcher.Initialize(Path);
        }

        public void DeleteFolderWatcher()
        {
            if (folderWatcher != null)
            {
                folderWatcher.FolderModified -= OnFolderModified;
                folderWatcher.Dispose();
                folderWatcher = null;
            }
        }

        public IEnumerable<string> GetFolderItemList()
        {
            return Contents.Select(i => i.Path);
        }

        private void OnFolderModified(object sender, MediaFolderEventArgs e)
        {
            FolderModified?.Invoke(this, e);
        }
    }
}
