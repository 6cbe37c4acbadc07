/*
 * Holds one HTTP request or response, used both for SSDP datagrams and for requests the HTTP
 * server reads. Parse splits text into a start line, headers and body. ToString writes it back, as
 * a status line when Method is empty and as a request line otherwise. Headers keep their order and
 * duplicates, and lookup by name ignores case and returns the first match.
 */
using SmartView2.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace HTTP
{
    public class HttpMessage : IEnumerable, IHttpRequest
    {
        private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();

        public HttpMessage(Uri address, string method)
            : this(address, method, address.PathAndQuery)
        {
        }

        public HttpMessage(Uri address, string method, string target)
        {
            this.RemoteAddress = address;
            this.Method = method;
            this.Path = target;
        }

        public Uri RemoteAddress { get; private set; }

        public string Method { get; private set; }

        public string Path { get; private set; }

        public int Code { get; set; }

        public string Status { get; set; }

        public string Body { get; set; }

        public string this[string header]
        {
            get
            {
                // Returns null when no header has that name.
                return this.headers.Where(i => String.Equals(i.Key, header, StringComparison.OrdinalIgnoreCase)).Select(i => i.Value).FirstOrDefault();
            }
        }

        public void Add(string header, string value)
        {
            this.headers.Add(new KeyValuePair<string, string>(header, value));
        }

        public IEnumerator GetEnumerator()
        {
            return this.headers.GetEnumerator();
        }

        public override string ToString()
        {
            var text = new StringBuilder();
            // An empty Method marks a response, which is how Parse builds them.
            if (String.IsNullOrEmpty(this.Method))
                text.AppendFormat("HTTP/1.1 {0} {1}\r\n", this.Code, this.Status);
            else
                text.AppendFormat("{0} {1} HTTP/1.1\r\n", this.Method, this.Path);

            foreach (var header in this.headers)
                text.AppendFormat("{0}: {1}\r\n", header.Key, header.Value);

            // The blank line is always written, even when Body is null or empty.
            return text.Append("\r\n").Append(this.Body).ToString();
        }

        /// <summary>
        /// Reads a request or a status line, the headers up to the blank line, and keeps the rest
        /// as the body.
        /// </summary>
        public static HttpMessage Parse(Uri remoteAddress, string text)
        {
            int end = text.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            // Without a blank line the whole text is treated as header lines and the body is
            // empty.
            string[] lines = (end < 0 ? text : text.Substring(0, end)).Split(new[] { "\r\n" }, StringSplitOptions.None);
            // At most three parts, so a reason phrase with spaces stays whole: "HTTP/1.1 404 Not
            // Found" gives "HTTP/1.1", "404", "Not Found".
            string[] first = lines[0].Split(new[] { ' ' }, 3);
            if (first.Length < 2)
                throw new FormatException("Not an HTTP message: " + lines[0]);

            HttpMessage message;
            if (first[0].StartsWith("HTTP/", StringComparison.Ordinal))
            {
                message = new HttpMessage(remoteAddress, String.Empty, null);
                message.Code = Int32.Parse(first[1]);
                message.Status = first.Length > 2 ? first[2] : String.Empty;
            }
            else
                message = new HttpMessage(remoteAddress, first[0], first[1]);

            foreach (string line in lines.Skip(1))
            {
                int colon = line.IndexOf(':');
                // Lines with no colon, or one at their start, are dropped.
                if (colon > 0)
                    message.Add(line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim());
            }
            // end + 4 steps past the CRLF CRLF that ends the headers.
            message.Body = end < 0 ? String.Empty : text.Substring(end + 4);
            return message;
        }
    }
}
