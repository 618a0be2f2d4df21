/*
 * Binds int properties to text. Convert formats with ToString, and ConvertBack parses the text
 * back and falls back to 0.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace AmbrosiaCharacterSheets.Core.Converters
{
    public class IntToStringConverter : MvxValueConverter<int, string>
    {
        protected override string Convert(int value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString();
        }

        protected override int ConvertBack(string value, Type targetType, object parameter, CultureInfo culture)
        {
            int result;
            // Null, empty or non-numeric text such as "12a", or a number beyond Int32 range,
            // yields 0, so clearing the field sets the property to zero.
            if (!String.IsNullOrEmpty(value) && Int32.TryParse(value, out result))
            {
                return result;
            }
            return 0;
        }
    }
}
