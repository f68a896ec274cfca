using System;
using System.Globalization;
using System.Windows.Data;

namespace Dispatch.Converters
{
    /// <summary>
    /// Helper converter to see if the object passed in is null or has a value
    /// </summary>
    public class IsNullConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any non-null value, including an empty string, gives false.
            return value == null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new InvalidOperationException("IsNullConverter can only be used OneWay.");
        }
    }
}
