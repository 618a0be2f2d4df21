/*
 * Maps ability score enum values to localized display names for MvvmCross bindings, and maps names
 * back to values. Convert looks each name up through MultiLanguage and can upper-case it.
 * ConvertBack upper-cases the input and compares it against each upper-cased localized name in
 * turn, so text in either case maps back to the same value.
 */
using System;
using System.Globalization;
using AmbrosiaCharacterSheets.Core.Helpers;
using static AmbrosiaCharacterSheets.Core.Models.CharacterSheet.AbilityScore;
using MvvmCross.Platform.Converters;

namespace AmbrosiaCharacterSheets.Core.Converters
{
    public class AbilityTypeToStringConverter : MvxValueConverter<AbilityScoreType, string>
    {
        protected override string Convert(AbilityScoreType value, Type targetType, object parameter, CultureInfo culture)
        {
            string result;
            switch (value)
            {
                case AbilityScoreType.Strength:
                    result = MultiLanguage.GetString("Strength");
                    break;
                case AbilityScoreType.Dexterity:
                    result = MultiLanguage.GetString("Dexterity");
                    break;
                case AbilityScoreType.Knowledge:
                    // The same resource key is used in ConvertBack, so a Knowledge value converts
                    // to text and back to Knowledge.
                    result = MultiLanguage.GetString("Knowlegde");
                    break;
                case AbilityScoreType.Intuition:
                    result = MultiLanguage.GetString("Intuition");
                    break;
                case AbilityScoreType.Charisma:
                    result = MultiLanguage.GetString("Charisma");
                    break;
                case AbilityScoreType.Appearance:
                    result = MultiLanguage.GetString("Appearance");
                    break;
                default:
                    // Any value outside the six named types, including Unknown, gets this fixed
                    // text instead of a localized lookup.
                    result = "Unknown";
                    break;
            }
            bool upperCase;
            // Only a string parameter that parses to true, such as "True" or "true", upper-cases
            // the result; a boxed bool becomes null through the cast, so TryParse fails and the
            // text is left as it is.
            if (parameter != null && bool.TryParse(parameter as string, out upperCase) && upperCase)
            {
                result = result.ToUpper();
            }
            return result;
        }

        protected override AbilityScoreType ConvertBack(string value, Type targetType, object parameter, CultureInfo culture)
        {
            // Upper-casing both sides makes the match ignore case, so text produced with the
            // upper-case parameter still converts back.
            value = value.ToUpper();
            if (value == MultiLanguage.GetString("Strength").ToUpper()) return AbilityScoreType.Strength;
            if (value == MultiLanguage.GetString("Dexterity").ToUpper()) return AbilityScoreType.Dexterity;
            if (value == MultiLanguage.GetString("Knowlegde").ToUpper()) return AbilityScoreType.Knowledge;
            if (value == MultiLanguage.GetString("Intuition").ToUpper()) return AbilityScoreType.Intuition;
            if (value == MultiLanguage.GetString("Charisma").ToUpper()) return AbilityScoreType.Charisma;
            if (value == MultiLanguage.GetString("Appearance").ToUpper()) return AbilityScoreType.Appearance;

            // Text that matches none of the six names, such as the "Unknown" fallback text,
            // becomes Unknown.
            return AbilityScoreType.Unknown;
        }
    }
}
