/*
 * Formats a bound string using the binding parameter as a composite format with the value at {0};
 * a parameter of "Level {0}" and a value of "3" yield "Level 3". A non-string parameter becomes
 * null through the cast and String.Format throws, as does ConvertBack.
 */
using System;
using System.Globalization;
using AmbrosiaCharacterSheets.Core.Helpers;
using AmbrosiaCharacterSheets.Core.Models;
using MvvmCross.Platform.Converters;

namespace AmbrosiaCharacterSheets.Core.Converters
{
	public class StringFormatConverter : MvxValueConverter<string, string>
	{
		protected override string Convert(string value, Type targetType, object parameter,
			CultureInfo culture)
		{
			return String.Format(parameter as string, value);
		}

		protected override string ConvertBack(string value, Type targetType, object parameter,
			CultureInfo culture)
		{
			throw new NotImplementedException ("Unsupported!");
		}
	}
}
