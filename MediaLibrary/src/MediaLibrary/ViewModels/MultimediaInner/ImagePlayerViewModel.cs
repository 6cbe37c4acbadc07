/*
 * Holds the state of an image player page: the base class takes the file set, the current image,
 * the library and the multi-screen view model, and this class adds a full-screen flag that a
 * command toggles.
 */
using System.Collections.Generic;
using SmartView2.Core;
using SmartView2.Core.DataModels;
using System.Windows.Input;
using System.Windows;
using UIFoundation;
using System.Collections.Concurrent;
using MediaLibrary.Views;
using UIFoundation.Navigation;

namespace MediaLibrary.ViewModels.MultimediaInner
{
    [RelatedView(typeof(ImagePlayerView))]
    public class ImagePlayerViewModel : BaseMediaPlayerViewModel
    {
        private bool isFullScreen;
        private ICommand switchFullScreen;

        public bool IsFullScreen
        {
            get { return isFullScreen; }
            set { this.SetProperty(ref isFullScreen, value, "IsFullScreen"); }
        }

        public ICommand SwitchFullScreen
        {
            get { return switchFullScreen; }
        }

        public ImagePlayerViewModel(IEnumerable<Content> files, Content currentImage, IMediaLibrary mediaLibrary, MultiScreenViewModel multiScreenViewModel)
            : base(files, currentImage, mediaLibrary, multiScreenViewModel)
        {
            // The command is built only here and the field is never reassigned, so bindings to
            // SwitchFullScreen always get the same instance.
            this.switchFullScreen = new UICommand(this.OnSwitchFullScreen, null);
        }

        private void OnSwitchFullScreen(object obj)
        {
            // Toggles through the property rather than the field, so the change passes through
            // SetProperty; for example, false becomes true.
            IsFullScreen = !IsFullScreen;
        }
    }
}
