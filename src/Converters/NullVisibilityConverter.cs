/*
 * Shows an element only when its bound value is non-null, for one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dispatch.Converters
{
    /// <summary>
    /// Helper to convert null into a visibility state
    /// </summary>
    internal class NullVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value == null) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A visibility value cannot be mapped back to an object, so write-back throws.
            throw new InvalidOperationException("NullVisibilityConverter can only be used OneWay.");
        }
    }
}
