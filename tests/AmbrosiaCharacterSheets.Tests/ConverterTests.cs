/*
 * Calls the core's value converters directly, checking names, case handling, fallbacks and the
 * chaining of two converters.
 */
using System.Globalization;
using AmbrosiaCharacterSheets.Core.Converters;
using AmbrosiaCharacterSheets.Core.Models;
using Xunit;
using static AmbrosiaCharacterSheets.Core.Models.CharacterSheet;

namespace AmbrosiaCharacterSheets.Tests
{
    public class ConverterTests
    {
        public ConverterTests()
        {
            // xUnit builds a class instance per test, so each test starts the core afresh before
            // any converter is used.
            CoreFixture.Start();
        }

        [Fact]
        public void AbilityTypesAndGroupsConvertToTheirNamesAndBack()
        {
            var abilities = new AbilityTypeToStringConverter();
            Assert.Equal("Knowledge", abilities.Convert(AbilityScore.AbilityScoreType.Knowledge, typeof(string), null, CultureInfo.CurrentCulture));
            // A parameter of "true" turns the name to upper case, and ConvertBack accepts the
            // lower-case name as well.
            Assert.Equal("KNOWLEDGE", abilities.Convert(AbilityScore.AbilityScoreType.Knowledge, typeof(string), "true", CultureInfo.CurrentCulture));
            Assert.Equal(AbilityScore.AbilityScoreType.Knowledge, abilities.ConvertBack("knowledge", typeof(AbilityScore.AbilityScoreType), null, CultureInfo.CurrentCulture));
            Assert.Equal(AbilityScore.AbilityScoreType.Unknown, abilities.ConvertBack("Unknown", typeof(AbilityScore.AbilityScoreType), null, CultureInfo.CurrentCulture));

            var groups = new AbilityGroupTypeToStringConverter();
            // Group names come out upper case with no parameter, and ConvertBack matches only that
            // form: "MENTAL" gives Mental but "Mental" gives Unknown.
            Assert.Equal("SOCIAL", groups.Convert(AbilityScoreGroup.AbilityScoreGroupType.Social, typeof(string), null, CultureInfo.CurrentCulture));
            Assert.Equal(AbilityScoreGroup.AbilityScoreGroupType.Mental, groups.ConvertBack("MENTAL", typeof(AbilityScoreGroup.AbilityScoreGroupType), null, CultureInfo.CurrentCulture));
            Assert.Equal(AbilityScoreGroup.AbilityScoreGroupType.Unknown, groups.ConvertBack("Mental", typeof(AbilityScoreGroup.AbilityScoreGroupType), null, CultureInfo.CurrentCulture));
        }

        [Fact]
        public void PlainConvertersAndTheChainConvertAsTheySay()
        {
            var ints = new IntToStringConverter();
            Assert.Equal("42", ints.Convert(42, typeof(string), null, CultureInfo.CurrentCulture));
            Assert.Equal(-7, ints.ConvertBack("-7", typeof(int), null, CultureInfo.CurrentCulture));
            // Text that is not a number converts back to 0, and so does empty text.
            Assert.Equal(0, ints.ConvertBack("seven", typeof(int), null, CultureInfo.CurrentCulture));
            Assert.Equal(0, ints.ConvertBack("", typeof(int), null, CultureInfo.CurrentCulture));

            Assert.Equal(false, new ReverseBoolConverter().Convert(true, typeof(bool), null, CultureInfo.CurrentCulture));
            Assert.Equal("Level 3", new StringFormatConverter().Convert("3", typeof(string), "Level {0}", CultureInfo.CurrentCulture));

            var chain = new ConverterChain { Converter1 = ints, Converter2 = new StringFormatConverter() };
            // The chain turns 5 into "5" through the int converter, then the format converter puts
            // it into the parameter "({0})", giving "(5)".
            Assert.Equal("(5)", chain.Convert(5, typeof(string), "({0})", CultureInfo.CurrentCulture));
        }
    }
}
