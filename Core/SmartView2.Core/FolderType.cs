/*
 * Whether a change concerns a folder or a file; Folder and File are aliases.
 */
namespace SmartView2.Core
{
    public enum FolderType
    {
        MediaFolder,
        Content,
        Folder = MediaFolder,
        File = Content
    }
}
