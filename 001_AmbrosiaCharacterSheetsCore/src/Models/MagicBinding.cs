/*
 * Joins a character sheet to a Magic entry by id. MagicId and CharacterSheetId both carry the
 * PrimaryKey attribute, and the Magic object itself is marked [Ignore].
 */
using SQLite;
namespace AmbrosiaCharacterSheets.Core.Models
{
    using AmbrosiaCharacterSheets.Core.Helpers;

    public class MagicBinding : ExtendedMvxNavigatingObject
    {
        /// <summary>
        /// Reads 0 with no Magic attached. The setter creates a new Magic to hold the id until the
        /// real one is assigned, and on an existing one it overwrites that Magic's Id without
        /// raising MagicId.
        /// </summary>
        [PrimaryKey]
        public int MagicId
        {
            get
            {
                if (MagicValue != null)
                    return MagicValue.Id;
                else return 0;
            }
            set
            {
                if (MagicValue == null)
                    MagicValue = new Magic();
                MagicValue.Id = value;
            }
        }

        [PrimaryKey]
        public int CharacterSheetId { get; set; }

        private Magic _magicValue;
        [Ignore]
        public Magic MagicValue
        {
            get { return _magicValue; }
            set
            {
                _magicValue = value;
                RaisePropertyChanged(() => MagicValue);
                RaisePropertyChanged(() => MagicId);
            }
        }

        public MagicBinding() { }
    }
}
