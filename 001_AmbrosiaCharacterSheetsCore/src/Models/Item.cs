/*
 * Base model for items: an auto-increment id, plus a name and description that raise change
 * notifications, with equality decided by id alone. Also holds a small settings class with a
 * single tutorial flag.
 */
using AmbrosiaCharacterSheets.Core.Helpers;
using SQLite;

namespace AmbrosiaCharacterSheets.Core.Models
{
    public class ApplicationSettings
    {
        public bool ShowTutorial { get; set; }
    }

    public class Item : ExtendedMvxNavigatingObject
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        /// <summary>
        /// Empty hook that Armor and CustomItem override, each only calling this base.
        /// </summary>
        public virtual void BindPropertyChangedListeners()
        {
            
        }

        /// <summary>
        /// Compares only Id and accepts any Item subclass. An Armor and a CustomItem with the same
        /// Id are therefore equal, as are two items whose Id is still the default 0.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj != null && obj is Item && (obj as Item).Id == Id;
        }

        /// <summary>
        /// Hashes the id, so equal items give the same hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        #region Private Fields
        string _name;
        string _description;
        #endregion
    }
}
