using Newtonsoft.Json;
using SmartView2.Core;

namespace SmartView2.Native.MultiScreen
{
    /// <summary>
    /// Only members marked JsonProperty are read or written as JSON; any property added without
    /// that attribute is left out.
    /// </summary>
    [JsonObject(MemberSerialization = MemberSerialization.OptIn, Id="mediaQueuePlayer")]
    public class MediaQueuePlayer
    {
        /// <summary>
        /// GET: Properties of the queue.
        /// </summary>
        [JsonProperty("config")]
        public QueueConfig Config { get; set; }

        /// <summary>
        /// GET: Current status of the queue {playing|stopped|finished}.
        /// </summary>
        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// GET: Media queue items array.
        /// </summary>
        [JsonProperty("mediaQueue")]
        public MediaQueueItem[] MediaQueue { get; set; }
    }
}
