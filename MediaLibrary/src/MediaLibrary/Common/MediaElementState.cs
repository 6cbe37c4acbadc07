/*
 * Playback states; Default is 0 and Play through Close follow as 1 to 4.
 */
namespace MediaLibrary.Common
{
    public enum MediaElementState
    {
        Default = 0,
        Play,
        Pause,
        Stop,
        Close
    }
}
