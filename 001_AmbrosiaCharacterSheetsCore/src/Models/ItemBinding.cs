/*
 * Links a character sheet to one item and derives the item's displayed attack, damage, damage
 * reduction and carry weight from the item, the binding's own options and the parent sheet's
 * scores, skills and flaws. The stored columns are Id, ItemId, CharacterSheetId, Type and the
 * option values; the object references and the computed values are marked [Ignore], so sqlite-net
 * leaves them out. Setters raise notifications for the computed properties that depend on them and
 * forward named changes to the parent sheet. Setting Parent makes changes on the sheet and its
 * ability groups re-raise ItemAttack and ItemDamage, and those weapon getters need Parent set.
 */
using SQLite;
namespace AmbrosiaCharacterSheets.Core.Models
{
    using AmbrosiaCharacterSheets.Core.Helpers;
    using System;
    using System.Linq;

    public class ItemBinding : ExtendedMvxNavigatingObject
    {
        /// <summary>
        /// The values are explicit (Unknown 0, Weapon 1, Armor 2, Clothing 4) and are what the Type
        /// column holds, so changing them changes how stored rows read back.
        /// </summary>
        public enum ItemType
        {
            Unknown, Weapon, Armor, Clothing = 4
        }

        private int _id;

        [PrimaryKey, AutoIncrement]
        public int Id
        {
            get { return _id; }
            set
            {
                _id = value;
                RaisePropertyChanged(() => Id);
            }
        }

        /// <summary>
        /// Proxies ItemValue.Id and reads 0 without an item. The setter creates a new Item when
        /// none exists, so an id loaded from a row survives until the real item is assigned; on an
        /// existing item it overwrites that item's Id and raises no ItemId notification.
        /// </summary>
        public int ItemId
        {
            get
            {
                if (ItemValue!=null)
                return ItemValue.Id;
                else return 0;
            }
            set
            {
                if (ItemValue == null)
                    ItemValue = new Item();
                ItemValue.Id = value;
            }
        }

        public int CharacterSheetId { get; set; }

        private ItemType _type;
        public ItemType Type
        {
            get { return _type; }
            set
            {
                _type = value;
                RaisePropertyChanged(() => Type);
            }
        }

        private bool _equipped;
        public bool Equipped
        {
            get { return _equipped; }
            set
            {
                _equipped = value;
                RaisePropertyChanged(() => Equipped);
                RaisePropertyChanged(() => CarryWeight);
				// These names are passed as plain strings to the parent's RaisePropertyChanged, so
				// they must match CharacterSheet property names exactly; after a rename the
				// notification reaches no property.
				RaiseParentCharacterSheetProperty("PhysicalDamageReductionTotal");
				RaiseParentCharacterSheetProperty("ArmorSkillSkillBonus");
				RaiseParentCharacterSheetProperty("ArmorSkill");
				RaiseParentCharacterSheetProperty("CurrentCapacityUsed");
            }
        }

        private int _magicBonusAttack;
        public int MagicBonusAttack
        {
            get { return _magicBonusAttack; }
            set
            {
                _magicBonusAttack = value;
                RaisePropertyChanged(() => MagicBonusAttack);
                RaisePropertyChanged(() => ItemAttack);
            }
        }

        private int _magicBonusDamage;
        public int MagicBonusDamage
        {
            get { return _magicBonusDamage; }
            set
            {
                _magicBonusDamage = value;
                RaisePropertyChanged(() => MagicBonusDamage);
                RaisePropertyChanged(() => ItemDamage);
            }
        }

        private int _magicBonusDamageReduction;
        public int MagicBonusDamageReduction
        {
            get { return _magicBonusDamageReduction; }
            set
            {
                _magicBonusDamageReduction = value;
                RaisePropertyChanged(() => MagicBonusDamageReduction);
                RaisePropertyChanged(() => ItemDamageReduction);
                // The parent is touched only when one is attached; without one the change stays on
                // this binding.
                if (_parent != null)
                {
                    _parent.PhysicalDamageReductionTotal = 0;
                }
            }
        }

