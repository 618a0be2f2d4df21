/*
 * Tests the character-sheet app end to end by running semicolon-separated scripts of taps, typing,
 * list picks, tabs and menus on a Device and asserting on the text dump of each screen it returns.
 * Every test starts from OpenNewSheet, which creates and opens the sheet Wren, and then appends
 * its own steps. A screen index n is the screen after the nth step of the full script, counting
 * from one, so the sheet view from OpenNewSheet is screens[5]. Where a test checks storage, it
 * reads the app's database directly.
 */
using System.Diagnostics;
using System.Linq;
using System.Threading;
using AmbrosiaCharacterSheets.Core.Models;
using Xunit;

namespace AmbrosiaCharacterSheets.Tests
{
    public class SheetTests
    {
        /// <summary>
        /// Six actions: a first start that adds the sheet Wren and opens it.
        /// </summary>
        public const string OpenNewSheet = "wait 2;tap FinishTutorialButton;type CharacterSheetName Wren;tap AddCharacterSheetButton;item CharacterSheetListView 0;";

        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets a fresh Device; the
        /// notes test runs two scripts on the same one.
        /// </summary>
        private readonly Device _device = new Device();

        /// <summary>
        /// Uses Single, so it throws unless the table holds exactly one sheet.
        /// </summary>
        private CharacterSheet StoredSheet()
        {
            return _device.Database().Table<CharacterSheet>().Single();
        }

        [Fact]
        public void PickingASheetOpensItWithItsSevenTabs()
        {
            var screens = _device.Run(OpenNewSheet);

            Assert.Contains("== CharacterSheetView: Character sheets", screens[5]);
            Assert.Contains("tabs: [General] Ability scores Injuries Combat Magic Equipment Notes", screens[5]);
            Assert.Contains("GeneralName EditText \"Wren\"", screens[5]);
        }

        [Fact]
        public void GeneralFieldsAreEditedInPlaceAndKept()
        {
            // The steps after OpenNewSheet make screens[6] the descent pick, screens[19] the
            // Ability scores tab, screens[22] adding a skill or talent, and screens[23] the return
            // to General.
            var screens = _device.Run(OpenNewSheet + "item DescentSpinner 1;type GeneralName Ash;type GeneralAge 40;type GeneralGender f;type GeneralReligion none;" +
                "type GeneralLanguages Common;type GeneralTitles Sir;type GeneralKarma 3;type GeneralSoul 6;type GeneralFlorin 2;type GeneralSchellings 1;" +
                "type GeneralBraspennings 12;type GeneralCorte 5;tab 1;tap AddSecondaryStatBinding1;item CharacteristicSpinner 0;tap AddCharacteristicButton;tab 0;back");

            Assert.Contains("DescentSpinner MvxSpinner selected: Elf\n", screens[6]);
            Assert.Contains("GeneralLevel EditText \"1\" (disabled)", screens[6]);
            // Once a skill or talent has been added on tab 1, the descent spinner is shown
            // disabled.
            Assert.Contains("DescentSpinner MvxSpinner selected: Elf (disabled)", screens[23]);
            var sheet = StoredSheet();
            // Spinner position 1 is stored as DescentId 2, and the four coin fields typed are
            // checked only through the single Treasure value 2225.
            Assert.Equal(new object[] { "Ash", 40, "f", "none", "Common", "Sir", 3, 6, 2, 2225L },
                new object[] { sheet.Name, sheet.Age, sheet.Gender, sheet.Religion, sheet.Languages, sheet.Titles, sheet.Karma, sheet.Soul, sheet.DescentId, sheet.Treasure });
        }

        [Fact]
        public void GroupButtonsSwitchTheGroupAndAScoreOffsetChangesItsTotals()
        {
            // Step 9 opens the Knowledge score from its total, step 10 types the offset and step
            // 11 sets it.
            var screens = _device.Run(OpenNewSheet + "item DescentSpinner 0;tab 1;tap MentalGroupButton;tap TextSecondaryStatTotal1;type AbilityScoreOffset 3;tap SetAbilityScoreButton");

            // Physical is the selected group when the tab first opens.
            Assert.Contains("PhysicalGroupButton AbilityGroupButton \"Physical\" {state_ability_group_selected}", screens[7]);
            Assert.Contains("MentalGroupButton AbilityGroupButton \"Mental\" {state_ability_group_selected}", screens[8]);
            Assert.Contains("PhysicalGroupButton AbilityGroupButton \"Physical\"\n", screens[8]);
            Assert.Contains("SecondaryStatName1 TextView \"Knowledge\"", screens[8]);
            Assert.Contains("AbilityScoreName TextView \"Knowledge\"", screens[9]);
            Assert.Contains("AbilityScoreTotal TextView \"3\"", screens[10]);
            Assert.Contains("TextSecondaryStatTotal1 TextView \"3\"", screens[11]);
            Assert.Contains("SelectedGroupTotal TextView \"3\"", screens[11]);
        }

