/*
 * Presents a MIDI path to TagLib as a file whose metadata is built in memory: a MidiTag titled
 * with the file name and empty properties. Removing tags or saving throws NotSupportedException.
 */
using System;
using System.Linq;
using TagLib;

namespace MediaLibrary
{
    class MidiFile : TagLib.File
    {
        private TagLib.Tag tag;
        private TagLib.Properties properties;
        private System.Windows.Media.MediaPlayer player;

        public MidiFile(string name) : base("")
        {
            tag = new MidiTag();
            player = new System.Windows.Media.MediaPlayer();
            // The title is the part after the last backslash, so C:\Music\song.mid gives song.mid;
            // a path without backslashes stays whole.
            tag.Title = name.Split('\\').Last();
            properties = new TagLib.Properties(TimeSpan.Zero, new TagLib.ICodec[0]);
        }

        public override TagLib.Tag Tag
        {
            get
            {
                return tag;
            }
        }

        public override TagLib.Properties Properties
        {
            get
            {
                return properties;
            }
        }

        public override TagLib.Tag GetTag(TagTypes type, bool create)
        {
            return tag;
        }

        public override void RemoveTags(TagTypes types)
        {
            throw new NotSupportedException();
        }

        public override void Save()
        {
            throw new NotSupportedException();
        }
    }
}
