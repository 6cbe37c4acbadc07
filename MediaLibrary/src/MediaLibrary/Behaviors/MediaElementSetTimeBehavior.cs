/*
 * Polls a MediaElement's playback position once per second and exposes it, with the media's
 * length, as bindable seconds values. OnAttached creates the DispatcherTimer and hooks the
 * element's events. MediaOpened records the natural duration and starts polling, each tick copies
 * the element's position, and MediaEnded resets Position to 0. A change of MediaElementState to
 * Play starts the timer and a change to any other value stops it. Unloading and loading swap the
 * event hooks, while detaching stops the timer and drops it.
 */
using MediaLibrary.Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;

namespace MediaLibrary.Behaviors
{
    public class MediaElementSetTimeBehavior : UIFoundation.Interactivity.Behavior<MediaElement>
    {
        #region - DependencyProperty

        /// <summary>
        /// Media length in seconds; it stays at its previous value, 0 at first, until media with a
        /// known length opens.
        /// </summary>
        public static readonly DependencyProperty DurationProperty =
            DependencyProperty.Register("Duration",
            typeof(double), typeof(MediaElementSetTimeBehavior), new PropertyMetadata(0.0));

        /// <summary>
        /// Last polled playback position in seconds, so it can lag the element by up to one timer
        /// interval.
        /// </summary>
        public static readonly DependencyProperty PositionProperty =
            DependencyProperty.Register("Position",
            typeof(double), typeof(MediaElementSetTimeBehavior), new PropertyMetadata(0.0));

        /// <summary>
        /// The change callback only runs when the value actually changes, so setting Play twice in
        /// a row starts the timer only once.
        /// </summary>
        public static readonly DependencyProperty MediaElementStateProperty =
            DependencyProperty.Register("MediaElementState",
            typeof(MediaElementState), typeof(MediaElementSetTimeBehavior), new PropertyMetadata(MediaElementState.Default, MediaElementStateChanged));

        public double Duration
        {
            get { return (double)GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }

        public double Position
        {
            get { return (double)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        public MediaElementState MediaElementState
        {
            get { return (MediaElementState)GetValue(MediaElementStateProperty); }
            set { SetValue(MediaElementStateProperty, value); }
        }

        #endregion

        /// <summary>
        /// Created in OnAttached and set to null in OnDetaching, which is why the state callback
        /// reaches it with a null check.
        /// </summary>
        private DispatcherTimer Timer;

        protected override void OnAttached()
        {
            Timer = new DispatcherTimer();
            // The interval sets Position's granularity: a position of 75.4 s is seen on the tick
            // after it is reached.
            Timer.Interval = TimeSpan.FromSeconds(1);
            Timer.Tick += Timer_Tick;

            AssociatedObject.MediaOpened += AssociatedObject_MediaOpened;
            AssociatedObject.MediaEnded += AssociatedObject_MediaEnded;
            AssociatedObject.Unloaded += AssociatedObject_Unloaded;
        }

        /// <summary>
        /// Unhooks the events and stops polling but keeps the Timer, so a state change after
        /// unloading still finds a timer to start or stop. Loading again hooks them back.
        /// </summary>
        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            AssociatedObject.MediaOpened -= AssociatedObject_MediaOpened;
            AssociatedObject.MediaEnded -= AssociatedObject_MediaEnded;
            AssociatedObject.Unloaded -= AssociatedObject_Unloaded;
            AssociatedObject.Loaded += AssociatedObject_Loaded;

            Timer.Stop();
        }

        /// <summary>
        /// Hooked only from the Unloaded handler, and it removes itself first so repeated
        /// load/unload cycles never stack handlers.
        /// </summary>
        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
            AssociatedObject.MediaOpened += AssociatedObject_MediaOpened;
            AssociatedObject.MediaEnded += AssociatedObject_MediaEnded;
            AssociatedObject.Unloaded += AssociatedObject_Unloaded;

            // Polling resumes only when the bound state is Play; otherwise it waits for
            // MediaOpened or a state change.
            if (MediaElementState == MediaElementState.Play)
                Timer.Start();
        }

        protected override void OnDetaching()
        {
            AssociatedObject.MediaOpened -= AssociatedObject_MediaOpened;
            AssociatedObject.MediaEnded -= AssociatedObject_MediaEnded;
            AssociatedObject.Unloaded -= AssociatedObject_Unloaded;
            AssociatedObject.Loaded -= AssociatedObject_Loaded;

            Timer.Stop();
            // Dropping the timer makes later state changes do nothing, through the
            // null-conditional calls in the callback.
            Timer = null;
        }

        private void AssociatedObject_MediaOpened(object sender, RoutedEventArgs e)
        {
            InitializeDuration();
        }

        private void InitializeDuration()
        {
            // Without a TimeSpan (Automatic or Forever), Duration keeps its old value and this
            // path does not start polling; a 3 min 5.5 s clip gives 185.5.
            if (AssociatedObject.NaturalDuration.HasTimeSpan)
            {
                Duration = AssociatedObject.NaturalDuration.TimeSpan.TotalSeconds;
                Timer.Start();
            }
        }

        private void AssociatedObject_MediaEnded(object sender, RoutedEventArgs e)
        {
            // The timer is not stopped here, so a later tick writes whatever position the element
            // then reports.
            Position = 0;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            Position = AssociatedObject.Position.TotalSeconds;
        }

        private static void MediaElementStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only instances of this behavior are handled; any other object is ignored.
            if (d is MediaElementSetTimeBehavior)
            {
                MediaElementSetTimeBehavior behavoir = d as MediaElementSetTimeBehavior;
                MediaElementState newValue = (MediaElementState)e.NewValue;

                switch (newValue)
                {
                    case MediaElementState.Play:
                        behavoir.Timer?.Start();
                        break;

                    default:
                        behavoir.Timer?.Stop();
                        break;
                }
            }
        }
    }
}
