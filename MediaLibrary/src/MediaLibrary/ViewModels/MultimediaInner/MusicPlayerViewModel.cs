/*
 * Music player view model that keeps playback position, duration and state for the view. It saves
 * volume, shuffle and repeat to application settings whenever they change, and picks the next or
 * previous track from those modes. Shuffle works through FillRandomPriority, which gives each
 * Track a unique Priority; NextFile and PreviousFile then step through that order. The
 * IsNextClicked and IsPrevClicked flags make a user's next or previous click use the base class
 * order. Automatic advance at the end of a track follows the shuffle and repeat rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SmartView2.Core.DataModels;
using SmartView2.Core;
using System.Windows.Input;
using MediaLibrary.Common;
using MediaLibrary.Properties;
using UIFoundation;

namespace MediaLibrary.ViewModels.MultimediaInner
{
    public class MusicPlayerViewModel : BaseMediaPlayerViewModel
    {
        private double position;
        private double duration;

        private MediaElementState mediaElementState;
        private double volume;
        private bool isRandom;
        /// <summary>
        /// Three states: null means no loop, true loops the list, and false repeats the current
        /// track.
        /// </summary>
        private bool? isRepeat;

        /// <summary>
        /// Set by the next and previous commands and cleared in NextFile or PreviousFile, so a
        /// click bypasses the shuffle and repeat rules that apply when a track ends.
        /// </summary>
        private bool IsNextClicked;
        private bool IsPrevClicked;

        private ICommand play;
        private ICommand pause;
        private ICommand randomFile;
        private ICommand mediaFileEnded;

        public double Position
        {
            get => position;
            set
            {
                SetProperty(ref position, value);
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

        public double Volume
        {
            get => volume;
            set
            {
                SetProperty(ref volume, value);
                // Every assignment writes and saves settings, including the ones made in the
                // constructor.
                Settings.Default.TrackVolume = volume;
                Settings.Default.Save();
            }
        }

        public bool IsRandom
        {
            get => isRandom;
            set
            {
                SetProperty(ref isRandom, value);
                Settings.Default.ShuffleTrackFlag = IsRandom;
                Settings.Default.Save();
            }
        }

        public bool? IsRepeat
        {
            get => isRepeat;
            set
            {
                SetProperty(ref isRepeat, value);
                // Stored as "True", "False" or "Null"; "Null" makes bool.Parse throw in the
                // constructor, which turns it back into null.
                Settings.Default.RepeatTrackFlag = IsRepeat.HasValue ? IsRepeat.ToString() : "Null";
                Settings.Default.Save();
            }
        }

        public ICommand Play => play;

        public ICommand Pause => pause;

        public ICommand RandomFile => randomFile;

        public ICommand MediaFileEnded => mediaFileEnded;

        public MusicPlayerViewModel(IEnumerable<Content> tracks, Content currentTrack, IMediaLibrary mediaLibrary, MultiScreenViewModel multiScreenViewModel) : base(tracks, currentTrack, mediaLibrary, multiScreenViewModel)
        {
            IsNextClicked = false;
            IsPrevClicked = false;

            Position = 0;
            Volume = Settings.Default.TrackVolume;
            IsRandom = Settings.Default.ShuffleTrackFlag;

            var isRepeatStr = Settings.Default.RepeatTrackFlag;

            try
            {
                // Any value bool.Parse rejects, the "Null" marker among them, leaves repeat off.
                IsRepeat = bool.Parse(isRepeatStr);
            }
            catch
            {
                IsRepeat = null;
            };

            MediaElementState = MediaElementState.Play;
            play = new UICommand(OnPlay);
            pause = new UICommand(OnPause);
            randomFile = new UICommand(OnRandomFile);
            // The end-of-track command can only run when CanPlayNextFile allows it.
            mediaFileEnded = new UICommand(OnMediaFileEnded, CanPlayNextFile);

            SelectedFileChanged += MusicPlayerViewModel_SelectedFileChanged;
        }

        protected override void OnGetNextFile(object obj)
        {
            IsNextClicked = true;
            NextFile();
        }

        protected override void OnGetPreviousFile(object obj)
        {
            IsPrevClicked = true;
            PreviousFile();
        }

        private void OnPlay(object obj)
        {
            MediaElementState = MediaElementState.Play;
        }

        private void OnPause(object obj)
        {
            MediaElementState = MediaElementState.Pause;
        }

        private void OnRandomFile(object obj)
        {
            // Reshuffles only when shuffle is on; otherwise the command does nothing.
            if (isRandom)
                FillRandomPriority();
        }

        private void OnMediaFileEnded(object obj)
        {
            NextFile();
        }

        /// <summary>
        /// CanExecute for the end-of-track command, and it changes state. With no loop, reaching
        /// the last item in Content order resets Position to 0 and stops playback. For example,
        /// with 4 items and the selected one at index 3, it stops and returns false; at index 1 it
        /// returns true.
        /// </summary>
        private bool CanPlayNextFile(object obj)
        {
            if (IsRepeat == null) //not loop
            {
                var lstContent = Content.ToList();
                var i = lstContent.IndexOf(SelectedFile);
                if (i != -1)
                {
                    if (i == lstContent.Count - 1)
                    {
                        Position = 0;
                        MediaElementState = MediaElementState.Stop;
                    }
                    return i != lstContent.Count - 1;
                }

                // A selected file that is not in the list also blocks advancing.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a random permutation of 0..Count-1 by drawing from a shrinking pool. For example,
        /// for 3 files the pool [0,1,2] could give 1, then 2, then 0, so the tracks get priorities
        /// 1, 2 and 0.
        /// </summary>
        private void FillRandomPriority()
        {
            var files = Content.ToList();
            var lstIndexSeq = Enumerable.Range(0, files.Count).ToList();
            List<int> lstRandomIndex = new List<int>();
            Random rand = new Random();
            while (lstIndexSeq.Count > 0)
            {
                var randomIndex = rand.Next(0, lstIndexSeq.Count);
                lstRandomIndex.Add(lstIndexSeq[randomIndex]);
                lstIndexSeq.RemoveAt(randomIndex);
            }

            for (int i = 0; i < files.Count; i++)
            {
                // Items that are not Track get no priority, and their drawn value is unused.
                if (files[i] is Track)
                {
                    ((Track)files[i]).Priority = lstRandomIndex[i];
                }
            }
        }

        private void NextFile()
        {
            if (IsNextClicked)
            {
                // A user click always moves in the base class order, ignoring shuffle and
                // repeat-one.
                base.OnGetNextFile(null);
                IsNextClicked = false;
                return;
            }

            // In shuffle mode, tracks are played in Priority order, or the current one again with
            // repeat-one. After the highest priority (Count-1), the list is shuffled again and
            // playback restarts at priority 0.
            if (IsRandom)
            {
                var files = Content.ToList();

                // Needs SelectedFile and every item in Content to be a Track, because of the casts
                // here and in the lambdas.
                var priority = ((Track)SelectedFile).Priority;

                if (priority < files.Count - 1 || (IsRepeat.HasValue && !IsRepeat.Value))
                {
                    if (IsRepeat.HasValue && !IsRepeat.Value)
                    {
                        base.SelectedFile = SelectedFile;
                        MediaElementState = MediaElementState.Play;
                        return;
                    }

                    // If no track has the next priority, the base class order is used as a
                    // fallback.
                    var file = files.FirstOrDefault(f => ((Track)f).Priority == priority + 1);
                    if (file != null)
                        base.SelectedFile = file;
                    else
                        base.OnGetNextFile(null);

                }
                else
                {
                    // Past the last priority the list is shuffled again; the cast entries are the
                    // same objects, so files now shows the new priorities.
                    FillRandomPriority();

                    var file = files.FirstOrDefault(f => ((Track)f).Priority == 0);

                    if (file != null)
                        base.SelectedFile = file;
                    else
                        base.OnGetNextFile(null);
                }
            }
            else
            {
                // With no loop, or looping the whole list, playback advances in base order;
                // repeat-one replays the current track.
                if ((IsRepeat == null) || IsRepeat.Value)
                {
                    base.OnGetNextFile(null);
                    return;
                }
                else
                {
                    base.SelectedFile = SelectedFile;
                    MediaElementState = MediaElementState.Play;
                    return;
                }
            }
        }

        private void PreviousFile()
        {
            // Mirrors NextFile: a click moves back in base order and clears the flag.
            if (IsPrevClicked)
            {
                base.OnGetPreviousFile(null);
                IsPrevClicked = false;
                return;
            }

            if (IsRandom)
            {
                // Repeat-one replays the current track before any shuffle step.
                if (IsRepeat.HasValue && !IsRepeat.Value)
                {
                    base.SelectedFile = SelectedFile;
                    MediaElementState = MediaElementState.Play;
                    return;
                }
                else
                {
                    var files = Content.ToList();

                    var priority = ((Track)SelectedFile).Priority;

                    // Steps to the track one priority lower, and falls back to base order if none
                    // has it.
                    if (priority > 0)
                    {
                        var file = files.FirstOrDefault(f => ((Track)f).Priority == priority - 1);

                        if (file != null)
                            base.SelectedFile = file;
                        else
                            base.OnGetPreviousFile(null);
                    }
                    else
                    {
                        // Below priority 0 the list is reshuffled and playback jumps to the
                        // highest priority, Count-1.
                        FillRandomPriority();

                        var file = files.FirstOrDefault(f => ((Track)f).Priority == files.Count - 1);

                        if (file != null)
                            base.SelectedFile = file;
                        else
                            base.OnGetPreviousFile(null);
                    }
                }
            }
            else
            {
                if ((IsRepeat == null) || IsRepeat.Value)
                {
                    base.OnGetPreviousFile(null);
                    return;
                }
                else
                {
                    base.SelectedFile = SelectedFile;
                    MediaElementState = MediaElementState.Play;
                    return;
                }
            }
        }

        private void MusicPlayerViewModel_SelectedFileChanged(object sender, EventArgs e)
        {
            // Every new selection restarts at 0 seconds, whether it came from a click, the end of
            // a track or a repeat.
            Position = 0;
        }
    }
}
