using Dispatch.Properties;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Dispatch.Converters
{
    /****************************************************************************/

    internal class ConnectionToBoolConverter : IValueConverter
    {
        /// <summary>
        /// The cast throws if value is not a string. Two nulls compare equal and give true.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool boolValue = false;

            string connectionValue = (string)value;
            string connectionCriteria = (string)parameter;

            if (connectionValue == connectionCriteria)
            {
                boolValue = true;
            }

            return boolValue;
        }

        /// <summary>
        /// Binding is O2O; so no changes are necessary.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string converterParameter  = parameter.ToString();

            // Only the checked button's UDP or TCP parameter is written back. An unchecked button's
            // false, or any other parameter, leaves the source unchanged.
            if ((bool)value &&
                (converterParameter == Resources._UDP || converterParameter == Resources._TCP))
            {
                return converterParameter;
            }

            return Binding.DoNothing;
        }
    }
}
