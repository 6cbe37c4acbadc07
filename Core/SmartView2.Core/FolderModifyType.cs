/*
 * Kinds of folder change; Removed has the same value as Deleted.
 */
namespace SmartView2.Core
{
    public enum FolderModifyType
    {
        Deleted,
        Changed,
        Removed = Deleted
    }
}
