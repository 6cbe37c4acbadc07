/*
 * A queue of content pushed to a TV. Items are added in bulk, removed, or advanced to by index,
 * and Close ends the session with a flag for app shutdown. Events report failures, unsupported or
 * duplicate content, and the end of a push. The queue variant of that event carries counts of
 * added and repeated files.
 */
using System;
using System.Collections.ObjectModel;
using SmartView2.Core.DataModels;

namespace SmartView2.Core
{
    public interface IMultiScreen
    {
        event EventHandler MultiscreenMediaFileNotFound;

        event EventHandler MultiscreenMediaFileCountExceed;

        event EventHandler MultiscreenStartFailed;

        event EventHandler PushToTvEnded;

        event EventHandler<MediaQueueEventArgs> PushToTvQueueEnded;

        event EventHandler ContentAlreadySelected;

        event EventHandler ContentUnSupported;

        event EventHandler MultiScreenContentBroken;

        event EventHandler MultiScreenContentNotSupported;

        event EventHandler MultiScreenContentFailed;

        ObservableCollection<Content> MediaQueue { get; }

        int Index { get; }

        void QueueNext(int index);

        void PushMediaToTvQueue(ObservableCollection<Content> contents);

        void DeleteQueueItem(params Content[] contents);

        void Close(bool isAppClosing);
    }
}
