/*
 * Armor item that adds a type, power, encumbrance and steel flag to the Item id, name and
 * description, with each setter raising a change notification for data binding.
 */
using System;

namespace AmbrosiaCharacterSheets.Core.Models
{
    public class Armor : Item
    {
        public Armor.ArmorType Type
        {
            get
            {
                return this._type;
            }
            set
            {
                this._type = value;
                this.RaisePropertyChanged(() => this.Type);
            }
        }

        /// <summary>
        /// Summed over the equipped armor by Characteristic.GetWeaponAttackModifier and compared
        /// with an effect's RequiresMaxArmorPower.
        /// </summary>
        public int Power
        {
            get
            {
                return this._power;
            }
            set
            {
                this._power = value;
                this.RaisePropertyChanged(() => this.Power);
            }
        }

        public int Encumbrance
        {
            get
            {
                return this._encumbrance;
            }
            set
            {
                this._encumbrance = value;
                this.RaisePropertyChanged(() => this.Encumbrance);
            }
        }

        public bool CanBeSteel
        {
            get
            {
                return this._canBeSteel;
            }
            set
            {
                this._canBeSteel = value;
                this.RaisePropertyChanged(() => this.CanBeSteel);
            }
        }

        public Armor()
        {
        }

        public override void BindPropertyChangedListeners()
        {
            base.BindPropertyChangedListeners();
        }

        private Armor.ArmorType _type;

        private int _power;

        private int _encumbrance;

        private bool _canBeSteel;

        /// <summary>
        /// The members after Unknown take distinct single-bit values (1, 2, 4), but the code here
        /// compares them with ==. An equipped Shield blocks one-handed weapon effects, and only
        /// BaseArmor and UpperArmor earn armor skill effects.
        /// </summary>
        public enum ArmorType
        {
            Unknown,
            BaseArmor,
            UpperArmor=2,
            Shield=4
        }
    }
}
