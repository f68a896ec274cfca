/*
 * Tells whether the bound value and the ConverterParameter have the same text, for one-way checks
 * such as a radio button's checked state.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Dispatch.Converters
{
    /*****************************************************************************/

    /// <summary>
    /// Convert between types to populate a boolean. Used for radio buttons
    /// </summary>
    internal class StrEqualConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value or parameter never matches, even when both are null.
            if ((value == null) || (parameter == null))
            {
                return false;
            }

            // Compares by ToString, so an enum value Tcp matches the parameter string "Tcp".
            return (value.ToString() == parameter.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("StrEqualConverter can only be used OneWay.");
        }
    }
}
