/*
 * Declares the data-store contract for character sheets, reference game data and application
 * settings. Callers read lists and single sheets by integer id; add, update and delete sheets; and
 * load reference data together with a database version through InsertData.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AmbrosiaCharacterSheets.Core.Models;

namespace AmbrosiaCharacterSheets.Core.Services.DataStore
{
    public interface IAmbrosiaDatabaseService
    {
        /// <summary>
        /// This is the only asynchronous member; every other member returns its result
        /// synchronously.
        /// </summary>
        Task InstallDatabaseDataAsync();

        DatabaseVersion GetDatabaseVersion();

        IEnumerable<CharacterSheet> GetCharacterSheetsSummary();
        CharacterSheet GetCharacterSheet(int id);

        CharacterSheet AddCharacterSheet(CharacterSheet sheet);
        void UpdateCharacterSheet(CharacterSheet sheet);

        void DeleteCharacterSheet(int id);

        IEnumerable<Characteristic> GetCharacteristics();
        IEnumerable<Item> GetItems();
        IEnumerable<Weapon> GetWeapons();
        IEnumerable<Armor> GetArmors();
        IEnumerable<Descent> GetDescents();
        IEnumerable<Magic> GetMagic();

        void InsertData(AmbrosiaData data, DatabaseVersion version);

        ApplicationSettings GetApplicationSettings(); 
        void UpdateApplicationSettings(ApplicationSettings applicationSettings);
    }
}
