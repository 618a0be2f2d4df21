/*
 * Holds one descent for a character: a name, race, description and physical, mental and social
 * scores, stored by sqlite-net with an auto-incremented Id. Each setter raises a notification even
 * when the value is unchanged, and through ExtendedMvxNavigatingObject that also bumps the
 * save-request counter. Equality and the hash code rest on Id alone.
 */
using SQLite;
namespace AmbrosiaCharacterSheets.Core.Models
{
    using AmbrosiaCharacterSheets.Core.Helpers;

    public class Descent : ExtendedMvxNavigatingObject
    {
        /// <summary>
        /// Unknown is 0, and the other races take the distinct bits 1, 2 and 4.
        /// </summary>
        public enum RaceType
        {
            Unknown,
            Human = 1 << 0,
            Elf = 1 << 1,
            Dwarf = 1 << 2
        }

        /// <summary>
        /// Filled in by sqlite-net on insert; as a plain auto-property it raises no notification,
        /// and every unsaved descent has 0.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id
        {
            get;
            set;
        }

        private string _name; 
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        private RaceType _race;
        public RaceType Race
        {
            get { return _race; }
            set
            {
                _race = value;
                RaisePropertyChanged(() => Race);
            }
        }

        private string _description;
        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        private int _physicalScore;
        public int PhysicalScore
        {
            get { return _physicalScore; }
            set
            {
                _physicalScore = value;
                RaisePropertyChanged(() => PhysicalScore);
            }
        }

        private int _mentalScore;
        public int MentalScore
        {
            get { return _mentalScore; }
            set
            {
                _mentalScore = value;
                RaisePropertyChanged(() => MentalScore);
            }
        }

        private int _socialScore;
        public int SocialScore
        {
            get { return _socialScore; }
            set
            {
                _socialScore = value;
                RaisePropertyChanged(() => SocialScore);
            }
        }

        public Descent() { }

        public override bool Equals(object obj)
        {
            // Two unsaved descents, both with Id 0, compare equal whatever their names or scores.
            return obj != null && obj is Descent && (obj as Descent).Id == Id;
        }

        /// <summary>
        /// Hashes the id, so equal descents give the same hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
