using Newtonsoft.Json;
using SmartView2.Core;
using System;

namespace SmartView2.Native.MultiScreen
{
    /// <summary>
    /// Opt-in serialization: only the index, media and id properties travel in the JSON; members
    /// without JsonProperty are skipped.
    /// </summary>
    [JsonObject(MemberSerialization = MemberSerialization.OptIn, Id="mediaQueueItem")]
    public class MediaQueueItem
    {
        /// <summary>
        /// GET: Item position in the queue.
        /// </summary>
        [JsonProperty("index")]
        public int Index { get; set; }

        /// <summary>
        /// GET: Media source object.
        /// </summary>
        [JsonProperty("media")]
        public MultiscreenMediaContent Media { get; set; }

        /// <summary>
        /// GET: Unique id of this item.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }
    }
}
