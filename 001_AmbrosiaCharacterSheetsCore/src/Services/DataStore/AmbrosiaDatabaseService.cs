/*
 * Stores character sheets and the game reference data (descents, characteristics with their
 * effects, weapons, armor, magic) in one SQLite database, using the sqlite-net API behind the
 * MvvmCross SQLite plugin. The constructor opens the connection and creates any missing tables.
 * InstallDatabaseDataAsync should then run to seed or migrate the reference data according to the
 * single DatabaseVersion row. A sheet is saved as a tree of rows linked by CharacterSheetId and
 * GroupId: GetCharacterSheet rebuilds that tree, AddCharacterSheet creates it,
 * UpdateCharacterSheet reconciles it against the rows already stored, and DeleteCharacterSheet
 * removes it. DatabaseVersion and ApplicationSettings each hold one row, replaced by a delete
 * followed by an insert.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using AmbrosiaCharacterSheets.Core.Helpers;
using AmbrosiaCharacterSheets.Core.Models;
using MvvmCross.Platform;
using MvvmCross.Platform.Platform;
using MvvmCross.Plugins.Sqlite;
using Newtonsoft.Json;
using SQLite;

namespace AmbrosiaCharacterSheets.Core.Services.DataStore
{
    public class AmbrosiaDatabaseService : IAmbrosiaDatabaseService
    {
        /// <summary>
        /// Every method reads and writes through this one connection, opened once per service
        /// instance.
        /// </summary>
        private readonly SQLiteConnection _connection;

        public AmbrosiaDatabaseService(IMvxSqliteConnectionFactory sqliteConnectionFactory)
        {
            _connection = sqliteConnectionFactory.GetConnection("AmbrosiaDatabase.db3", true);
            // Runs on every construction, so a database file that already exists only gets its
            // missing tables added and keeps its rows.
            CreateDatabaseTables();
        }

        public DatabaseVersion GetDatabaseVersion()
        {
            // Returns null when the table is empty, which InstallDatabaseDataAsync takes as a
            // fresh install.
            return _connection.Table<DatabaseVersion>().FirstOrDefault();
        }

        public async Task InstallDatabaseDataAsync()
        {
            // Check if the database is up to date by comparing our expected version of the database (appdata in JSON) with the database Version (Major) property
            // If the database is the wrong version, we have to delete the database, recreate its tables and insert the ambrosia data
            await Task.Run(() =>
            {
                // Three cases follow. No version row or version 1.0 leads to a full seed. Version
                // 1.1 gets only the stacking migration. Any other value, such as the 1.2 written
                // below, does nothing. The comparisons use exact double equality against the
                // literals.
                DatabaseVersion currentVersion = GetDatabaseVersion();

                if (currentVersion == null || currentVersion.Version.Equals(1.0))
                {
                    // Only an existing 1.0 database is dropped first. Dropping removes every known
                    // table, including CharacterSheet and ApplicationSettings, so saved sheets and
                    // settings are gone after this upgrade.
                    if (currentVersion != null && currentVersion.Version.Equals(1.0))
                    {
                        DropDatabaseTables();
                        // Recreates the tables straight away, because InsertData and
                        // SetDatabaseVersion below need them, and DropDatabaseTables also removed
                        // DatabaseVersion.
                        CreateDatabaseTables();
                    }

                    // Load the ambrosia database
                    string databaseResourceFile = "Resources/ambrosia_data.en.json";
                    // Only the language part of the culture counts. For example, "nl-BE" gives
                    // "nl" and loads the Dutch file, while "de-DE" gives "de" and keeps the
                    // English one.
                    CultureInfo currentCulture = CultureInfo.CurrentCulture;
                    // "nl" is mapped to the Dutch resource. Any other language code keeps the
                    // English default.
                    string language = currentCulture.TwoLetterISOLanguageName.ToLower();
                    switch (language)
                    {
                        case "nl":
                            databaseResourceFile = "Resources/ambrosia_data.nl.json";
                            break;
                    }

                    // The resource loader is resolved from the MvvmCross container at the moment
                    // it is needed, not injected through the constructor.
                    IMvxResourceLoader resourceLoader = Mvx.Resolve<IMvxResourceLoader>();
                    string ambrosiaDatabase = resourceLoader.GetTextResource(databaseResourceFile);
                    var ambrosiaData = JsonConvert.DeserializeObject<AmbrosiaData>(ambrosiaDatabase);
                    // Stamps version 1.2 straight after seeding, so the next start matches neither
                    // branch and leaves the data alone.
                    InsertData(ambrosiaData, new DatabaseVersion { Version = 1.2, Name = "Stacking Talents + Small language fixes" });
                }
                else
                    if (currentVersion.Version.Equals(1.1))
                {
                    // Add stacking to some characteristics
                    List<string> stackingTalents = new List<string>
                    {
                        //EN
                        "Trauma: physical",
                        "Obsession: X",
                        "Trauma: mental",
                        "Sensory limitation: X",
                        "Animosity: X",
                        "Dark secret",
                        "Family / Loved one",
                        "Code of conduct",
                        "Bad reputation: X",
                        "Negative stigma: X",
                        "Trauma: social",
                        "Anti race: X",
                        "Knowledge of terrain: X",
                        "Good reputation: X",
                        "Title: X",

                        //NL
                        "Afkeer: X",
                        "Duister geheim",
                        "Familie / Geliefde",
                        "Gedragscode",
                        "Obsessie: X",
                        "Slechte reputatie: X",
                        "Slechte stigma: X",
                        "Trauma: fysiek",
                        "Trauma: mentaal",
                        "Trauma: sociaal",
                        "Zintuiglijke beperkingen: X",
                        "Anti - ras: X",
                        "Goede reputatie: X",
                        "Terreinkennis: X",
                        "Titel: X",
                    };

                    // Names are matched exactly against both the English and the Dutch list,
                    // because the database may have been seeded from either resource file.
                    // Characteristics whose name is not listed keep their current Stacks value.
                    foreach (Characteristic characteristic in _connection.Table<Characteristic>().Where(c => stackingTalents.Contains(c.Name)))
                    {
                        characteristic.Stacks = true;
                        _connection.Update(characteristic);
                    }

                    // Only runs after every matching row has been updated, so the database reaches
                    // 1.2 with the stacking flags already set.
                    SetDatabaseVersion(new DatabaseVersion{Version = 1.2, Name = "Stacking Talents + Small language fixes"});
                }
            });
        }

        /// <summary>
        /// The ordering runs in SQL and the projection is deferred. Each enumeration of the result
        /// queries the table again.
        /// </summary>
        public IEnumerable<CharacterSheet> GetCharacterSheetsSummary()
        {
            // The summary rows carry only Id, Name and ThumbnailPath; the Id is what
            // GetCharacterSheet and DeleteCharacterSheet take.
            return _connection
                .Table<CharacterSheet>()
                .OrderBy(sheet => sheet.Name)
                .Select(sheet => new CharacterSheet
                {
                    Id = sheet.Id,
                    Name = sheet.Name, 
                    ThumbnailPath = sheet.ThumbnailPath
                });
        }

        /// <summary>
        /// Rebuilds the full object graph for one sheet with a query for each related row. The
        /// sheet row is loaded first because its Id and DescentId drive every later lookup.
        /// </summary>
        public CharacterSheet GetCharacterSheet(int id)
        {
            // Get the toplevel element
            CharacterSheet sheet = _connection
                .Table<CharacterSheet>()
                .Where(x => x.Id == id)
                .FirstOrDefault();

            // Get from the database:
            sheet.Descent = _connection
                            .Table<Descent>()
                            .Where(d => d.Id == sheet.DescentId)
                            .FirstOrDefault();

            // Bindings with AbilityScoreId 0 are the sheet-wide flaws and traumas. Bindings with a
            // non-zero AbilityScoreId belong to a single ability score and are loaded in the group
            // loop below.
            sheet.FlawsAndTraumas = new ExtendedObservableCollection<CharacteristicBinding>(_connection
                .Table<CharacteristicBinding>()
                .Where(cb => cb.CharacterSheetId == id && cb.AbilityScoreId == 0));

            // Setup binding: Characteristic - value
            foreach (CharacteristicBinding characteristicBinding in sheet.FlawsAndTraumas)
            {
                // Load the value for this binding
                characteristicBinding.CharacteristicValue = _connection.Table<Characteristic>()
                    .Where(c => c.Id == characteristicBinding.CharacteristicId)
                    .FirstOrDefault();

                // Effects are kept in their own table keyed by CharacteristicId, so each resolved
                // characteristic needs a second query to fill its list.
                characteristicBinding.CharacteristicValue.Effects = _connection.Table<Characteristic.Effect>()
                    .Where(effect => effect.CharacteristicId == characteristicBinding.CharacteristicValue.Id)
                    .ToList();
            }

            // Diving deeper into AbilityScoreGroup 
            sheet.AbilityScoreGroups = _connection
                .Table<CharacterSheet.AbilityScoreGroup>()
                .Where(g => g.CharacterSheetId == sheet.Id)
                .ToList();

            // Groups, scores and traumas are linked by GroupId rather than by the sheet Id, so
            // each level is fetched using the Id of the level above it.
            foreach (CharacterSheet.AbilityScoreGroup abilityScoreGroup in sheet.AbilityScoreGroups)
            {
                // Include Parent to have full access thourough the imported children
                abilityScoreGroup.Parent = sheet;

                abilityScoreGroup.AbilityScores = _connection
                    .Table<CharacterSheet.AbilityScore>()
                    .Where(a => a.GroupId == abilityScoreGroup.Id)
                    .ToList();



                // Diving deeper into AbilityScore
                foreach (CharacterSheet.AbilityScore abilityScore in abilityScoreGroup.AbilityScores)
                {
                    // The binding filter uses both the sheet id and the ability score Id.
                    abilityScore.SkillsAndTalents = new ExtendedObservableCollection<CharacteristicBinding>(_connection
                        .Table<CharacteristicBinding>()
                        .Where(cb => cb.CharacterSheetId == id && cb.AbilityScoreId == abilityScore.Id));

                    // Every ability score gets the same collection instance as the sheet, not a
                    // copy. A flaw added or removed through any score is therefore seen by the
                    // sheet and by all the other scores.
                    abilityScore.FlawsAndTraumas = sheet.FlawsAndTraumas;

                    foreach (CharacteristicBinding characteristicBinding in abilityScore.SkillsAndTalents)
                    {
                        // Load the value for this binding
                        characteristicBinding.CharacteristicValue = _connection.Table<Characteristic>()
                            .Where(c => c.Id == characteristicBinding.CharacteristicId)
                            .FirstOrDefault();

                        characteristicBinding.CharacteristicValue.Effects = _connection.Table<Characteristic.Effect>()
                            .Where(effect => effect.CharacteristicId == characteristicBinding.CharacteristicValue.Id)
                            .ToList();
                    }
                }

                abilityScoreGroup.Traumas = _connection
                    .Table<CharacterSheet.Trauma>()
                    .Where(t => t.GroupId == abilityScoreGroup.Id)
                    .ToList();
            }

            // Items
            sheet.Items = new ExtendedObservableCollection<Models.ItemBinding>(_connection.Table<ItemBinding>().Where(ib => ib.CharacterSheetId == id));

            foreach (var itemBinding in sheet.Items)
            {
                // Include Parent to have full access thourough the imported children
                itemBinding.Parent = sheet;

                // The Type decides which table ItemId refers to. For example, a binding with Type
                // Armor and ItemId 4 is resolved against Armor row 4. Types other than Weapon and
                // Armor leave ItemValue unset.
                switch (itemBinding.Type)
                {
                    case ItemBinding.ItemType.Weapon:
                        itemBinding.ItemValue = _connection.Table<Weapon>()
                            .Where(w => w.Id == itemBinding.ItemId)
                            .FirstOrDefault();
                        break;
                    case ItemBinding.ItemType.Armor:
                        itemBinding.ItemValue = _connection.Table<Armor>()
                            .Where(a => a.Id == itemBinding.ItemId)
                            .FirstOrDefault();
                        break;

                }

            }


            // Magic
            sheet.Magic = new ExtendedObservableCollection<MagicBinding>(_connection.Table<MagicBinding>().Where(mb => mb.CharacterSheetId == id));

            foreach (var magicBinding in sheet.Magic)
            {
                // Resolves each binding's MagicId to its Magic row. FirstOrDefault leaves
                // MagicValue null when no row has that id.
                magicBinding.MagicValue = _connection.Table<Magic>()
                    .Where(m => m.Id == magicBinding.MagicId)
                    .FirstOrDefault();
            }

            // Equipment
            sheet.Equipment = new ExtendedObservableCollection<CustomItem>();

            // Custom items are sheet-owned rows, not bindings to reference data, so they are
            // copied into the collection as they are, with no further lookup.
            foreach (var equipment in _connection.Table<CustomItem>().Where(e => e.CharacterSheetId == sheet.Id))
                sheet.Equipment.Add(equipment);

            // When all is loaded, attach all PropertyChange listeners to enable persistance
            sheet.BindPropertyChangedListeners();

            return sheet;
        }

        public CharacterSheet AddCharacterSheet(CharacterSheet sheet)
        {
            // Created and Modified get the same UTC instant, so a sheet that has never been
            // updated shows equal timestamps.
            sheet.Created = sheet.Modified = DateTime.UtcNow;

            // Generate an age if we haven't been supplied with one
            if (sheet.Age == 0)
            {
                var random = new Random();
                // Random.Next has an exclusive upper bound, so the generated age ranges from 12 to
                // 34.
                sheet.Age = random.Next(12, 35);
            }

            // If we haven't gotten a descent (Does not work while saving at the same time..)
            if (sheet.Descent == null)
            {
                // Get a random descent from the database

                var descents = GetDescents().ToList();
                var random = new Random();
                // The index ranges from 0 to Count - 1. For example, with 5 descents it is 0 to 4.
                // This relies on the descents having been seeded by InstallDatabaseDataAsync,
                // because an empty list leaves no valid index.
                sheet.Descent = descents[random.Next(0, descents.Count)];
            }

            // Insert returns the number of rows added. The child rows below read sheet.Id as their
            // CharacterSheetId, so they are built only after this insert. When the result is not
            // 1, the sheet is returned without any child rows.
            int result = _connection.Insert(sheet);

            // Check that the save was successful
            if (result == 1)
            {
                // Create all the abilityscoregroups for this sheet
                sheet.AbilityScoreGroups = new List<CharacterSheet.AbilityScoreGroup>
                {
                    new CharacterSheet.AbilityScoreGroup
                    {
                        // Each of the three groups (Physical, Mental, Social) gets two ability
                        // scores with offset 0 and the same four traumas, with penalties 1, 2, 0
                        // and 0.
                        CharacterSheetId = sheet.Id,
                        AbilityGroupType = CharacterSheet.AbilityScoreGroup.AbilityScoreGroupType.Physical,
                        AbilityScores = new List<CharacterSheet.AbilityScore>
                        {
                            new CharacterSheet.AbilityScore { AbilityType = CharacterSheet.AbilityScore.AbilityScoreType.Strength, AbilityScoreOffset = 0 },
                            new CharacterSheet.AbilityScore { AbilityType = CharacterSheet.AbilityScore.AbilityScoreType.Dexterity, AbilityScoreOffset = 0 },
                        },
                        Traumas = new List<CharacterSheet.Trauma>
                        {
                            new CharacterSheet.Trauma{Name = MultiLanguage.GetString("LightTrauma"), Penalty = 1},
                            new CharacterSheet.Trauma{Name = MultiLanguage.GetString("SevereTrauma"), Penalty = 2},
                            new CharacterSheet.Trauma{Name = MultiLanguage.GetString("IncurableTrauma"), Penalty = 0},
                            new CharacterSheet.Trauma{Name = MultiLanguage.GetString("CriticalTrauma"), Penalty = 0},
                        }
                    },
                    new CharacterSheet.AbilityScoreGroup
                    {
                        CharacterSheetId = sheet.Id,
                        AbilityGroupType = CharacterSheet.AbilityScoreGroup.AbilityScoreGroupType.Mental,
                        AbilityScores = new List<CharacterSheet.AbilityScore>
                        {
                            new CharacterSheet.AbilityScore { AbilityType = CharacterSheet.AbilityScore.AbilityScoreType.Knowledge, AbilityScoreOffset = 0 },
                            new CharacterSheet.AbilityScore { AbilityType = CharacterSheet.AbilityScore.AbilityScoreType.Intuition, AbilityScoreOffset = 0 },
                        },
                        Traumas = new List<CharacterSheet.Trauma>
                        {
                            new CharacterSheet.Trauma{Name = MultiLanguage.GetString("LightTrauma"), Penalty = 1},
                            new CharacterSheet.Trauma{Name = MultiLanguage.GetString("SevereTrauma"), Penalty = 2},
                            new CharacterSheet.Trauma{Name = MultiLanguage.GetString("IncurableTrauma"), Penalty = 0},
                            new CharacterSheet.Trauma{Name = MultiLanguage.GetString("CriticalTrauma"), Penalty = 0},
                        }
                    },
                    new CharacterSheet.AbilityScoreGroup
                    {
                        CharacterSheetId = sheet.Id,
                        AbilityGroupType = CharacterSheet.AbilityScoreGroup.AbilityScoreGroupType.Social,
                        AbilityScores = new List<CharacterSheet.AbilityScore>
                        {
                            new CharacterSheet.AbilityScore { AbilityType = CharacterSheet.AbilityScore.AbilityScoreType.Charisma, AbilityScoreOffset = 0 },
                            new CharacterSheet.AbilityScore { AbilityType = CharacterSheet.AbilityScore.AbilityScoreType.Appearance, AbilityScoreOffset = 0 },
                        },
                        Traumas = new List<CharacterSheet.Trauma>
                        {
                            new CharacterSheet.Trauma{Name = MultiLanguage.GetString("LightTrauma"), Penalty = 1},
                            new CharacterSheet.Trauma{Name = MultiLanguage.GetString("SevereTrauma"), Penalty = 2},
                            new CharacterSheet.Trauma{Name = MultiLanguage.GetString("IncurableTrauma"), Penalty = 0},
                            new CharacterSheet.Trauma{Name = MultiLanguage.GetString("CriticalTrauma"), Penalty = 0},
                        }
                    }
                };

                // Create all the first level ability score related things to this sheet

                foreach (CharacterSheet.AbilityScoreGroup abilityScoreGroup in sheet.AbilityScoreGroups)
                {
                    // The group is inserted before its children so that its Id can be copied into
                    // each score and trauma as GroupId. GetCharacterSheet later finds the children
                    // through that GroupId.
                    _connection.Insert(abilityScoreGroup);

                    foreach (CharacterSheet.AbilityScore abilityScore in abilityScoreGroup.AbilityScores)
                    {
                        // The same parent-first order applies one level down. The score's GroupId
                        // is set before its own insert so the stored row points at the group just
                        // written.
                        abilityScore.GroupId = abilityScoreGroup.Id;
                        _connection.Insert(abilityScore);

                            _connection.InsertAll(abilityScore.SkillsAndTalents);
                    }

                    foreach (CharacterSheet.Trauma trauma in abilityScoreGroup.Traumas)
                    {
                        trauma.GroupId = abilityScoreGroup.Id;
                        _connection.Insert(trauma);
                    }
                }

                // Insert Items together with traumas & affects
                _connection.InsertAll(sheet.Items);
                _connection.InsertAll(sheet.FlawsAndTraumas);

                // Insert Magic
                _connection.InsertAll(sheet.Magic);

                _connection.InsertAll(sheet.Equipment);
            }

            // Returns the same instance that was passed in, now carrying its Id and, after a
            // successful insert, its default groups.
            return sheet;
        }

        /// <summary>
        /// Brings the stored rows in line with the in-memory tree. Scalar rows are updated in
        /// place. Each child collection is reconciled by Id, where Id 0 marks an object not yet
        /// stored. For example, if the database holds bindings 3, 5 and 8 and memory holds 3, 8 and
        /// one new binding, then 5 is deleted and the new one is inserted.
        /// </summary>
        public void UpdateCharacterSheet(CharacterSheet sheet)
        {
            // Perform updates & inserts of the character sheet - top level serves as a container for all related entries
            sheet.Modified = DateTime.UtcNow;
            // Distinct on the flattened scores and traumas below stops an instance reachable twice
            // from being updated twice.
            _connection.Update(sheet);
            // Update all lower levels ability score groups
            _connection.UpdateAll(sheet.AbilityScoreGroups);
            // Update all lower levels ability scores (flatten)
            _connection.UpdateAll(sheet.AbilityScoreGroups
                .SelectMany(b => b.AbilityScores)
                .Distinct()
                .ToList());
            // Update all lower levels traumas (flatten)
            _connection.UpdateAll(sheet.AbilityScoreGroups
                .SelectMany(b => b.Traumas)
                .Distinct()
                .ToList());

            // Update CharacteristicBindings (FlawsTraumas, SkillsTalents, Itmes)
            IEnumerable<CharacteristicBinding> skillsAndTalents = sheet.AbilityScoreGroups.SelectMany(b => b.AbilityScores.SelectMany(c => c.SkillsAndTalents));
            // New bindings add 0 to this list. The list is built before any insert, so it holds
            // only the ids that existed when the method started.
            List<int> characteristicBindingIds = new List<int>(sheet.FlawsAndTraumas.Select(c => c.Id));
            characteristicBindingIds.AddRange(skillsAndTalents.Select(c => c.Id));

            // The delete has to come before the inserts. Run after them, the freshly assigned ids
            // would be missing from the list and the new rows would be deleted at once. Existing
            // characteristic bindings are kept as they are but not updated.
            _connection.Table<CharacteristicBinding>().Delete(c => c.CharacterSheetId == sheet.Id && (!characteristicBindingIds.Contains(c.Id)));

            // Insert new
            _connection.InsertAll(sheet.FlawsAndTraumas.Where(c => c.Id == 0));
            // skillsAndTalents is a deferred query over the in-memory tree, so it is walked again
            // here and picks up the bindings that still have Id 0.
            _connection.InsertAll(skillsAndTalents.Where(c => c.Id == 0));

            // Items
            List<int> itemBindingIds = sheet.Items.Select(i => i.Id).ToList();
            // Dirty, ensure existing are getting
            _connection.Table<ItemBinding>().Delete(i => i.CharacterSheetId == sheet.Id && (!itemBindingIds.Contains(i.Id)));
            // Update existing
            _connection.UpdateAll(sheet.Items.Where(i => i.Id != 0));
            // ..non existing
            _connection.InsertAll(sheet.Items.Where(i => i.Id == 0));

            // Magic
            _connection.Table<MagicBinding>().Delete(m => m.CharacterSheetId == sheet.Id);
            // Magic bindings are replaced as a whole rather than matched by id. The raw table has
            // the composite primary key (MagicId, CharacterSheetId), so the same magic listed
            // twice on one sheet breaks that key and makes this insert fail.
            _connection.InsertAll(sheet.Magic);

            // Custom equipment
            List<int> equipmentIds = sheet.Equipment.Select(e => e.Id).ToList();
            // Follows the same pattern as items. It deletes stored rows that are no longer in
            // memory, updates rows with a non-zero Id and inserts rows with Id 0.
            _connection.Table<CustomItem>().Delete(e => e.CharacterSheetId == sheet.Id && (!equipmentIds.Contains(e.Id)));
            // Update existing
            _connection.UpdateAll(sheet.Equipment.Where(e => e.Id != 0));
            // ..non existing
            _connection.InsertAll(sheet.Equipment.Where(e => e.Id == 0));

        }

        /// <summary>
        /// Removes the sheet row and then its dependants. Groups are found by CharacterSheetId,
        /// while scores and traumas are found through each group's Id, so the groups must be read
        /// before the group rows are deleted.
        /// </summary>
        public void DeleteCharacterSheet(int id)
        {
            // We need to delete all the related ability scores etc.
            _connection.Delete<CharacterSheet>(id);

            // Delete the tree
            // Foreach ability score group
            foreach (var abilityScoreGroup in _connection.Table<CharacterSheet.AbilityScoreGroup>().Where(abilityScoreGroup => abilityScoreGroup.CharacterSheetId == id).Select(abilityScoreGroup => new CharacterSheet.AbilityScoreGroup { Id = abilityScoreGroup.Id }))
            {
                // Each group's scores and traumas are deleted by GroupId.
                _connection.Delete<CharacterSheet.AbilityScoreGroup>(abilityScoreGroup.Id);

                _connection.Table<CharacterSheet.AbilityScore>().Delete(a => a.GroupId == abilityScoreGroup.Id);
                _connection.Table<CharacterSheet.Trauma>().Delete(t => t.GroupId == abilityScoreGroup.Id);
            }

            // Finally clean up comustom items
            _connection.Table<CharacteristicBinding>().Delete(c => c.CharacterSheetId == id);
            // Bindings and custom items carry CharacterSheetId directly, so each table needs only
            // one delete by sheet id.
            _connection.Table<ItemBinding>().Delete(i => i.CharacterSheetId == id);
            _connection.Table<MagicBinding>().Delete(m => m.CharacterSheetId == id);
            _connection.Table<CustomItem>().Delete(e => e.CharacterSheetId == id);
        }

        public IEnumerable<Characteristic> GetCharacteristics()
        {
            // Items come out of an iterator, so each characteristic's effects are fetched only
            // when that item is reached. Every new enumeration runs all the queries again.
            foreach (Characteristic characteristic in _connection
                .Table<Characteristic>()
                .OrderBy(c => c.Name))
            {
                // We need to supply our characteristic with effects as well
                characteristic.Effects = _connection.Table<Characteristic.Effect>()
                    .Where(effect => effect.CharacteristicId == characteristic.Id)
                    .ToList();

                // Yielded only after Effects is filled, so callers always receive a characteristic
                // with its effect list loaded.
                yield return characteristic;
            }
        }

        public IEnumerable<Item> GetItems()
        {
            // These reference lists are returned as sorted table queries that run when they are
            // enumerated. Descents and magic are sorted by Id, while the others are sorted by
            // Name.
            return _connection.Table<Item>().OrderBy(i => i.Name);
        }

        public IEnumerable<Weapon> GetWeapons()
        {
            return _connection.Table<Weapon>().OrderBy(i => i.Name);
        }

        public IEnumerable<Armor> GetArmors()
        {
            return _connection.Table<Armor>().OrderBy(i => i.Name);
        }

        public IEnumerable<Descent> GetDescents()
        {
            return _connection.Table<Descent>().OrderBy(i => i.Id);
        }

        public IEnumerable<Magic> GetMagic()
        {
            return _connection.Table<Magic>().OrderBy(i => i.Id);
        }

        public void SetDatabaseVersion(DatabaseVersion version)
        {
            // DatabaseVersion is kept as a single row. Clearing the table first ensures
            // GetDatabaseVersion's FirstOrDefault sees only the version just written.
            _connection.DeleteAll<DatabaseVersion>();
            _connection.Insert(version);
        }

        /// <summary>
        /// Each section is skipped when its list is null, and the whole insert is skipped when data
        /// is null. The version is stamped in every case.
        /// </summary>
        public void InsertData(AmbrosiaData data, DatabaseVersion version)
        {
            if (data != null)
            {
                // Insert descents
                if (data.Descents != null)
                {
                    foreach (Descent descent in data.Descents)
                    {
                        _connection.Insert(descent);
                    }
                }

                // Insert Characteristics
                if (data.Characteristics != null)
                {
                    foreach (Characteristic characteristic in data.Characteristics)
                    {
                        // The effects below are written only after their characteristic has been
                        // inserted.
                        _connection.Insert(characteristic);

                        // Is there any affects?
                        if (characteristic.Effects != null && characteristic.Effects.Count > 0)
                        {
                            foreach (Characteristic.Effect effect in characteristic.Effects)
                            {
                                // Uses the Id that the characteristic insert just assigned.
                                // GetCharacterSheet and GetCharacteristics later find the effects
                                // through this CharacteristicId.
                                effect.CharacteristicId = characteristic.Id;
                                _connection.Insert(effect);
                            }
                        }
                    }
                }

                // Insert Weapons
                if (data.Weapons != null)
                {
                    foreach (Weapon weapon in data.Weapons)
                    {
                        _connection.Insert(weapon);
                    }
                }

                // Insert Armors
                if (data.Armors != null)
                {
                    foreach (Armor armor in data.Armors)
                    {
                        _connection.Insert(armor);
                    }
                }

                // Insert Magic
                if (data.Magic != null)
                {
                    foreach (Magic magic in data.Magic)
                    {
                        _connection.Insert(magic);
                    }
                }
            }

            // Update DatabaseVersion
            SetDatabaseVersion(version);
        }

        public ApplicationSettings GetApplicationSettings()
        {
            // Settings are kept as a single row, replaced by UpdateApplicationSettings.
            ApplicationSettings applicationSettings =
                _connection.Table<ApplicationSettings>()
                    .FirstOrDefault();
            // With no stored row, as on first launch, a default with ShowTutorial set to true is
            // returned. That default is not saved here.
            if (applicationSettings == null)
                return new ApplicationSettings { ShowTutorial = true };
            return applicationSettings;
        }

        public void UpdateApplicationSettings(ApplicationSettings applicationSettings)
        {
            // Deletes any existing row before inserting, so GetApplicationSettings always reads
            // the most recent settings.
            _connection.DeleteAll<ApplicationSettings>();
            _connection.Insert(applicationSettings);
        }

        private void CreateDatabaseTables()
        {
            // Create a Model for all tables, or if they already exist, ignore
            _connection.CreateTable<DatabaseVersion>();
            _connection.CreateTable<ApplicationSettings>();

            // Every other table is created from its model type.
            _connection.CreateTable<CharacterSheet>();
            _connection.CreateTable<Descent>();

            _connection.CreateTable<CharacterSheet.AbilityScoreGroup>();
            _connection.CreateTable<CharacterSheet.AbilityScore>();
            _connection.CreateTable<CharacterSheet.Trauma>();


            _connection.CreateTable<Characteristic.Effect>();
            _connection.CreateTable<Characteristic>();


            _connection.CreateTable<Weapon>();
            _connection.CreateTable<Armor>();

            _connection.CreateTable<ItemBinding>();
            _connection.CreateTable<CustomItem>();

            _connection.CreateTable<Magic>();

            // Binding tables
            _connection.CreateTable<CharacteristicBinding>();

            // Hack..SQLite doesn't work properly with Expression<Func<T, bool>> in an Update/Delete statement, so we just drop & create
            if (string.IsNullOrEmpty(_connection.ExecuteScalar<string>("SELECT name FROM sqlite_master WHERE type='table' AND name='MagicBinding';")))
            {
                _connection.Execute("CREATE TABLE MagicBinding (MagicId INTEGER, CharacterSheetId INTEGER, PRIMARY KEY (MagicId, CharacterSheetId))");
            }
        }

        /// <summary>
        /// Drops every table that CreateDatabaseTables makes, including sheets and settings. Its
        /// only caller runs CreateDatabaseTables right after it.
        /// </summary>
        private void DropDatabaseTables()
        {
            // Drop all known tables, such that we the database can be updated with new information
            _connection.DropTable<DatabaseVersion>();
            _connection.DropTable<ApplicationSettings>();

            _connection.DropTable<CharacterSheet>();
            _connection.DropTable<Descent>();

            _connection.DropTable<CharacterSheet.AbilityScoreGroup>();
            _connection.DropTable<CharacterSheet.AbilityScore>();
            _connection.DropTable<CharacterSheet.Trauma>();

            _connection.DropTable<Characteristic.Effect>();
            _connection.DropTable<Characteristic>();

            _connection.DropTable<Weapon>();
            _connection.DropTable<Armor>();

            _connection.DropTable<ItemBinding>();
            _connection.DropTable<CustomItem>();

            _connection.DropTable<Magic>();

            // Drop potential linking tables (these may not exist, in which cases we need to check before)
            if (!string.IsNullOrEmpty(_connection.ExecuteScalar<string>("SELECT name FROM sqlite_master WHERE type='table' AND name='CharacteristicBinding';")))
                _connection.DropTable<CharacteristicBinding>();

            if (!string.IsNullOrEmpty(_connection.ExecuteScalar<string>("SELECT name FROM sqlite_master WHERE type='table' AND name='MagicBinding';")))
                _connection.DropTable<MagicBinding>();
        }
    }

}
