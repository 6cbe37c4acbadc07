/*
 * Drives a MediaElement from a bindable MediaElementState and decides what happens when playback
 * ends. Attaching switches the element's LoadedBehavior to Manual, the mode in which WPF lets its
 * Play, Pause, Stop and Close methods control playback. Each change of the state property calls
 * the matching method, and Default calls none. When media ends, video content runs
 * GetNextFileCommand and music content runs RepeatFileCommand, each with a null parameter and only
 * when the command is set and CanExecute allows it.
 */
using MediaLibrary.Common;
using SmartView2.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace MediaLibrary.Behaviors
{
    public class MediaElementStateChangedBehavior : UIFoundation.Interactivity.Behavior<MediaElement>
    {
        #region - DependencyProperty

        /// <summary>
        /// The callback fires only on an actual change, so setting Play again while already Play
        /// does not call Play a second time.
        /// </summary>
        public static readonly DependencyProperty MediaElementStateProperty =
            DependencyProperty.Register("MediaElementState",
            typeof(MediaElementState), typeof(MediaElementStateChangedBehavior), new PropertyMetadata(MediaElementState.Default, OnMediaElementStateChanged));

        /// <summary>
        /// With the default Unknown, or any type other than Video and Music, the end of playback
        /// triggers no command.
        /// </summary>
        public static readonly DependencyProperty ContentTypeProperty =
            DependencyProperty.Register("ContentType",
            typeof(ContentType), typeof(MediaElementStateChangedBehavior), new PropertyMetadata(ContentType.Unknown));

        public static readonly DependencyProperty GetNextFileCommandProperty =
            DependencyProperty.Register("GetNextFileCommand",
            typeof(ICommand), typeof(MediaElementStateChangedBehavior), new PropertyMetadata(null));

        public static readonly DependencyProperty RepeatFileCommandProperty =
            DependencyProperty.Register("RepeatFileCommand",
            typeof(ICommand), typeof(MediaElementStateChangedBehavior), new PropertyMetadata(null));

        public MediaElementState MediaElementState
        {
            get { return (MediaElementState)GetValue(MediaElementStateProperty); }
            set { SetValue(MediaElementStateProperty, value); }
        }

        public ContentType ContentType
        {
            get { return (ContentType)GetValue(ContentTypeProperty); }
            set { SetValue(ContentTypeProperty, value); }
        }

        public ICommand GetNextFileCommand
        {
            get { return (ICommand)GetValue(GetNextFileCommandProperty); }
            set { SetValue(GetNextFileCommandProperty, value); }
        }

        public ICommand RepeatFileCommand
        {
            get { return (ICommand)GetValue(RepeatFileCommandProperty); }
            set { SetValue(RepeatFileCommandProperty, value); }
        }

        #endregion

        protected override void OnAttached()
        {
            // Without Manual, the element would follow its own loaded behavior and the
            // state-driven method calls would not take effect.
            AssociatedObject.LoadedBehavior = MediaState.Manual;
            AssociatedObject.MediaEnded += AssociatedObject_MediaEnded;
        }

        protected override void OnDetaching()
        {
            // Only the event is unhooked; LoadedBehavior stays Manual after detaching.
            AssociatedObject.MediaEnded -= AssociatedObject_MediaEnded;
        }

        private void AssociatedObject_MediaEnded(object sender, RoutedEventArgs e)
        {
            // The content type is read at the moment playback ends, so it must already be bound
            // for the right command to run.
            if (ContentType == ContentType.Video)
            {
                //다음 파일을 가져오는 command
                if (GetNextFileCommand != null && GetNextFileCommand.CanExecute(null))
                    GetNextFileCommand.Execute(null);
            }
            else if (ContentType == ContentType.Music)
            {
                //동일한 파일을 재생하라는 command
                if (RepeatFileCommand != null && RepeatFileCommand.CanExecute(null))
                    RepeatFileCommand.Execute(null);
            }
        }

        private static void OnMediaElementStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MediaElementStateChangedBehavior behaviour = d as MediaElementStateChangedBehavior;
            MediaElementState newState = (MediaElementState)e.NewValue;

            // Each case acts on the associated element at once, so the state property is
            // effectively a remote control for playback.
            switch (newState)
            {
                case MediaElementState.Play:
                    behaviour.AssociatedObject.Play();
                    break;

                case MediaElementState.Pause:
                    behaviour.AssociatedObject.Pause();
                    break;

                case MediaElementState.Stop:
                    behaviour.AssociatedObject.Stop();
                    break;

                case MediaElementState.Close:
                    behaviour.AssociatedObject.Close();
                    break;

                // Default is the initial value and leaves the element's playback untouched.
                case MediaElementState.Default:
                    break;
            }
        }
    }
}
