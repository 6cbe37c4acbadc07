/*
 * Reports, after content is pushed to the TV queue, how many files were added and how many were
 * repeated.
 */
using System;

namespace SmartView2.Core
{
    public class MediaQueueEventArgs : EventArgs
    {
        public MediaQueueEventArgs(int addedFiles, int repeatedFiles)
        {
            AddedFiles = addedFiles;
            RepeatedFiles = repeatedFiles;
        }

        public int AddedFiles { get; private set; }

        public int RepeatedFiles { get; private set; }
    }
}
