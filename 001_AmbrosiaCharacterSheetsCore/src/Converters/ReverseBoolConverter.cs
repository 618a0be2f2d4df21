/*
 * Negates a boolean binding in both directions, so a two-way binding round-trips: true shows as
 * false, and false written back becomes true again.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace AmbrosiaCharacterSheets.Core.Converters
{
    public class ReverseBoolConverter : MvxValueConverter<bool, bool>
    {
		protected override bool Convert(bool value, Type targetType, object parameter, CultureInfo culture)
		{
			return !value;
		}

		protected override bool ConvertBack(bool value, Type targetType, object parameter, CultureInfo culture)
		{
			return !value;
		}

    }
}
