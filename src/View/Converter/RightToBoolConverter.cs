/*
 * Maps a list of rights, with a right name given as the parameter, to whether the list holds that
 * right. ConvertBack maps the other way, to a pair of that right and the new checkbox state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using QUAREFEN.Funkspiel.Common;

namespace QUAREFEN.Funkspiel.View.Converter
{
    class RightToBoolConverter : IValueConverter
    {

        #region IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is IList<Right>) || !(parameter is String))
                return false;

            var availableRights = value as IList<Right>;

            Right currentRight;
            // A name that is not a Right member, or a value that is not a list, yields false
            // rather than an exception.
            if (!Enum.TryParse(parameter as String, out currentRight))
                return false;

            return availableRights.Contains(currentRight);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Boolean) || !(parameter is String))
                return null;

            var state = (Boolean)value;

            Right right;
            if (!Enum.TryParse(parameter as String, out right))
                return null;

            // The target receives which right changed together with its new state; a non-bool
            // value or an unknown name gives null.
            return new KeyValuePair<Right, Boolean>(right, state);
        }

        #endregion

    }

}
