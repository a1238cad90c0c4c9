using System;
using System.Globalization;
using System.Windows.Data;

namespace QUAREFEN.Funkspiel.View.Converter
{
    /// <summary>
    /// Turns a web address into a Uri for a Frame's Source. A text that is no absolute address,
    /// including empty or null, gives null, so the frame navigates nowhere instead of to a relative
    /// address inside the application (MapViewModel clears MapUriFrame to hide the frame).
    /// </summary>
    class StringToUriConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Uri uri;
            if (Uri.TryCreate(value as string, UriKind.Absolute, out uri))
                return uri;
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
