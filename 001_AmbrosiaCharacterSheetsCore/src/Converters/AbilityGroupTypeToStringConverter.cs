/*
 * Turns an ability score group type into its localized name in upper case for display, and maps
 * such a string back to the type. Both directions look the names up with MultiLanguage.GetString
 * under the keys Physical, Mental and Social and upper-case them with ToUpper, so a string matches
 * only when both sides were built under the same language and culture.
 */
using System;
using System.Globalization;
using AmbrosiaCharacterSheets.Core.Helpers;
using AmbrosiaCharacterSheets.Core.Models;
using MvvmCross.Platform.Converters;

namespace AmbrosiaCharacterSheets.Core.Converters
{
    public class AbilityGroupTypeToStringConverter : MvxValueConverter<CharacterSheet.AbilityScoreGroup.AbilityScoreGroupType, string>
    {
	    protected override string Convert(CharacterSheet.AbilityScoreGroup.AbilityScoreGroupType value, Type targetType, object parameter,
		    CultureInfo culture)
	    {
		    switch (value)
		    {
			    case CharacterSheet.AbilityScoreGroup.AbilityScoreGroupType.Physical:
				    return MultiLanguage.GetString("Physical").ToUpper();
			    case CharacterSheet.AbilityScoreGroup.AbilityScoreGroupType.Mental:
					return MultiLanguage.GetString("Mental").ToUpper();
			    case CharacterSheet.AbilityScoreGroup.AbilityScoreGroupType.Social:
				    return MultiLanguage.GetString("Social").ToUpper();
			    default:
				    // Unknown and any other value get this fixed, untranslated text.
				    return "UNKNOWN";
		    }
	    }

	    protected override CharacterSheet.AbilityScoreGroup.AbilityScoreGroupType ConvertBack(string value, Type targetType, object parameter,
		    CultureInfo culture)
	    {
			// Any string that matches none of the three, including "UNKNOWN", maps back to
			// Unknown.
			if (value == MultiLanguage.GetString("Physical").ToUpper())
			    return CharacterSheet.AbilityScoreGroup.AbilityScoreGroupType.Physical;
			if (value == MultiLanguage.GetString("Mental").ToUpper())
				return CharacterSheet.AbilityScoreGroup.AbilityScoreGroupType.Mental;
			if (value == MultiLanguage.GetString("Social").ToUpper())
			    return CharacterSheet.AbilityScoreGroup.AbilityScoreGroupType.Social;
		    return CharacterSheet.AbilityScoreGroup.AbilityScoreGroupType.Unknown;
	    }
    }
}