        private bool _twoHandedUse;
        public bool TwoHandedUse
        {
            get { return _twoHandedUse; }
            set
            {
                _twoHandedUse = value;
                RaisePropertyChanged(() => TwoHandedUse);
                RaisePropertyChanged(() => ItemAttack);
                RaisePropertyChanged(() => ItemDamage);
            }
        }

        private Weapon.WeaponType _weaponUse;
        public Weapon.WeaponType WeaponUse
        {
            get { return _weaponUse; }
            set
            {
                _weaponUse = value;
                RaisePropertyChanged(() => WeaponUse);
                RaisePropertyChanged(() => ItemAttack);
                RaisePropertyChanged(() => ItemDamage);
            }
        }

        private bool _steel;
        public bool Steel
        {
            get { return _steel; }
            set
            {
                _steel = value;
                RaisePropertyChanged(() => Steel);
                // Steel armor lowers the armor encumbrance that every stabbing or ranged weapon's
                // ItemAttack reads, so each of the parent's weapons is re-notified. The lambda
                // only supplies the name "ItemAttack", which is raised on i, not on this binding.
                if (Type == ItemType.Armor)
                {
                    if (_parent != null && _parent.Weapons != null)
                    {
                        foreach (var i in _parent.Weapons)
                        {
                            i.RaisePropertyChanged(() => ItemAttack);
                        }
                    }
                }
                else
                {
                    RaisePropertyChanged(() => ItemAttack);
                }
                // Steel takes 1 off the weight, or 2 when the item is unequipped and doubled, for
                // armor and weapons alike.
                RaisePropertyChanged(() => CarryWeight);
				RaiseParentCharacterSheetProperty("CurrentCapacityUsed");
            }
        }

        private Item _itemValue;

        [Ignore]
        public Item ItemValue
        {
            get { return _itemValue; }
            set
            {
                _itemValue = value;
                RaisePropertyChanged(() => ItemValue);
                RaisePropertyChanged(() => ItemId);
                RaisePropertyChanged(() => ItemAttack);
                RaisePropertyChanged(() => ItemDamage);
                RaisePropertyChanged(() => ItemDamageReduction);
				// Safe before Parent is set, because the helper skips a missing parent, as happens
				// in the constructors that assign ItemValue first.
				RaiseParentCharacterSheetProperty("PhysicalDamageReductionTotal");
            }
        }

        private CharacterSheet _parent;
        [Ignore]
        public CharacterSheet Parent
        {
            set
            {
                _parent = value;
                // Any property change on an ability group or on the sheet itself re-raises attack
                // and damage, because both read scores, skills and capacity from them. The value
                // must not be null, since its groups are read at once.
                foreach (var group in _parent.AbilityScoreGroups)
                {
                    group.PropertyChanged += (a, b) => 
                        {
                            RaisePropertyChanged(() => ItemAttack);
                            RaisePropertyChanged(() => ItemDamage);
                        };
                }
                _parent.PropertyChanged += (a, b) => 
                    {
                        RaisePropertyChanged(() => ItemAttack);
                        RaisePropertyChanged(() => ItemDamage);
                    };
                RaisePropertyChanged("Parent");
                RaisePropertyChanged(() => ItemAttack);
            }
        }

