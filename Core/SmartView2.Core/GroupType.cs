namespace SmartView2.Core
{
    /// <summary>
    /// The page groupings' names are aliases of the grouping that gives what they show: the items
    /// of one folder (File), all items by title, the folders, or the albums.
    /// </summary>
    public enum GroupType
    {
        Date,
        File,
        Folder,
        Artist,
        Album,
        Gerne,
        Title,
        Genre = Gerne,
        Default = File,
        None = File,
        Folders_InnerFolder = File,
        Folders_All = Folder,
        SongTitles_All = Title,
        Albums_All = Album,
        Albums_InnerAlbum = Album
    }
}
