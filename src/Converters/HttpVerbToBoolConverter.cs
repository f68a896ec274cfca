/*
 * Binds one HTTP verb to a group of radio buttons. Each button's ConverterParameter is one of the
 * resource verb strings. Convert checks the button whose string matches the bound VerbType.
 * ConvertBack returns that button's verb only when it becomes checked.
 */
using Dispatch.Properties;
using Dispatch.Services.Dispatch.HttpRequest;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Dispatch.Converters
{
    /*****************************************************************************/

    /// <summary>
    /// Convert between HTTP Request types and boolean state for radio button utilization.
    /// </summary>
    internal class HttpVerbToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool boolValue = false;

            HttpRequestInfo.VerbType httpVerb = (HttpRequestInfo.VerbType)value;
            string httpVerbStr = parameter.ToString();

            // Each branch needs both the verb and the button's string to agree. A POST value with
            // the _Post parameter gives true; with the _Get parameter it gives false. A verb with
            // no branch checks no button.
            if (httpVerb == HttpRequestInfo.VerbType.GET && httpVerbStr == Resources._Get)
            {
                boolValue = true;
            }
            else if (httpVerb == HttpRequestInfo.VerbType.POST && httpVerbStr == Resources._Post)
            {
                boolValue = true;
            }
            else if (httpVerb == HttpRequestInfo.VerbType.PATCH && httpVerbStr == Resources._Patch)
            {
                boolValue = true;
            }
            else if (httpVerb == HttpRequestInfo.VerbType.PUT && httpVerbStr == Resources._Put)
            {
                boolValue = true;
            }
            else if (httpVerb == HttpRequestInfo.VerbType.DELETE && httpVerbStr == Resources._Delete)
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
            // A parameter that matches none of the verb strings falls through with GET.
            HttpRequestInfo.VerbType converterParameter = HttpRequestInfo.VerbType.GET;
            string converterStr = parameter.ToString();

            if (converterStr == Resources._Get)
            {
                converterParameter = HttpRequestInfo.VerbType.GET;
            }
            else if (converterStr == Resources._Post)
            {
                converterParameter = HttpRequestInfo.VerbType.POST;
            }
            else if (converterStr == Resources._Patch)
            {
                converterParameter = HttpRequestInfo.VerbType.PATCH;
            }
            else if (converterStr == Resources._Put)
            {
                converterParameter = HttpRequestInfo.VerbType.PUT;
            }
            else if (converterStr == Resources._Delete)
            {
                converterParameter = HttpRequestInfo.VerbType.DELETE;
            }

            // Unchecking a button sends false, and DoNothing leaves the source alone. This keeps
            // the button being cleared from overwriting the verb set by the one being checked.
            if((bool)value == false)
            {
                return Binding.DoNothing;
            }

            return converterParameter;
        }
    }
}
