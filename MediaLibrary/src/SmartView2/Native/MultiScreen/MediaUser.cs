using Newtonsoft.Json;
using SmartView2.Core;
using System;

namespace SmartView2.Native.MultiScreen
{
    /// <summary>
    /// Both ids are Guids, so a key missing from the JSON leaves Guid.Empty rather than null.
    /// </summary>
    [JsonObject(MemberSerialization = MemberSerialization.OptIn, Id="user")]
    public class MediaUser: IMediaUser
    {
        /// <summary>
        /// GET: The unique id of the device playing the media.
        /// </summary>
        [JsonProperty("id")]
        public Guid Id { get; set; }
        /// <summary>
        /// GET: Server that is playing the media.
        /// </summary>
        [JsonProperty("serverID")]
        public Guid ServerID { get; set; }
    }
}
