/*
 * A kind of Item that carries the combat figures ItemBinding reads: Power is added to damage, and
 * Encumbrance feeds the attack penalty and the carry weight. Each setter raises a notification for
 * its own property only.
 */
namespace AmbrosiaCharacterSheets.Core.Models
{
    public class Weapon : Item
    {
        /// <summary>
        /// Unknown is 0 and the rest are single bits. BashingAndStabbing is 6, that is 2 | 4, and
        /// ItemBinding's attack switch does not list it, so a binding with that use shows plain
        /// "1D".
        /// </summary>
        public enum WeaponType
        {
            Unknown, Slashing = 1 << 0, Bashing = 1 << 1, Stabbing = 1 << 2, Ranged = 1 << 3,
            BashingAndStabbing = Bashing | Stabbing
        }

        private WeaponType _type;
        public WeaponType Type
        {
            get { return _type; }
            set
            {
                _type = value;
                RaisePropertyChanged(() => Type);
            }
        }

        private int _power;
        public int Power
        {
            get { return _power; }
            set
            {
                _power = value;
                RaisePropertyChanged(() => Power);
            }
        }

        private int _encumbrance;
        public int Encumbrance
        {
            get { return _encumbrance; }
            set
            {
                _encumbrance = value;
                RaisePropertyChanged(() => Encumbrance);
            }
        }

        private bool _requiresTwoHands;
        public bool RequiresTwoHands
        {
            get { return _requiresTwoHands; }
            set
            {
                _requiresTwoHands = value;
                RaisePropertyChanged(() => RequiresTwoHands);
            }
        }

        private bool _canBeSteel;
        public bool CanBeSteel
        {
            get { return _canBeSteel; }
            set
            {
                _canBeSteel = value;
                RaisePropertyChanged(() => CanBeSteel);
            }
        }

        public Weapon() { }

        /// <summary>
        /// Only forwards to the Item implementation and adds nothing.
        /// </summary>
        public override void BindPropertyChangedListeners()
        {
            base.BindPropertyChangedListeners();
        }
    }
}
