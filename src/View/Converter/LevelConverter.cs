using System;
using System.Globalization;
using System.Windows.Data;

namespace QUAREFEN.Funkspiel.View.Converter
{
    /// <summary>
    /// Checks a bound string against the binding parameter, for example to select the radio button
    /// whose parameter equals the current level.
    /// </summary>
    class LevelConverter : IValueConverter
    {

        #region IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is String)
                return (value as String).Equals(parameter);

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the checked button hands back its parameter; an unchecked one leaves the level.
            return true.Equals(value) ? parameter : Binding.DoNothing;
        }

        #endregion

    }
}
