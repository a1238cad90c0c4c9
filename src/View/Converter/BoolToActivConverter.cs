/*
 * Turns a bool into the localized Active or Inactive text for display; the conversion runs one way
 * only, and ConvertBack throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using QUAREFEN.Funkspiel.Properties;

namespace QUAREFEN.Funkspiel.View.Converter
{
    class BoolToActivConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or any non-bool value shows as an empty string.
            if (!(value is bool))
                return String.Empty;

            return (bool)value ? Resources.Active : Resources.Inactive;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
