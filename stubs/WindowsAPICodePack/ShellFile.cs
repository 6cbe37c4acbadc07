// Stand-in for Microsoft.WindowsAPICodePack.Shell.ShellFile, the Windows shell's view of a file's
// properties, which no package serves here. It holds only the media duration that the library reads,
// in 100-nanosecond units, read from the file with TagLib; a file TagLib cannot read has none.
using System;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellFile
    {
        private ShellFile(string path)
        {
            ulong? duration = null;
            try
            {
                using (var file = TagLib.File.Create(path))
                {
                    duration = (ulong)file.Properties.Duration.Ticks;
                }
            }
            catch (Exception)
            {
            }
            Properties = new ShellProperties(duration);
        }

        public static ShellFile FromFilePath(string path)
        {
            return new ShellFile(path);
        }

        public ShellProperties Properties { get; private set; }
    }

    public class ShellProperties
    {
        internal ShellProperties(ulong? duration)
        {
            System = new ShellSystemProperties { Media = new ShellMediaProperties { Duration = new ShellProperty<ulong?> { Value = duration } } };
        }

        public ShellSystemProperties System { get; private set; }
    }

    public class ShellSystemProperties
    {
        public ShellMediaProperties Media { get; internal set; }
    }

    public class ShellMediaProperties
    {
        public ShellProperty<ulong?> Duration { get; internal set; }
    }

    public class ShellProperty<T>
    {
        public T Value { get; internal set; }
    }
}
