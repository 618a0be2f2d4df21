/*
 * Runs the app process from an empty files folder through the tutorial, the main menu and sheet
 * creation and deletion. It checks the printed screens and the rows in the device database. Run is
 * called directly, so screens[0] is the first screen printed and screens[n] follows the nth
 * action. Repeated Run calls in one test reuse the folder, so later runs see what earlier ones
 * stored.
 */
using System.Linq;
using Xunit;

namespace AmbrosiaCharacterSheets.Tests
{
    public class MainMenuTests
    {
        private readonly Device _device = new Device();

        [Fact]
        public void FirstStartInstallsTheDataAndPagesThroughTheTutorial()
        {
            // Position 1 is a refused Back on page one, and positions 2 to 10 step forward to the
            // tenth and last page. Position 11 steps back, 12 waits, and 13 leaves for the main
            // menu.
            var screens = _device.Run("tap PageBackwardButton;" + string.Concat(Enumerable.Repeat("tap PageForwardButton;", 9)) + "tap PageBackwardButton;wait 2;back");

            Assert.StartsWith("== TutorialView: Tutorial", screens[0].Trim());
            Assert.Contains("PageBackwardButton Button \"Back\" (disabled)", screens[0]);
            Assert.Contains("refused: PageBackwardButton is disabled", screens[1]);
            Assert.Contains("image general2", screens[2]);
            Assert.Contains("PageBackwardButton Button \"Back\"\n", screens[2]);
            Assert.Contains("image magic2", screens[10]);
            Assert.Contains("PageForwardButton Button \"Next\" (disabled)", screens[10]);
            Assert.Contains("PageForwardButton Button \"Next\"\n", screens[11]);
            Assert.Contains("== MainMenuView: Character sheets", screens[13]);
            Assert.Contains("tabs: [Characters] Info", screens[13]);
            Assert.Equal(3, _device.Count("Descent"));
            Assert.Equal(1.2, _device.Database().Table<Core.Models.DatabaseVersion>().Single().Version);
        }

        [Fact]
        public void FinishingTheTutorialWithNoSheetsAddsANamedSheet()
        {
            // With no sheets, finishing the tutorial opens the new sheet screen. Add is refused
            // while the name is empty, a second Add after saving reopens the form, and Cancel
            // returns to the list.
            var screens = _device.Run("wait 2;tap FinishTutorialButton;tap AddCharacterSheetButton;type CharacterSheetName Wren;tap AddCharacterSheetButton;tap AddCharacterSheetButton;tap CancelButton");

            Assert.Contains("== AddCharacterSheetView: New character sheet", screens[2]);
            Assert.Contains("refused: AddCharacterSheetButton is disabled", screens[3]);
            Assert.Contains("AddCharacterSheetButton Button \"Add\"\n", screens[4]);
            Assert.Contains("== MainMenuView", screens[5]);
            Assert.Contains("0: Wren", screens[5]);
            Assert.Contains("== AddCharacterSheetView", screens[6]);
            Assert.Contains("0: Wren", screens[7]);
            var sheet = _device.Database().Table<Core.Models.CharacterSheet>().Single();
            Assert.Equal("Wren", sheet.Name);
            Assert.InRange(sheet.Age, 12, 34);
            Assert.True(sheet.DescentId > 0);
            // The new sheet gets 3 groups, 6 ability scores and 12 traumas, 4 for each group.
            Assert.Equal(new[] { 3, 6, 12 }, new[] { "AbilityScoreGroup", "AbilityScore", "Trauma" }.Select(_device.Count));
        }

        [Fact]
        public void LaterStartsOpenTheNewSheetScreenOrListTheSheets()
        {
            // This first run leaves the folder installed but without any sheet.
            _device.Run("wait 2;tap FinishTutorialButton;tap CancelButton");

            var second = _device.Run("type CharacterSheetName Wren;tap AddCharacterSheetButton");
            var third = _device.Run("");

            Assert.StartsWith("== AddCharacterSheetView", second[0].Trim());
            Assert.StartsWith("== MainMenuView", third[0].Trim());
            Assert.Contains("0: Wren", third[0]);
        }

        [Fact]
        public void LongPressDeletesTheSheetAndAllItsRows()
        {
            var screens = _device.Run("wait 2;tap FinishTutorialButton;type CharacterSheetName Wren;tap AddCharacterSheetButton;hold CharacterSheetListView 0;menu 1");

            Assert.Contains("menu 1: Delete Wren", screens[5]);
            Assert.DoesNotContain("0: Wren", screens[6]);
            // Deleting the sheet also removes its group, score and trauma rows.
            Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { "CharacterSheet", "AbilityScoreGroup", "AbilityScore", "Trauma" }.Select(_device.Count));
        }

        [Fact]
        public void InfoTabOpensTheTutorialAgain()
        {
            var screens = _device.Run("wait 2;tap FinishTutorialButton;tap CancelButton;tab 1;tap RestartTutorialButton");

            Assert.Contains("tabs: Characters [Info]", screens[4]);
            Assert.StartsWith("tap RestartTutorialButton\n== TutorialView", screens[5]);
        }

        [Fact]
        public void DutchLanguageGivesTheDutchDataAndTexts()
        {
            var screens = _device.Run("wait 2", "nl_NL.UTF-8");

            // The process's LANG selects both the screen texts and the installed data.
            Assert.Contains("\"Elk blad bevat een personage.\"", screens[0]);
            Assert.Contains("Mens", _device.Database().Table<Core.Models.Descent>().Select(d => d.Name));
        }
    }
}
