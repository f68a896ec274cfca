/*
 * Inverts a bool for one-way bindings. When the binding's ConverterParameter is itself an
 * IValueConverter, the inverted value is passed on to it, so one binding can both invert and
 * convert, for example to a visibility value.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dispatch.Converters
{
    /*****************************************************************************/

    /// <summary>
    /// Make an invert a boolean value with optional chaining of converters to allow for simple handling of visibility state
    /// </summary>
    public class BoolInverterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object retValue;

            // Chained case: with a bool-to-visibility converter as the parameter, true becomes
            // false and then whatever that converter returns for false. The second converter
            // always gets a null parameter.
            if (parameter is IValueConverter)
            {
                IValueConverter converter = parameter as IValueConverter;
                if (value is bool)
                {
                    var invertValue = !(bool)value;

                    retValue = converter.Convert(invertValue, targetType, null, culture);
                }
                else
                {
                    // Anything that is not a bool, null included, yields UnsetValue, so the
                    // binding falls back to its fallback or default value.
                    retValue = DependencyProperty.UnsetValue;
                }
            }
            else
            {
                if (value is bool)
                {
                    retValue = !(bool)value;
                }
                else
                {
                    retValue = DependencyProperty.UnsetValue;
                }
            }

            return retValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Inverted values are never written back to the source.
            throw new NotSupportedException("BoolInverterConverter can only be used OneWay.");
        }
    }
}
