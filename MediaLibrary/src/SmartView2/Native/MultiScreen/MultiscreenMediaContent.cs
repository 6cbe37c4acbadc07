using Newtonsoft.Json;
using SmartView2.Core;
using System;

namespace SmartView2.Native.MultiScreen
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn, Id="media")]
    public class MultiscreenMediaContent : IMediaContent
    {
        public MultiscreenMediaContent()
        {
            // Preset so User is never null after construction. With Json.NET's default object
            // reuse, the "user" JSON fills this instance, since an interface type cannot be
            // created.
            this.User = new MediaUser();
        }

        /// <summary>
        /// GET: Url of the media source.
        /// </summary>
        [JsonProperty("source")]
        public Uri Source { get; set; }

        /// <summary>
        /// GET: Type of media {image,video,audio}.
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// Derived from Type and not serialized. The match is case-sensitive, so "Video" or a null
        /// Type falls to the default.
        /// </summary>
        [JsonIgnore]
        public ContentType ContentType
        {
            get
            {
                switch (Type)
                {
                    case "image":
                        return ContentType.Image;
                    case "video":
                        return ContentType.Video;
                    case "audio":
                        return ContentType.Audio;
                    // Unknown or missing types are treated as images.
                    default:
                        return ContentType.Image;
                }
            }
        }

        /// <summary>
        /// GET: If Type equals image, we send a thumbnail.
        /// </summary>
        [JsonProperty("thumbnail")]
        public Uri Thumbnail { get; set; }

        /// <summary>
        /// GET: Media name.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// GET: If media is audio, name of the artist.
        /// </summary>
        [JsonProperty("artistName")]
        public string ArtistName { get; set; }

        /// <summary>
        /// GET: If media is audio, name of the album.
        /// </summary>
        [JsonProperty("albumName")]
        public string AlbumName { get; set; }

        /// <summary>
        /// GET: Object identifying user and his server.
        /// </summary>
        [JsonProperty("user")]
        public IMediaUser User { get; set; }

        /// <summary>
        /// GET: The media unique id.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }
    }
}
