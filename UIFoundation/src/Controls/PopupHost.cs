/*
 * Wraps each item of an items control in a new PopupHostItem container, even an item that is
 * already a UI element, and each container tracks whether it holds the last item. The control's
 * look comes from a theme style keyed by its own type.
 */
namespace UIFoundation.Navigation.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// Popup host control.
    /// </summary>
    public class PopupHost : ItemsControl
    {
        #region Constructors

        /// <summary>
        /// Default class constructor.
        /// </summary>
        static PopupHost()
        {
            // Points the default style key at PopupHost, so the control takes its template from a
            // theme style keyed by this type rather than from the ItemsControl style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PopupHost), new FrameworkPropertyMetadata(typeof(PopupHost)));
        }

        #endregion

        #region Methods

        /// <summary>
        /// <see cref="ItemsControl.GetContainerForItemOverride"/>
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            // Passes this control in, so the container can watch this control's item generator and
            // work out whether it holds the last item.
            return new PopupHostItem(this);
        }

        /// <summary>
        /// <see cref="ItemsControl.IsItemItsOwnContainerOverride"/>
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(Object item)
        {
            // Returning false wraps every item in a PopupHostItem, even a UI element, so last-item
            // tracking applies to all items.
            return false;
        }

        #endregion
    }
}
