/*
 * Holds one item of an owning ItemsControl and keeps IsSelected true only while that item is the
 * owner's last. The constructor subscribes to the owner's container generator. The flag is then
 * recomputed on each item change, and again once containers are generated. With three items, only
 * the container at index 2 is selected.
 */
namespace UIFoundation.Navigation.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// Popup host item control.
    /// </summary>
    internal class PopupHostItem : ContentControl
    {
        #region Dependency properties

        /// <summary>
        /// Is select property.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register(nameof(IsSelected), typeof(Boolean), typeof(PopupHostItem), new PropertyMetadata(false));

        #endregion

        #region Fields

        /// <summary>
        /// Owner.
        /// </summary>
        private ItemsControl owner = null;

        #endregion

        #region Properties

        /// <summary>
        /// Is selected.
        /// </summary>
        public Boolean IsSelected
        {
            get { return (Boolean)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Default class constructor.
        /// </summary>
        /// <param name="owner"></param>
        public PopupHostItem(ItemsControl owner)
        {
            // A null owner throws at once, because both handlers read the owner's generator and
            // items.
            if (owner == null) throw new ArgumentNullException(nameof(owner));
            this.owner = owner;
            // Both events come from the owner's generator, so every container recomputes its own
            // flag whenever the owner's item list changes.
            this.owner.ItemContainerGenerator.ItemsChanged += ItemContainerGenerator_ItemsChanged;
            this.owner.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Handler of the <see cref="IItemContainerGenerator.StatusChanged"/> event.
        /// </summary>
        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            // The index is only read after generation completes, so this container is mapped to
            // its item by then.
            if (owner.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                // With three items, index 2 equals 3 - 1 and gives true, while indexes 0 and 1
                // give false. An unmapped container gets -1 from IndexFromContainer, and that
                // matches only when Items is empty.
                IsSelected = (owner.ItemContainerGenerator.IndexFromContainer(this) == (owner.Items.Count - 1));
            }
        }

        /// <summary>
        /// Handler of the <see cref="IItemContainerGenerator.ItemsChanged"/> event.
        /// </summary>
        private void ItemContainerGenerator_ItemsChanged(object sender, ItemsChangedEventArgs e)
        {
            // Recomputes on each add, remove, move or replace. Example: if a fourth item is
            // appended, the container at index 2 now compares against 4 - 1 = 3 and turns false.
            IsSelected = (owner.ItemContainerGenerator.IndexFromContainer(this) == (owner.Items.Count - 1));
        }

        #endregion
    }
}
