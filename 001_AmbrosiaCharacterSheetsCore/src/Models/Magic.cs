/*
 * Describes one spell or ritual as sqlite-net stores it: an auto-incremented Id, enums for use
 * type and school, and free-text fields for damage, target, duration, check, components, casting
 * time, actions and description. Each setter stores its value and raises a notification for that
 * one property, even when the value is unchanged, and ExtendedMvxNavigatingObject counts each
 * notification as a save request. No property here derives from another.
 */
using SQLite;
namespace AmbrosiaCharacterSheets.Core.Models
{
    using AmbrosiaCharacterSheets.Core.Helpers;

    public class Magic : ExtendedMvxNavigatingObject
    {
        /// <summary>
        /// Plain sequential values: Unknown 0, Spell 1, Ritual 2.
        /// </summary>
        public enum MagicUseType
        {
            Unknown, Spell, Ritual
        }

        /// <summary>
        /// Unknown is 0 and each school is a distinct bit from 1 up to 1 &lt;&lt; 15, which is
        /// 32768, so a bitwise OR of schools fits in the int-backed value.
        /// </summary>
        public enum MagicSchoolType
        {
            Unknown,
            Ecomancy = 1 << 0,
            Hemomancy = 1 << 1,
            Morphomancy = 1 << 2, 
            Necromancy = 1 << 3, 
            Pseudomancy= 1 << 4, 
            Sciadomancy= 1 << 5, 
            Thermomancy= 1 << 6, 
            Chronomancy= 1 << 7,
            Alchemy = 1 << 8, 
            Arcana = 1 << 9,
            Druidism = 1 << 10,
            Witchcraft = 1 << 11,
            Monks = 1 << 12,
            Priests = 1 << 13,
            Shamans = 1 << 14,
            Herbalism = 1 << 15
        }

        /// <summary>
        /// Same bit layout as the schools: Unknown 0, then 1, 2 and 4.
        /// </summary>
        public enum MagicType
        {
            Unknown,
            Esoteric = 1 << 0,
            Agnostic = 1 << 1,
            Hieratic = 1 << 2
        }

        /// <summary>
        /// Filled in by sqlite-net on insert; as a plain auto-property it raises no notification.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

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

        private MagicUseType _useType;
        public MagicUseType UseType
        {
            get { return _useType; }
            set
            {
                _useType = value;
                RaisePropertyChanged(() => UseType);
            }
        }

        private MagicSchoolType _school;
        public MagicSchoolType School
        {
            get { return _school; }
            set
            {
                _school = value;
                RaisePropertyChanged(() => School);
            }
        }

        /// <summary>
        /// Damage, like the other text fields below, is a free string that nothing here parses or
        /// checks.
        /// </summary>
        private string _damage;
        public string Damage
        {
            get { return _damage; }
            set
            {
                _damage = value;
                RaisePropertyChanged(() => Damage);
            }
        }

        private string _target;
        public string Target
        {
            get { return _target; }
            set
            {
                _target = value;
                RaisePropertyChanged(() => Target);
            }
        }

        private string _duration;
        public string Duration
        {
            get { return _duration; }
            set
            {
                _duration = value;
                RaisePropertyChanged(() => Duration);
            }
        }

        private string _check; 
        public string Check
        {
            get { return _check; }
            set
            {
                _check = value;
                RaisePropertyChanged(() => Check);
            }
        }

        private string _componentsFocus;
        public string ComponentsFocus
        {
            get { return _componentsFocus; }
            set
            {
                _componentsFocus = value;
                RaisePropertyChanged(() => ComponentsFocus);
            }
        }

        private string _componentsIngredients;
        public string ComponentsIngredients
        {
            get { return _componentsIngredients; }
            set
            {
                _componentsIngredients = value;
                RaisePropertyChanged(() => ComponentsIngredients);
            }
        }

        private string _castingTime;
        public string CastingTime
        {
            get { return _castingTime; }
            set
            {
                _castingTime = value;
                RaisePropertyChanged(() => CastingTime);
            }
        }

        private string _actions;
        public string Actions
        {
            get { return _actions; }
            set
            {
                _actions = value;
                RaisePropertyChanged(() => Actions);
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

        public Magic() { }

        /// <summary>
        /// Empty virtual method, so calling it on a plain Magic has no effect.
        /// </summary>
        public virtual void BindPropertyChangedListeners() { }
    }
}
