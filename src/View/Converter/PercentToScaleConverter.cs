using System;
using System.Globalization;
using System.Windows.Data;

namespace QUAREFEN.Funkspiel.View.Converter
{
    /// <summary>
    /// Turns a zoom in percent into a scale factor, for example MapViewModel.ZoomLevel 125 into
    /// 1.25 for a ScaleTransform.
    /// </summary>
    class PercentToScaleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToDouble(value, CultureInfo.InvariantCulture) / 100d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