        [Ignore]
        public string ItemAttack
        {
            get
            {
                // Both this check and the body read _parent without a null test, so a weapon
                // binding with an item needs Parent before ItemAttack is read.
                if (Type == ItemType.Weapon && ItemValue != null)
                {
                    // Takes the first Physical group; its Strength or Dexterity total and its
                    // TotalPenalties feed the modifier.
                    var abilityGroup = _parent.AbilityScoreGroups.FirstOrDefault(g => g.AbilityGroupType == CharacterSheet.AbilityScoreGroup.AbilityScoreGroupType.Physical);
                    int abilityModifier;
                    int encumbranceModifier = 0;
                    int armorEncumbranceModifier = 0;
                    int carryCapacity;
                    // Slashing and Bashing use Strength and the strength weapon skill; Stabbing
                    // and Ranged use Dexterity and the dexterity skill, plus armor encumbrance.
                    // Unknown and combined values such as BashingAndStabbing reach default and
                    // give plain "1D".
                    switch (WeaponUse)
                    {
                        case Weapon.WeaponType.Slashing: case Weapon.WeaponType.Bashing:
                            abilityModifier = abilityGroup.AbilityScores.FirstOrDefault(a => a.AbilityType == CharacterSheet.AbilityScore.AbilityScoreType.Strength).AbilityScoreTotal;
                            // Encumbrance 4 with a one-hand skill of 2: Min(0, -4 + 2 - 0) = -2;
                            // Steel subtracts -1 and so adds 1, giving -1. A skill of 5 gives
                            // Min(0, 1) = 0, so skill never turns into a bonus.
                            encumbranceModifier = Math.Min(0, ((ItemValue as Weapon).Encumbrance * -1 + (TwoHandedUse ? _parent.WeaponSkill2HStrength : _parent.WeaponSkill1HStrength)) - (Steel ? -1 : 0));;
                            break;
                        case Weapon.WeaponType.Stabbing: case Weapon.WeaponType.Ranged:
                            abilityModifier = abilityGroup.AbilityScores.FirstOrDefault(a => a.AbilityType == CharacterSheet.AbilityScore.AbilityScoreType.Dexterity).AbilityScoreTotal;
                            encumbranceModifier = Math.Min(0, ((ItemValue as Weapon).Encumbrance * -1 + (TwoHandedUse ? _parent.WeaponSkill2HDexterity : _parent.WeaponSkill1HDexterity)) - (Steel ? -1 : 0));;
                            if (_parent.Armors != null)
                            {
                                // Sums (Encumbrance minus 1 if steel) over equipped armor: pieces
                                // of 2 and steel 3 give 4, and ArmorSkill 2 gives Min(0, -2) = -2.
                                armorEncumbranceModifier = Math.Min(0, _parent.ArmorSkill - _parent.Armors.Where(a => a.Equipped).Sum(a => ((a.ItemValue as Armor).Encumbrance - (a.Steel ? 1 : 0))));
                            }
                            break;
                        default:
                            return "1D";
                    }
                    // Adds the attack modifier of every skill and talent under every ability
                    // score, then every flaw and trauma, each given this binding and the sheet.
                    int charMods = _parent.AbilityScoreGroups.SelectMany(b => b.AbilityScores).SelectMany(c => c.SkillsAndTalents).Sum(c => c.CharacteristicValue.GetWeaponAttackModifier(this, _parent));
                    charMods += _parent.FlawsAndTraumas.Sum(c => c.CharacteristicValue.GetWeaponAttackModifier(this, _parent));

                    // Only overload counts: capacity 10 with 12 used gives -2, while any spare
                    // capacity gives 0.
                    carryCapacity = Math.Min(0, _parent.CarryingCapacity - _parent.CurrentCapacityUsed);
                    // Example: magic bonus 1, charMods 0, Strength 3, penalties 1, encumbrance -2,
                    // armor 0, carry -2 sum to -1, shown as "1D-1".
                    int modifier = MagicBonusAttack + charMods + abilityModifier - abilityGroup.TotalPenalties + encumbranceModifier + armorEncumbranceModifier + carryCapacity;
                    // The sign is written out and the absolute value follows, so 4 gives "1D+4"; 0
                    // gives "1D" with no suffix.
                    if (modifier != 0)
                        return String.Format("1D{0}{1}", modifier > 0 ? "+" : "-", Math.Abs(modifier));
                    return "1D";
                }
                return "1D";
            }
        }

