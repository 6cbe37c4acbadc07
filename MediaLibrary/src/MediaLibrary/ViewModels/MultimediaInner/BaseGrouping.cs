/*
 * Keeps one grouping's media content and turns a user selection into a content sequence.
 * Subclasses fill Content in UpdateContentAsync by querying the mediaLibrary passed to the
 * constructor. GetContent then resolves a selection, either a single item or a list of items, into
 * the content it stands for.
 */
using MediaLibrary.Views;
using SmartView2.Core;
using SmartView2.Core.DataModels;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UIFoundation;
using UIFoundation.Navigation;

namespace MediaLibrary.ViewModels.MultimediaInner
{
    public abstract class BaseGrouping : BindableBase
    {
        public IEnumerable<Content> Content
        {
            get { return _content; }
            set { SetProperty(ref _content, value); }
        }


        protected IMediaLibrary mediaLibrary = null;

        private IEnumerable<Content> _content = null;

        public BaseGrouping(IMediaLibrary mediaLibrary)
        {
            this.mediaLibrary = mediaLibrary;
        }


        public abstract Task UpdateContentAsync();

        /// <summary>
        /// A single Content becomes a one-element list. A list is cast lazily, so a non-Content
        /// element throws only when the result is enumerated. Any other input, null included, gives
        /// a completed task whose result is null.
        /// </summary>
        public virtual Task<IEnumerable<Content>> GetContent(object obj)
        {
            Content content = obj as Content;

            if (content != null)
                return Task.Factory.StartNew(() => new List<Content>() { content } as IEnumerable<Content>);


            IEnumerable<object> list = obj as IEnumerable<object>;

            if (list != null)
                return Task.Factory.StartNew(() => list.Cast<Content>());

            return Task.FromResult<IEnumerable<Content>>(null);
        }

    }
}
