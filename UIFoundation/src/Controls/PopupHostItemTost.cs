namespace UIFoundation.Navigation.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// Popup host item tost control.
    /// </summary>
    public class PopupHostItemTost : ContentControl
    {
        #region Constructors

        /// <summary>
        /// Default class constructor.
        /// </summary>
        static PopupHostItemTost()
        {
            // Makes the default style keyed to this type apply instead of the plain ContentControl
            // look.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PopupHostItemTost), new FrameworkPropertyMetadata(typeof(PopupHostItemTost)));
        }

        #endregion
    }
}
