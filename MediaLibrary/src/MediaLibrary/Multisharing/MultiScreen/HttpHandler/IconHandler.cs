/*
 * Serves icon images over HTTP. The request path after /icon/ names a file in the data folder
 * beside the entry assembly, which is loaded and returned re-encoded as PNG.
 */
using SmartView2.Core;
using System;
using System.IO;

namespace MediaLibrary.Multisharing.MultiScreen.HttpHandler
{
    public class IconHandler:SmartView2.Core.IHttpHandler
    {
        public byte[] resources;
        System.Resources.ResourceManager aResourceManager;

        private String _prefix;
        public String Prefix
        {
            get { return _prefix; }
            private set { _prefix = value; }
        }

        private readonly IMediaLibrary dataLibrary = null;

        public IconHandler(IMediaLibrary dataLibrary)
        {
            this.dataLibrary = dataLibrary;

            Prefix = "/icon/*";
        }

        public IHttpResponse HandleRequest(IHttpRequest request)
        {
            // Prefix minus its trailing * is "/icon/" (6 characters), so "/icon/a.png" yields
            // "a.png".
            string iconName = request.Path.Substring(Prefix.Length - 1);
            string programFolder = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
            string dataDir = System.IO.Path.GetFullPath(programFolder + "\\data\\");
            String Path = System.IO.Path.GetFullPath(dataDir + iconName);
            // GetFullPath resolves .. segments first, so a name like ../x lands outside dataDir
            // and is rejected here before any file is opened.
            if (!Path.StartsWith(dataDir, StringComparison.OrdinalIgnoreCase))
            {
                throw new UnauthorizedAccessException("Requested icon is outside the data folder.");
            }
            MemoryStream ms = new MemoryStream();
            using (System.IO.Stream strm = new System.IO.FileStream(Path, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            using (var image = System.Drawing.Image.FromStream(strm))
            {
                
                // Any format System.Drawing can read is converted, so the response type is always
                // image/png.
                image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            }
            return new HTTP.HttpResponse(request, HttpCode.Ok, "image/png", ms, "");
        }
    }

   
}
