/*
 * Shows an element only when a bound list of rights contains the right named by the converter
 * parameter. Anything else collapses it, including a wrong value type or an unknown name.
 * ConvertBack is not supported.
 */
using System;


namespace QUAREFEN.Funkspiel.View.Converter
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using QUAREFEN.Funkspiel.Common;


    class RightToVisibilityConverter : IValueConverter
    {

        #region IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(!(value is IList<Right>) || !(parameter is String))
                return Visibility.Collapsed;

            var availableRights = value as IList<Right>;

            Right currentRight;
            // This Enum.TryParse overload is case-sensitive and also accepts numeric strings.
            if(!Enum.TryParse(parameter as String, out currentRight))
                return Visibility.Collapsed;

            if(availableRights.Contains(currentRight))
                return Visibility.Visible;

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion

    }

}
