namespace SmartView2.Core.DataModels
{
    /// <summary>
    /// A picture or video file added by its path.
    /// </summary>
    public class MediaFile : MediaContent
    {
        public MediaFile(string path, bool doNotUseMetaData, bool isFavorite)
        {
            Name = System.IO.Path.GetFileName(path);
            Path = path;
            Date = System.IO.File.GetLastWriteTime(path);
        }
    }
}