        [Ignore]
        public string ItemDamage
        {
            get
            {
                if (Type == ItemType.Weapon && ItemValue != null)
                {
                    // Same skill, talent and flaw walk as the attack, but it collects damage
                    // modifiers.
                    int charMods = _parent.AbilityScoreGroups.SelectMany(b => b.AbilityScores).SelectMany(c => c.SkillsAndTalents).Sum(c => c.CharacteristicValue.GetWeaponDamageModifier(this, _parent));
                    charMods += _parent.FlawsAndTraumas.Sum(c => c.CharacteristicValue.GetWeaponDamageModifier(this, _parent));
                    // Power 3 with magic bonus 1 and charMods 0 gives "1D+4"; Power 2, bonus 1 and
                    // charMods -3 give 0 and so "1D".
                    int modifier = MagicBonusDamage + charMods + (ItemValue as Weapon).Power;
                    if (modifier != 0)
                        return String.Format("1D{0}{1}", modifier > 0 ? "+" : "-", Math.Abs(modifier));
                    return "1D";
                }
                return "1D";
            }
        }

        [Ignore]
        public string ItemDamageReduction
        {
            get
            {
                if (Type == ItemType.Armor && ItemValue != null)
                {
                    // Armor Power 2 with magic bonus -3 gives "-1". Unlike attack and damage there
                    // is no "1D" prefix, and a zero total or a non-armor binding gives an empty
                    // string.
                    int modifier = MagicBonusDamageReduction + (ItemValue as Armor).Power;
                    if (modifier != 0)
                        return String.Format("{0}{1}", modifier > 0 ? "+" : "-", Math.Abs(modifier));
                    return "";
                }
                return "";
            }
        }

        [Ignore]
        public int CarryWeight
        {
            get
            {
                // Encumbrance 3, steel and unequipped gives (3 - 1) * 2 = 4; the same item
                // equipped without steel weighs 3. Other item types and a missing item weigh 0.
                if (ItemValue != null)
                {
                    int carryWeight;
                    if (Type == ItemType.Armor)
                    {
                        carryWeight = (ItemValue as Armor).Encumbrance;
                    }
                    else if (Type == ItemType.Weapon)
                    {
                        carryWeight = (ItemValue as Weapon).Encumbrance;
                    }
                    else
                        return 0;
                    if (_steel)
                        carryWeight -= 1;
                    if (!_equipped)
                        carryWeight *= 2;
                    return carryWeight;
                }
                return 0;
            }
        }

        public ItemBinding() { }

        public ItemBinding(CharacterSheet parent)
        {
            Parent = parent;
        }
        /// <summary>
        /// The id goes through ItemId, so this builds a new Item holding only that id until a real
        /// item is assigned.
        /// </summary>
        public ItemBinding(int itemId, int characterSheetId, CharacterSheet parent)
        {
            ItemId = itemId;
            CharacterSheetId = characterSheetId;
            Parent = parent;
        }

        public ItemBinding(Item item, int characterSheetId, CharacterSheet parent)
        {
            ItemValue = item;
            CharacterSheetId = characterSheetId;
            Parent = parent;
        }

        /// <summary>
        /// Parent is set last, so its ItemAttack notification comes after the item, Type and
        /// WeaponUse are in place.
        /// </summary>
        public ItemBinding(Weapon weapon, Weapon.WeaponType weaponUse, int characterSheetId, CharacterSheet parent)
        {
            ItemValue = weapon;
            Type = ItemType.Weapon;
            WeaponUse = weaponUse;
            CharacterSheetId = characterSheetId;
            Parent = parent;
        }

        public ItemBinding(Armor armor, int characterSheetId, CharacterSheet parent)
        {
            ItemValue = armor;
            Type = ItemType.Armor;
            CharacterSheetId = characterSheetId;
            Parent = parent;
        }

		/// <summary>
		/// The null check lets setters run before Parent exists, as in the constructors or when
		/// sqlite-net fills a fresh row.
		/// </summary>
		private void RaiseParentCharacterSheetProperty(string name)
		{
			if (_parent != null)
				_parent.RaisePropertyChanged (name);
		}
    }
}
