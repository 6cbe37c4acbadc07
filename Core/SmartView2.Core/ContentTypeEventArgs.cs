/*
 * Names the content type whose media changed, as raised by the library's Updated event.
 */
using System;

namespace SmartView2.Core
{
    public class ContentTypeEventArgs : EventArgs
    {
        public ContentTypeEventArgs(ContentType contentType)
        {
            ContentType = contentType;
        }

        public ContentType ContentType { get; private set; }
    }
}
