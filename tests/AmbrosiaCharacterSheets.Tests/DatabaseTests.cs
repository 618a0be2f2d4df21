/*
 * Exercises the database service and two view models inside the test process through CoreFixture.
 * It covers installing the data per language, upgrading a version 1.1 database, the whole life of
 * a sheet with its child rows, and opening sheets from the overview. Results are read back through
 * the service, and deletion is also checked with a direct SQLite connection to the same file.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using AmbrosiaCharacterSheets.Core.Models;
using AmbrosiaCharacterSheets.Core.ViewModels;
using AmbrosiaCharacterSheets.Core.ViewModels.CharacterSheetViewFragments;
using Newtonsoft.Json;
using SQLite;
using Xunit;

namespace AmbrosiaCharacterSheets.Tests
{
    public class DatabaseTests
    {
        [Fact]
        public void FreshInstallLoadsTheDataAndStampsVersion12()
        {
            var database = CoreFixture.Installed().Database;

            Assert.Equal(1.2, database.GetDatabaseVersion().Version);
            Assert.Equal(new[] { "Human", "Elf", "Dwarf" }, database.GetDescents().Select(d => d.Name));
            Assert.Equal(6, database.GetWeapons().Count());
            Assert.Equal(2, database.GetCharacteristics().Single(c => c.Name == "Swordsmanship").Effects.Count);
        }

        [Fact]
        public void FreshInstallInDutchLoadsTheDutchData()
        {
            // The culture is set before Installed so the install picks its data by it. The finally
            // block restores it for whatever runs next on the same thread.
            var culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("nl-NL");
                var database = CoreFixture.Installed().Database;

                Assert.Equal(new[] { "Mens", "Elf", "Dwerg" }, database.GetDescents().Select(d => d.Name));
                Assert.Contains(database.GetCharacteristics(), c => c.Name == "Trauma: fysiek");
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void Version11DatabaseGetsStacksOnTheListedNames()
        {
            var fixture = CoreFixture.Start();
            var data = JsonConvert.DeserializeObject<AmbrosiaData>(new MvvmCross.Plugins.ResourceLoader.MvxAndroidResourceLoader().GetTextResource("Resources/ambrosia_data.en.json"));
            // Every characteristic is stored with Stacks false under version 1.1, which the
            // install below must treat as an older database to upgrade.
            data.Characteristics.ForEach(c => c.Stacks = false);
            fixture.Database.InsertData(data, new DatabaseVersion { Version = 1.1 });

            fixture.Database.InstallDatabaseDataAsync().Wait();

            var characteristics = fixture.Database.GetCharacteristics().ToList();
            // The upgrade sets Stacks only on the names it lists, so Swordsmanship stays false.
            // The count is unchanged, so no data was inserted twice.
            Assert.True(characteristics.Single(c => c.Name == "Trauma: physical").Stacks);
            Assert.True(characteristics.Single(c => c.Name == "Code of conduct").Stacks);
            Assert.False(characteristics.Single(c => c.Name == "Swordsmanship").Stacks);
            Assert.Equal(1.2, fixture.Database.GetDatabaseVersion().Version);
            Assert.Equal(data.Characteristics.Count, characteristics.Count);
        }

        [Fact]
        public void SheetIsAddedLoadedUpdatedAndDeletedWithItsChildren()
        {
            var fixture = CoreFixture.Installed();
            var database = fixture.Database;

            var added = database.AddCharacterSheet(new CharacterSheet { Name = "Wren" });

            // Adding a sheet fills in an age from 12 to 34 and a descent when none is given.
            Assert.InRange(added.Age, 12, 34);
            Assert.NotNull(added.Descent);
            var summary = Assert.Single(database.GetCharacterSheetsSummary());
            Assert.Equal(added.Id, summary.Id);

            var sheet = database.GetCharacterSheet(summary.Id);
            // A loaded sheet has three groups of two ability scores, and each group has the same
            // four traumas.
            Assert.Equal(3, sheet.AbilityScoreGroups.Count);
            Assert.All(sheet.AbilityScoreGroups, g => Assert.Equal(2, g.AbilityScores.Count));
            Assert.All(sheet.AbilityScoreGroups, g => Assert.Equal(new[] { "Light trauma", "Severe trauma", "Incurable trauma", "Critical trauma" }, g.Traumas.Select(t => t.Name)));

            var characteristics = database.GetCharacteristics().ToList();
            var strength = sheet.AbilityScoreGroups[0].AbilityScores[0];
            strength.SkillsAndTalents.Add(new CharacteristicBinding(characteristics.Single(c => c.Name == "Swordsmanship"), sheet.Id, strength.Id));
            sheet.FlawsAndTraumas.Add(new CharacteristicBinding(characteristics.Single(c => c.Name == "Old wound"), sheet.Id));
            sheet.Items.Add(new ItemBinding(database.GetWeapons().Single(w => w.Name == "Short sword"), Weapon.WeaponType.Slashing, sheet.Id, sheet));
            sheet.Magic.Add(new MagicBinding { CharacterSheetId = sheet.Id, MagicValue = database.GetMagic().First() });
            sheet.Equipment.Add(new CustomItem { CharacterSheetId = sheet.Id, Name = "Rope" });
            // Ticking the second group's first trauma gives that group a penalty of 1 after
            // reload, and 3 florin store as a treasure of 3000.
            sheet.AbilityScoreGroups[1].Traumas[0].Value1 = true;
            sheet.Florin = 3;
            database.UpdateCharacterSheet(sheet);

            var reloaded = database.GetCharacterSheet(sheet.Id);
            Assert.Equal("Swordsmanship", reloaded.AbilityScoreGroups[0].AbilityScores[0].SkillsAndTalents.Single().CharacteristicValue.Name);
            Assert.Equal("Old wound", reloaded.FlawsAndTraumas.Single().CharacteristicValue.Name);
            Assert.Equal("1D+2", reloaded.Weapons.Single().ItemDamage);
            Assert.Single(reloaded.Spells);
            Assert.Equal("Rope", reloaded.Equipment.Single().Name);
            Assert.Equal(1, reloaded.AbilityScoreGroups[1].TotalPenalties);
            Assert.Equal(3000, reloaded.Treasure);

            // Clearing a child list and updating leaves it empty on the next load.
            reloaded.Equipment.Clear();
            database.UpdateCharacterSheet(reloaded);
            Assert.Empty(database.GetCharacterSheet(sheet.Id).Equipment);

            // Deleting through the overview command leaves no row in the sheet table or in any of
            // the seven child tables, checked on the file itself.
            new CharacterOverviewViewModel(database).DeleteCharacterSheetCommand.Execute(sheet.Id);

            using (var connection = new SQLiteConnection(Path.Combine(fixture.Folder, "AmbrosiaDatabase.db3")))
            {
                foreach (var table in new[] { "CharacterSheet", "AbilityScoreGroup", "AbilityScore", "Trauma", "CharacteristicBinding", "ItemBinding", "MagicBinding", "CustomItem" })
                    Assert.Equal(0, connection.ExecuteScalar<int>("SELECT COUNT(*) FROM " + table));
            }
        }

        [Fact]
        public void OverviewOpensThePickedSheetById()
        {
            var fixture = CoreFixture.Installed();
            var added = fixture.Database.AddCharacterSheet(new CharacterSheet { Name = "Wren" });
            var overview = new CharacterOverviewViewModel(fixture.Database);

            // Clicking a listed sheet asks the dispatcher for the sheet view model, passing the id
            // as a string under characterSheetId.
            overview.ClickCharacterSheetCommand.Execute(overview.CharacterSheets.Single());

            var request = Assert.Single(fixture.Shown);
            Assert.Equal(typeof(CharacterSheetViewModel), request.ViewModelType);
            Assert.Equal(added.Id.ToString(), request.ParameterValues["characterSheetId"]);
        }

        [Fact]
        public void OpeningAnotherSheetFirstSavesTheEditsOfTheOneLeft()
        {
            var fixture = CoreFixture.Installed();
            var left = fixture.Database.AddCharacterSheet(new CharacterSheet { Name = "Wren" });
            var opened = fixture.Database.AddCharacterSheet(new CharacterSheet { Name = "Ash" });
            // IocConstruct builds the view model with its dependencies from the Mvx container.
            var first = (CharacterSheetViewModel)MvvmCross.Platform.Mvx.IocConstruct(typeof(CharacterSheetViewModel));
            first.Init(left.Id);
            first.FragmentNotes.Notes = "Owes the miller";

            ((CharacterSheetViewModel)MvvmCross.Platform.Mvx.IocConstruct(typeof(CharacterSheetViewModel))).Init(opened.Id);

            Assert.Equal("Owes the miller", fixture.Database.GetCharacterSheet(left.Id).Notes);
        }
    }
}
