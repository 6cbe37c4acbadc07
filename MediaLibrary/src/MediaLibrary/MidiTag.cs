using TagLib;

namespace MediaLibrary
{
    /// <summary>
    /// The tag of a MidiFile: it holds only the title.
    /// </summary>
    class MidiTag : Tag
    {
        public override TagTypes TagTypes
        {
            get
            {
                return TagTypes.None;
            }
        }

        public override string Title { get; set; }

        public override void Clear()
        {
            Title = null;
        }
    }
}
