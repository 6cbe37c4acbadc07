using System;

namespace MediaLibrary.ViewModels.MultimediaInner
{
    using SmartView2.Core.DataModels;
    using SmartView2.Core;

    /// <summary>
    /// ViewModel base for groupings by a container.
    /// </summary>
    /// <seealso cref="MediaLibrary.ViewModels.MultimediaInner.BaseGrouping" />
    public abstract class ContainerGroupingBase : BaseGrouping
    {
        /// <summary>
        /// Holds a reference from current container.
        /// </summary>
        private MediaFolder currentContainer;

        /// <summary>
        /// Gets the container from which contents is grouped.
        /// </summary>
        /// <value>
        /// The current container.
        /// </value>
        public MediaFolder CurrentContainer
        {
            get { return this.currentContainer; }
            // SetProperty is used so that views bound to CurrentContainer are notified when it is
            // replaced after construction.
            set { this.SetProperty(ref this.currentContainer, value); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ContainerGroupingBase"/> class.
        /// </summary>
        /// <param name="mediaLibrary">An instance of <see cref="IMediaLibrary"/>.</param>
        /// <param name="currentContainer">Current container.</param>
        public ContainerGroupingBase(IMediaLibrary mediaLibrary, MediaFolder currentContainer)
            : base(mediaLibrary)
        {
            // A container is required because the grouping is defined by it; null is rejected
            // before it is stored.
            if (currentContainer == null)
                throw new ArgumentNullException(nameof(currentContainer));

            // The field is assigned directly so that no change notification is raised during
            // construction.
            this.currentContainer = currentContainer;
        }
    }
}
