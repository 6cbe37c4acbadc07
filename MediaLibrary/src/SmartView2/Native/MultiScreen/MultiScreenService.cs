/*
 * Queue state, namely MediaQueue, Index and isPlaying, changes only under queueLock, while HTTP
 * calls and events run outside the lock. A push that adds items while nothing plays claims
 * isPlaying and starts QueueNext on a pool thread. QueueNext sends one item and arms the one-shot
 * poll timer, and OnPoll either re-arms it or calls QueueNext with Index + 1. Close resets the
 * state, stops the timer and sends DELETE.
 */
using DLNA.HttpHandler;
using Newtonsoft.Json;
using SmartView2.Core;
using SmartView2.Core.DataModels;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SmartView2.Native.MultiScreen
{
    /// <summary>
    /// Keeps the queue of media pushed to the TV and sends its items one at a time to the TV's
    /// multiscreen app at tvUrl. The app answers each request with its MediaQueuePlayer; while an
    /// item plays the app is asked for it again, and a "finished" status sends the next item.
    /// </summary>
    public class MultiScreenService : IMultiScreen
    {
        /// <summary>
        /// Milliseconds before each poll. The timer never repeats, so every wait is armed again
        /// explicitly.
        /// </summary>
        private const int PollInterval = 500;

        private readonly object queueLock = new object();
        private readonly string serverUrl;
        private readonly string tvUrl;
        private readonly MediaUser user = new MediaUser { Id = Guid.NewGuid(), ServerID = Guid.NewGuid() };
        /// <summary>
        /// Starts disarmed; QueueNext arms the first poll after a successful send.
        /// </summary>
        private readonly Timer pollTimer;
        /// <summary>
        /// Cleared by QueueNext when the index runs past the queue, and by Close.
        /// </summary>
        private bool isPlaying;

        public MultiScreenService(string serverUrl, string tvUrl)
        {
            this.serverUrl = serverUrl;
            this.tvUrl = tvUrl;
            this.pollTimer = new Timer(this.OnPoll);
        }

        public event EventHandler MultiscreenMediaFileNotFound;

#pragma warning disable 67
        public event EventHandler MultiscreenMediaFileCountExceed;

        public event EventHandler MultiscreenStartFailed;

        public event EventHandler ContentAlreadySelected;

        public event EventHandler MultiScreenContentBroken;

        public event EventHandler MultiScreenContentNotSupported;
#pragma warning restore 67

        public event EventHandler PushToTvEnded;

        public event EventHandler<MediaQueueEventArgs> PushToTvQueueEnded;

        public event EventHandler ContentUnSupported;

        public event EventHandler MultiScreenContentFailed;

        public ObservableCollection<Content> MediaQueue { get; } = new ObservableCollection<Content>();

        /// <summary>
        /// Position of the item QueueNext last took; a poll that sees finished moves on to Index +
        /// 1.
        /// </summary>
        public int Index { get; private set; }

        public void PushMediaToTvQueue(ObservableCollection<Content> contents)
        {
            int first, added;
            bool send;
            lock (this.queueLock)
            {
                first = this.MediaQueue.Count;
                // Any also sees items added earlier in this loop, so an ID repeated within
                // contents goes in only once.
                foreach (var content in contents.Where(i => !this.MediaQueue.Any(j => j.ID == i.ID)))
                    this.MediaQueue.Add(content);
                added = this.MediaQueue.Count - first;
                // Setting isPlaying inside the lock lets only one of two simultaneous pushes start
                // sending. Example: a queue of 3 with nothing playing gets 4 items, 1 of them
                // already queued. Then first is 3 and added is 3, the event reports 3 and 1, and
                // QueueNext(3) runs.
                send = !this.isPlaying && added > 0;
                this.isPlaying |= send;
            }
            this.PushToTvQueueEnded?.Invoke(this, new MediaQueueEventArgs(added, contents.Count - added));
            if (send)
                Task.Run(() => this.QueueNext(first));
        }

        public void QueueNext(int index)
        {
            Content content;
            lock (this.queueLock)
            {
                // An index outside the queue, such as one past the last item, ends playback.
                this.isPlaying = index >= 0 && index < this.MediaQueue.Count;
                if (!this.isPlaying)
                    return;
                this.Index = index;
                content = this.MediaQueue[index];
            }

            // A missing file is reported and skipped; a run of missing files recurses once per
            // file.
            if (!File.Exists(content.Path))
            {
                this.MultiscreenMediaFileNotFound?.Invoke(this, EventArgs.Empty);
                this.QueueNext(index + 1);
                return;
            }

            // Here QueueNext returns without arming the poll timer, so no poll moves on from this
            // item.
            if (!content.IsContentSupported)
            {
                this.ContentUnSupported?.Invoke(this, EventArgs.Empty);
                return;
            }

            MediaQueuePlayer player;
            // Only a WebException becomes a failed send; an unparsable answer throws out of
            // QueueNext.
            try
            {
                player = this.Ask("POST", JsonConvert.SerializeObject(this.ToMedia(content)));
            }
            catch (WebException)
            {
                player = null;
            }

            if (player == null || player.Status != "playing")
            {
                this.MultiScreenContentFailed?.Invoke(this, EventArgs.Empty);
                return;
            }

            content.IsContentSend = true;
            this.PushToTvEnded?.Invoke(this, EventArgs.Empty);
            this.pollTimer.Change(PollInterval, Timeout.Infinite);
        }

        public void DeleteQueueItem(params Content[] contents)
        {
            lock (this.queueLock)
            {
                foreach (var content in contents)
                {
                    int position = this.MediaQueue.ToList().FindIndex(i => i.ID == content.ID);
                    if (position < 0)
                        continue;
                    // Example: with queue A, B, C and B playing at Index 1, deleting B leaves A, C
                    // and Index 0, so the next poll moves to C. Only the local queue changes.
                    this.MediaQueue.RemoveAt(position);
                    // The item after the one playing moves to Index + 1 again.
                    if (position <= this.Index)
                        this.Index--;
                }
            }
        }

        public void Close(bool isAppClosing)
        {
            lock (this.queueLock)
            {
                // The state is reset before the timer stops, so a poll already in flight finds
                // isPlaying false and does not re-arm.
                this.isPlaying = false;
                this.MediaQueue.Clear();
                this.Index = 0;
            }

            this.pollTimer.Change(Timeout.Infinite, Timeout.Infinite);
            try
            {
                // A WebException is swallowed so that Close still completes.
                this.Ask("DELETE", String.Empty);
            }
            catch (WebException)
            {
            }
        }

        private void OnPoll(object state)
        {
            MediaQueuePlayer player = null;
            try
            {
                // A failed request leaves player null, which counts as not finished.
                player = this.Ask("GET", null);
            }
            catch (WebException)
            {
            }

            int next;
            lock (this.queueLock)
            {
                // Checked after the request, so a Close made during the request ends the polling.
                if (!this.isPlaying)
                    return;
                if (player == null || player.Status != "finished")
                {
                    this.pollTimer.Change(PollInterval, Timeout.Infinite);
                    return;
                }
                next = this.Index + 1;
            }

            this.QueueNext(next);
        }

        private MediaQueuePlayer Ask(string method, string body)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                // A null body means a GET through DownloadString, which ignores method; otherwise
                // UploadString sends body with method.
                string answer = body == null ? client.DownloadString(this.tvUrl) : client.UploadString(this.tvUrl, method, body);
                return JsonConvert.DeserializeObject<MediaQueuePlayer>(answer);
            }
        }

        private MultiscreenMediaContent ToMedia(Content content)
        {
            var source = new Uri(ContentFileHandler.GetUrl(this.serverUrl, content));
            // Type is image or video for those content types and audio for any other. Only images
            // get a thumbnail, which is the source itself. AlbumName is set only for a Track that
            // has an Album.
            return new MultiscreenMediaContent
            {
                Source = source,
                Type = content.ContentType == ContentType.Image ? "image" : content.ContentType == ContentType.Video ? "video" : "audio",
                Thumbnail = content.ContentType == ContentType.Image ? source : null,
                Name = content.Name,
                ArtistName = content.ArtistName,
                AlbumName = (content as Track)?.Album?.Name,
                User = this.user,
                Id = content.ID.ToString()
            };
        }
    }
}
