namespace UIFoundation.Navigation.Controls
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Notification host control.
    /// </summary>
    public partial class NotificationHost : UserControl
    {
        #region Dependency properties

        /// <summary>
        /// Notification source property.
        /// </summary>
        public static readonly DependencyProperty NotificationSourceProperty = 
            DependencyProperty.Register(nameof(NotificationSource), typeof(IEnumerable<TostMessage>), typeof(NotificationHost), new PropertyMetadata(null));

        #endregion

        #region Properties

        /// <summary>
        /// Notification source.
        /// </summary>
        public IEnumerable<TostMessage> NotificationSource
        {
            // Stored as a dependency property so the toast list can be bound. It defaults to null,
            // so the getter returns null rather than an empty sequence until a source is set.
            get { return (IEnumerable<TostMessage>)GetValue(NotificationSourceProperty); }
            set { SetValue(NotificationSourceProperty, value); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public NotificationHost()
        {
            // Loads the XAML markup, which lists NotificationSource.
            InitializeComponent();
        }

        #endregion
    }
}