        [Fact]
        public void SkillsAndTalentsAreOfferedByTheRulesListedShownAndDeleted()
        {
            var screens = _device.Run(OpenNewSheet + "item DescentSpinner 0;tab 1;tap AddSecondaryStatBinding1;item CharacteristicSpinner 2;tap AddCharacteristicButton;" +
                "tap AddSecondaryStatBinding1;tap GoBackButton;item ListSecondaryStat1Bindings 0;tap GoBackButton;hold ListSecondaryStat1Bindings 0;menu 1;" +
                "tap MentalGroupButton;tap AddSecondaryStatBinding1");

            // Screen 8 lists what may be added; after Swordsmanship is added at step 10, screen 11
            // no longer offers it.
            Assert.Contains("0: Armour training\n    1: Brute force\n    2: Swordsmanship\n", screens[8]);
            Assert.Contains("ListSecondaryStat1Bindings MvxListView\n    0: Swordsmanship", screens[10]);
            Assert.DoesNotContain("Swordsmanship", screens[11]);
            Assert.Contains("CharacteristicName TextView \"Swordsmanship\"", screens[13]);
            Assert.Contains("CharacteristicTitle TextView \"Skill or talent\"", screens[13]);
            Assert.Contains("menu 1: Delete Swordsmanship", screens[15]);
            Assert.DoesNotContain("0: Swordsmanship", screens[16]);
            // After switching to Mental, Arcane lore is offered but Elven memory is not, for the
            // descent picked at step 6.
            Assert.Contains("0: Arcane lore\n", screens[18]);
            Assert.DoesNotContain("Elven memory", screens[18]);
        }

        [Fact]
        public void FlawsComeFirstAndAFlawBelowZeroMarksTheGroupsFirstTrauma()
        {
            var screens = _device.Run(OpenNewSheet + "item DescentSpinner 2;tab 1;tap SocialGroupButton;tap AddFlawTraumaButton;item CharacteristicSpinner 1;" +
                "tap AddCharacteristicButton;tap AddFlawTraumaButton;item CharacteristicSpinner 2;tap AddCharacteristicButton;hold ListAbilityScoreBindings 1;menu 1;" +
                "tab 2;tap Button_SocialInjuries");

            // In the Social group with descent 2, the skill button is disabled, so only flaws can
            // be added.
            Assert.Contains("AddSecondaryStatBinding1 ImageButton (disabled)", screens[8]);
            Assert.Contains("1: Code of conduct", screens[9]);
            Assert.DoesNotContain("Trauma:", screens[9]);
            // Adding Code of conduct brings the group total to -1.
            Assert.Contains("SelectedGroupTotal TextView \"-1\"", screens[11]);
            Assert.Contains("ListAbilityScoreBindings MvxListView\n    0: Code of conduct", screens[11]);
            // Only with the total below zero does the next add offer a trauma.
            Assert.Contains("Trauma: social", screens[12]);
            // The long press at step 15 lands on index 1, so Dark secret sits after Code of
            // conduct.
            Assert.Contains("menu 1: Delete Dark secret", screens[15]);
            Assert.Contains("ListAbilityScoreBindings MvxListView\n    0: Code of conduct", screens[16]);
            Assert.DoesNotContain("Dark secret", screens[16]);
            // The Social injuries page then shows Light trauma's first box ticked, giving a
            // penalty total of 1.
            Assert.Contains("0: Light trauma | [x] | [ ]", screens[18]);
            Assert.Contains("TotalPenalties TextView \"1\"", screens[18]);
        }

        [Fact]
        public void TraumaBoxesTickAndUntickAndTotalTheirPenalties()
        {
            // The second TraumaValue2@2 tap at step 10 unticks the box that step 9 ticked.
            var screens = _device.Run(OpenNewSheet + "tab 2;tap Button_MentalInjuries;tap TraumaValue1@2;tap TraumaValue2@2;tap TraumaValue2@2");

            Assert.Contains("Button_MentalInjuries AbilityGroupButton \"Mental\" {state_ability_group_selected}", screens[7]);
            Assert.Contains("1: Severe trauma | [x] | [x] | [ ]", screens[9]);
            // Two ticked Severe trauma boxes add 4 to the penalties, and one box adds 2.
            Assert.Contains("| 4\n", screens[9]);
            Assert.Contains("TotalPenalties TextView \"4\"", screens[9]);
            Assert.Contains("1: Severe trauma | [x] | [ ] | [ ]", screens[10]);
            Assert.Contains("TotalPenalties TextView \"2\"", screens[10]);
        }

        [Fact]
        public void NotesAreKeptByTheSaverWhileOpenAndShownAfterARestart()
        {
            string savedWhileOpen = null;
            // whileOpen runs while the app is still open, so the note can only be found if it was
            // saved without closing the sheet.
            _device.Run(OpenNewSheet + "tab 6;type Notes Owes the miller two florin", whileOpen: () =>
            {
                var clock = Stopwatch.StartNew();
                // Polls every half second for up to 30 seconds; the null check stops the loop once
                // a note is read.
                while (savedWhileOpen == null && clock.Elapsed.TotalSeconds < 30)
                {
                    Thread.Sleep(500);
                    // FirstOrDefault with ?. yields null while no sheet row exists yet, which
                    // keeps the loop polling.
                    savedWhileOpen = _device.Database().Table<CharacterSheet>().FirstOrDefault()?.Notes;
                }
            });
            // The second script has no tutorial steps, so reopened[2] is the Notes tab after the
            // stored sheet is picked.
            var reopened = _device.Run("item CharacterSheetListView 0;tab 6");

            Assert.Equal("Owes the miller two florin", savedWhileOpen);
            Assert.Contains("Notes EditText \"Owes the miller two florin\"", reopened[2]);
        }
    }
}
