/*
 * Turns a bound value into a bool that is true only for a video, music or image player view model,
 * so bindings can tell player view models apart from any other value.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using MediaLibrary.ViewModels;
using MediaLibrary.ViewModels.MultimediaInner;

namespace MediaLibrary.Converters
{
    public class IsPlayerGroupingConverter : MarkupExtension, IValueConverter
    {
        public IsPlayerGroupingConverter()
            : base()
        {
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value is VideoPlayerViewModel || value is MusicPlayerViewModel || value is ImagePlayerViewModel;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returns itself, so an inline XAML use supplies this converter instance without a
            // separate resource.
            return this;
        }
    }
}
