/*
 * Maps an int step number to a bool or a Visibility, depending on the requested target type, with
 * the parameter as the step to compare against. The multi-value form adds a second gating value
 * that can blank the parameter out.
 */
namespace QUAREFEN.Funkspiel.View.Converter
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;


    internal class TeamspeakStepConverter : IValueConverter, IMultiValueConverter
    {

        #region IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value must be a boxed int; anything else makes this cast throw.
            var step = (int)value;

            int number;
            var success = Int32.TryParse(parameter as String, out number);

            if(targetType == typeof(Boolean))
                return success && step == number;

            if(targetType == typeof(Visibility))
            {
                // A non-negative parameter shows the element from that step on, and a negative one
                // shows it before its absolute value. With "3", step 5 is visible; with "-3", step
                // 2 is visible and step 3 is collapsed.
                if(success)
                    if(number >= 0 && step >= number || number < 0 && step < number*-1) return Visibility.Visible;

                return Visibility.Collapsed;
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IMultiValueConverter

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if(values.Length < 2)
                return null;

            if(!(values[1] is Int32) && !(values[1] is Boolean))
                return null;

            // Only a second value of int 0 or bool true passes the parameter through. Otherwise an
            // empty parameter fails to parse, which gives false or Collapsed.
            if(((values[1] is Int32 && (Int32)values[1] == 0) || (values[1] is Boolean && (Boolean)values[1])))
                return Convert(values[0], targetType, parameter, culture);

            return Convert(values[0], targetType, String.Empty, culture);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion

    }

}
