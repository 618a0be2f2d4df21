/*
 * Composes two MvvmCross value converters: Convert feeds the value through Converter1 and its
 * result through Converter2, handing both the same targetType, parameter and culture.
 */
using MvvmCross.Platform.Converters;
using System;

namespace AmbrosiaCharacterSheets.Core.Converters
{
    public class ConverterChain : MvxValueConverter
    {
        public MvxValueConverter Converter1 { get; set; }

        public MvxValueConverter Converter2 { get; set; }

        public override object Convert (object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Both properties must be set before a binding uses the chain, and it works one way
            // only, since ConvertBack throws.
            var result = Converter1.Convert (value, targetType, parameter, culture);

            return Converter2.Convert (result, targetType, parameter, culture);
        }

        public override object ConvertBack (object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException ("Unsupported!");
        }
    }
}
