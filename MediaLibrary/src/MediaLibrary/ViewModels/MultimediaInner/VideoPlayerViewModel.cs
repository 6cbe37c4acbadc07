/*
 * Video player view model that exposes position and duration in seconds, with TimeSpan views of
 * both, and exposes the playback state and a full-screen flag. It saves the volume to settings on
 * every change. The repeat command stops playback and rewinds to 0. Next and previous navigation
 * turns a stopped state back into Play, and every change of selection resets Position.
 */
using MediaLibrary.Common;
using MediaLibrary.Properties;
using SmartView2.Core;
using SmartView2.Core.DataModels;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using UIFoundation;
using UIFoundation.Navigation;

namespace MediaLibrary.ViewModels.MultimediaInner
{
    [RelatedView(typeof(Views.VideoPlayerView))]
    public class VideoPlayerViewModel : BaseMediaPlayerViewModel
    {
        private double position;
        private double duration;

        private MediaElementState mediaElementState;
        private bool isFullScreen;
        private double volume;

        private ICommand play;
        private ICommand pause;
        private ICommand repeatFile;
        private ICommand switchFullScreen;

        public double Position
        {
            get => position;
            set
            {
                SetProperty(ref position, value);
                // Raised by hand because PositionTimeSpan is computed from position and has no
                // setter of its own.
                OnPropertyChanged(this, nameof(PositionTimeSpan));
            }
        }

        public TimeSpan PositionTimeSpan => TimeSpan.FromSeconds(position);

        public double Duration
        {
            get => duration;
            set
            {
                SetProperty(ref duration, value);
                OnPropertyChanged(this, nameof(DurationTimeSpan));
            }
        }

        public TimeSpan DurationTimeSpan => TimeSpan.FromSeconds(duration);

        public MediaElementState MediaElementState
        {
            get => mediaElementState;
            set
            {
                SetProperty(ref mediaElementState, value);
            }
        }

        public bool IsFullScreen
        {
            get => isFullScreen;
            set
            {
                SetProperty(ref isFullScreen, value);
            }
        }

        public double Volume
        {
            get => volume;
            set
            {
                SetProperty(ref volume, value);
                // Saved on every change, including the assignment from settings in the
                // constructor.
                Settings.Default.VideoVolume = volume;
                Settings.Default.Save();
            }
        }

        public ICommand Play => play;

        public ICommand Pause => pause;
        public ICommand RepeatFile => repeatFile;

        public ICommand SwitchFullScreen => switchFullScreen;


        public VideoPlayerViewModel(IEnumerable<Content> videos, Content currentVideo, IMediaLibrary mediaLibrary, MultiScreenViewModel multiScreenViewModel) : base(videos, currentVideo, mediaLibrary, multiScreenViewModel)
        {
            Position = 0;
            Volume = Settings.Default.VideoVolume;

            // A newly opened video starts in the Play state.
            MediaElementState = MediaElementState.Play;

            play = new UICommand(OnPlay);
            pause = new UICommand(OnPause);
            repeatFile = new UICommand(OnRepeatFile);
            switchFullScreen = new UICommand(OnSwitchFullScreen);

            SelectedFileChanged += VideoPlayerViewModel_SelectedFileChanged;
        }

        protected override void OnGetNextFile(object obj)
        {
            base.OnGetNextFile(obj);
            // A video left stopped by the repeat command starts playing again after navigation; a
            // paused one stays paused.
            if (MediaElementState == MediaElementState.Stop)
                MediaElementState = MediaElementState.Play;
        }

        protected override void OnGetPreviousFile(object obj)
        {
            base.OnGetPreviousFile(obj);
            if (MediaElementState == MediaElementState.Stop)
                MediaElementState = MediaElementState.Play;
        }

        private void OnPlay(object obj)
        {
            MediaElementState = MediaElementState.Play;
        }
        private void OnPause(object obj)
        {
            MediaElementState = MediaElementState.Pause;
        }

        private void OnRepeatFile(object obj)
        {
            // Stops and rewinds rather than replaying straight away, so the video stays at 0 until
            // Play or navigation changes the state.
            MediaElementState = MediaElementState.Stop;
            Position = 0;
        }

        private void VideoPlayerViewModel_SelectedFileChanged(object sender, EventArgs e)
        {
            // Each new video starts from 0 seconds.
            Position = 0;
        }
        private void OnSwitchFullScreen(object obj)
        {
            // Flips the flag on each call, so the same command both enters and leaves full screen.
            IsFullScreen = !IsFullScreen;
        }

    }
}
