/*
 * Defines a rules characteristic (flaw, talent, skill or trauma) that owns a list of Effect
 * records, each a conditional bonus, and a CharacteristicBinding that ties a characteristic to a
 * character sheet. The Get...Modifier methods are queries. Each walks Effects, keeps the effects
 * whose conditions fit the caller's situation and sums one modifier field. The situation is the
 * weapon binding and equipped gear on a CharacterSheet, a skill ability and handedness, armor
 * bindings or a magic type. Every setter stores its value and raises a change notification. List
 * and dictionary members are kept out of SQLite columns and stored as JSON text. Effects must be
 * filled in before any query runs, because the queries enumerate it directly.
 */
using AmbrosiaCharacterSheets.Core.Helpers;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AmbrosiaCharacterSheets.Core.Models
{
    public class Characteristic : ExtendedMvxNavigatingObject
    {
        /// <summary>
        /// SQLite assigns this key on insert, and CharacteristicBinding.CharacteristicId reads it
        /// from the bound object.
        /// </summary>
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
        public CharacteristicType Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
                RaisePropertyChanged(() => Type);
            }
        }
        /// <summary>
        /// Values not above Unknown are dropped with no notification, so assigning Unknown leaves
        /// the previous group in place.
        /// </summary>
        public CharacterSheet.AbilityScoreGroup.AbilityScoreGroupType AbilityGroupType
        {
            get
            {
                return _abilityGroupType;
            }
            set
            {
                if (value > CharacterSheet.AbilityScoreGroup.AbilityScoreGroupType.Unknown)
                {
                    _abilityGroupType = value;
                    RaisePropertyChanged(() => AbilityGroupType);
                }
            }
        }
        /// <summary>
        /// Same guard as AbilityGroupType: Unknown or lower is ignored and the old ability is kept.
        /// </summary>
        public CharacterSheet.AbilityScore.AbilityScoreType AbilityType
        {
            get
            {
                return _abilityType;
            }
            set
            {
                if (value > CharacterSheet.AbilityScore.AbilityScoreType.Unknown)
                {
                    _abilityType = value;
                    RaisePropertyChanged(() => AbilityType);
                }
            }
        }
        public bool Stacks
        {
            get
            {
                return _stacks;
            }
            set
            {
                _stacks = value;
                RaisePropertyChanged(() => Stacks);
            }
        }
        /// <summary>
        /// [Ignore] keeps the list out of the characteristic's table, so each Effect is stored as
        /// its own row. The list must be attached here before any modifier query is called, because
        /// a null list makes the LINQ calls in those queries throw.
        /// </summary>
        [Ignore]
        public List<Effect> Effects { get; set; }

        /// <summary>
        /// Skill and Trauma take 4 and 8, so every member after Unknown is a distinct single bit
        /// (1, 2, 4, 8).
        /// </summary>
        public enum CharacteristicType
        {
            Unknown,
            Flaw,
            Talent,
            Skill=4,
            Trauma=8
        }
        /// <summary>
        /// One conditional bonus. The Applies and Requires members are filters that the
        /// Characteristic queries test, and the Modifier members are the amounts those queries sum.
        /// A zero modifier makes an effect irrelevant to the query that reads that modifier.
        /// </summary>
        public class Effect : ExtendedMvxNavigatingObject
        {
            [PrimaryKey, AutoIncrement]
            public int Id { get; set; }
            public int CharacteristicId { get; set; }
            public Descent.RaceType RequiresRace
            {
                get
                {
                    return _requiresRace;
                }
                set
                {
                    _requiresRace = value;
                    RaisePropertyChanged(() => RequiresRace);
                }
            }
            /// <summary>
            /// Bitwise set of weapon types. Unknown matches any weapon use; otherwise the binding's
            /// WeaponUse bits must all lie inside this mask.
            /// </summary>
            public Weapon.WeaponType AppliesToWeaponTypes
            {
                get
                {
                    return _appliesToWeaponTypes;
                }
                set
                {
                    _appliesToWeaponTypes = value;
                    RaisePropertyChanged(() => AppliesToWeaponTypes);
                }
            }
            /// <summary>
            /// When true, the attack and damage queries require exactly one equipped weapon, not
            /// used two-handed, and no equipped shield.
            /// </summary>
            public bool AppliesToOneHandedWeapons
            {
                get
                {
                    return _appliesToOneHandedWeapons;
                }
                set
                {
                    _appliesToOneHandedWeapons = value;
                    RaisePropertyChanged(() => AppliesToOneHandedWeapons);
                    RaisePropertyChanged(() => AppliesToWeaponSkill);
                }
            }
            /// <summary>
            /// When true, the attack and damage queries require exactly one equipped weapon, and it
            /// must be used two-handed.
            /// </summary>
            public bool AppliesToTwoHandedWeapons
            {
                get
                {
                    return _appliesToTwoHandedWeapons;
                }
                set
                {
                    _appliesToTwoHandedWeapons = value;
                    RaisePropertyChanged(() => AppliesToTwoHandedWeapons);
                    RaisePropertyChanged(() => AppliesToWeaponSkill);
                }
            }
            /// <summary>
            /// When true, the attack and damage queries require exactly two equipped weapons that
            /// are not used two-handed.
            /// </summary>
            public bool AppliesToDualWeapons
            {
                get
                {
                    return _appliesToDualWeapons;
                }
                set
                {
                    _appliesToDualWeapons = value;
                    RaisePropertyChanged(() => AppliesToDualWeapons);
                    RaisePropertyChanged(() => AppliesToWeaponSkill);
                }
            }
            /// <summary>
            /// Ids of the weapons the effect is limited to, where null or empty means any weapon.
            /// [Ignore] keeps the list out of the table, and it is persisted through
            /// AppliesToWeaponsText.
            /// </summary>
            [Ignore]
            public List<int> AppliesToWeapons { 
                get
                {
                    return _appliesToWeapons;
                }
                set
                {
                    _appliesToWeapons = value;
                    RaisePropertyChanged(() => AppliesToWeapons);
                }
            }
            /// <summary>
            /// JSON text form of AppliesToWeapons: for example, ids 3 and 7 become "[3,7]". The
            /// getter returns null for a null list, but assigning null leaves the current list as
            /// it is instead of clearing it.
            /// </summary>
            public string AppliesToWeaponsText
            {
                get
                {
                    if (AppliesToWeapons != null)
                    {
                        return JsonConvert.SerializeObject(AppliesToWeapons);
                    }
                    return null;
                }
                set
                {
                    if (value != null)
                    {
                        AppliesToWeapons = JsonConvert.DeserializeObject<List<int>>(value);
                        RaisePropertyChanged(() => AppliesToWeapons);
                    }
                }
            }
            /// <summary>
            /// Composite over the four weapon skill flags. It reads true only when all four are
            /// set, and assigning it writes the same value to all four and notifies each. For
            /// example, after setting it true, clearing AppliesToWeaponSkill1HStrength makes it
            /// read false while the other three stay true. [Ignore] applies because the four flags
            /// are stored on their own.
            /// </summary>
            [Ignore]
            public bool AppliesToWeaponSkill
            {
                get
                {
                    return _appliesToWeaponSkill1HStrength&&_appliesToWeaponSkill1HDexterity
                        && _appliesToWeaponSkill2HStrength&&_appliesToWeaponSkill2HDexterity;
                }
                set
                {
                    _appliesToWeaponSkill1HStrength =
                        _appliesToWeaponSkill1HDexterity =
                        _appliesToWeaponSkill2HStrength =
                        _appliesToWeaponSkill2HDexterity = value;
                    RaisePropertyChanged(() => AppliesToWeaponSkill);
                    RaisePropertyChanged(() => AppliesToWeaponSkill1HStrength);
                    RaisePropertyChanged(() => AppliesToWeaponSkill1HDexterity);
                    RaisePropertyChanged(() => AppliesToWeaponSkill2HStrength);
                    RaisePropertyChanged(() => AppliesToWeaponSkill2HDexterity);
                }
            }
            /// <summary>
            /// Read by GetWeaponSkillModifier for one-handed Strength. This setter and the other
            /// three flag setters also notify the composite AppliesToWeaponSkill.
            /// </summary>
            public bool AppliesToWeaponSkill1HStrength
            {
                get
                {
                    return _appliesToWeaponSkill1HStrength;
                }
                set
                {
                    _appliesToWeaponSkill1HStrength = value;
                    RaisePropertyChanged(() => AppliesToWeaponSkill1HStrength);
                    RaisePropertyChanged(() => AppliesToWeaponSkill);
                }
            }
            public bool AppliesToWeaponSkill1HDexterity
            {
                get
                {
                    return _appliesToWeaponSkill1HDexterity;
                }
                set
                {
                    _appliesToWeaponSkill1HDexterity = value;
                    RaisePropertyChanged(() => AppliesToWeaponSkill1HDexterity);
                    RaisePropertyChanged(() => AppliesToWeaponSkill);
                }
            }
            public bool AppliesToWeaponSkill2HStrength
            {
                get
                {
                    return _appliesToWeaponSkill2HStrength;
                }
                set
                {
                    _appliesToWeaponSkill2HStrength = value;
                    RaisePropertyChanged(() => AppliesToWeaponSkill2HStrength);
                    RaisePropertyChanged(() => AppliesToWeaponSkill);
                }
            }
            public bool AppliesToWeaponSkill2HDexterity
            {
                get
                {
                    return _appliesToWeaponSkill2HDexterity;
                }
                set
                {
                    _appliesToWeaponSkill2HDexterity = value;
                    RaisePropertyChanged(() => AppliesToWeaponSkill2HDexterity);
                    RaisePropertyChanged(() => AppliesToWeaponSkill);
                }
            }
            public bool AppliesToDamageReduction
            {
                get
                {
                    return _appliesToDamageReduction;
                }
                set
                {
                    _appliesToDamageReduction = value;
                    RaisePropertyChanged(() => AppliesToDamageReduction);
                }
            }
            /// <summary>
            /// Effects with this flag are left out of both GetPhysicalDamageReductionModifier and
            /// GetMentalDamageReductionModifier.
            /// </summary>
            public bool AppliesToShields
            {
                get
                {
                    return _appliesToShields;
                }
                set
                {
                    _appliesToShields = value;
                    RaisePropertyChanged(() => AppliesToShields);
                }
            }
            /// <summary>
            /// Lets ArmorSkillModifier count once for each base or upper armor piece passed to
            /// GetArmorSkillModifier; shields never match.
            /// </summary>
            public bool AppliesToArmor
            {
                get
                {
                    return _appliesToArmor;
                }
                set
                {
                    _appliesToArmor = value;
                    RaisePropertyChanged(() => AppliesToArmor);
                }
            }
            /// <summary>
            /// Zero means no limit. Otherwise the attack query applies the effect only while the
            /// summed Power of equipped armor is strictly below this value. The damage query does
            /// not test it.
            /// </summary>
            public int RequiresMaxArmorPower
            {
                get
                {
                    return _requiresMaxArmorPower;
                }
                set
                {
                    _requiresMaxArmorPower = value;
                    RaisePropertyChanged(() => RequiresMaxArmorPower);
                }
            }
            /// <summary>
            /// Unknown matches any known magic type. Otherwise the effect matches by equality, or
            /// when this mask holds all bits of the requested type.
            /// </summary>
            public Magic.MagicType AppliesToMagicType
            {
                get
                {
                    return _appliesToMagicType;
                }
                set
                {
                    _appliesToMagicType = value;
                    RaisePropertyChanged(() => AppliesToMagicType);
                } 
            }
            public int AbilityModifier
            {
                get
                {
                    return _abilityModifier;
                }
                set
                {
                    _abilityModifier = value;
                    RaisePropertyChanged(() => AbilityModifier);
                }
            }
            /// <summary>
            /// This and the other int modifiers default to 0, so an effect only takes part in the
            /// queries whose modifier it sets.
            /// </summary>
            public int WeaponSkillModifier
            {
                get
                {
                    return _weaponSkillModifier;
                }
                set
                {
                    _weaponSkillModifier = value;
                    RaisePropertyChanged(() => WeaponSkillModifier);
                }
            }
            public int AttackModifier
            {
                get
                {
                    return _attackModifier;
                }
                set
                {
                    _attackModifier = value;
                    RaisePropertyChanged(() => AttackModifier);
                }
            }
            public int DamageModifier
            {
                get
                {
                    return _damageModifier;
                }
                set
                {
                    _damageModifier = value;
                    RaisePropertyChanged(() => DamageModifier);
                }
            }
            public int PhysicalDamageReductionModifier
            {
                get
                {
                    return _physicalDamageReductionModifier;
                }
                set
                {
                    _physicalDamageReductionModifier = value;
                    RaisePropertyChanged(() => PhysicalDamageReductionModifier);
                }
            }
            public int MentalDamageReductionModifier
            {
                get
                {
                    return _mentalDamageReductionModifier;
                }
                set
                {
                    _mentalDamageReductionModifier = value;
                    RaisePropertyChanged(() => MentalDamageReductionModifier);
                }
            }
            public int ArmorSkillModifier
            {
                get
                {
                    return _armorSkillModifier;
                }
                set
                {
                    _armorSkillModifier = value;
                    RaisePropertyChanged(() => ArmorSkillModifier);
                }
            }
            public int CarryingCapacityModifier
            {
                get
                {
                    return _carryingCapacityModifier;
                }
                set
                {
                    _carryingCapacityModifier = value;
                    RaisePropertyChanged(() => CarryingCapacityModifier);
                }
            }
            public int MagicSkillModifier
            {
                get
                {
                    return _magicSkillModifier;
                }
                set
                {
                    _magicSkillModifier = value;
                    RaisePropertyChanged(() => MagicSkillModifier);
                }
            }
            public int InitiativeModifier
            {
                get
                {
                    return _initiativeModifier;
                }
                set
                {
                    _initiativeModifier = value;
                    RaisePropertyChanged(() => InitiativeModifier);
                }
            }
            public bool PreventsFysicalCharacteristics
            {
                get
                {
                    return _preventsFysicalCharacteristics;
                }
                set
                {
                    _preventsFysicalCharacteristics = value;
                    RaisePropertyChanged(() => PreventsFysicalCharacteristics);
                }
            }
            public bool PreventsMentalCharacteristics
            {
                get
                {
                    return _preventsMentalCharacteristics;
                }
                set
                {
                    _preventsMentalCharacteristics = value;
                    RaisePropertyChanged(() => PreventsMentalCharacteristics);
                }
            }
            public bool PreventsSocialCharacteristics
            {
                get
                {
                    return _preventsSocialCharacteristics;
                }
                set
                {
                    _preventsSocialCharacteristics = value;
                    RaisePropertyChanged(() => PreventsSocialCharacteristics);
                }
            }
            /// <summary>
            /// Column form of AbilityScoreModifiers as JSON text. With Newtonsoft's default enum
            /// key handling, Strength mapped to 2 becomes {"Strength":2}. [JsonIgnore] keeps this
            /// text out of JSON output, where the dictionary itself is written instead. Null maps
            /// to null in both directions, unlike AppliesToWeaponsText, whose setter skips null.
            /// </summary>
            [JsonIgnore]
            public string AbilityScoreModifiersString
            {
                get
                {
                    if (AbilityScoreModifiers != null)
                    {
                        return JsonConvert.SerializeObject(AbilityScoreModifiers);
                    }
                    return null;
                }
                set
                {
                    if (value != null)
                    {
                        AbilityScoreModifiers = JsonConvert.DeserializeObject<Dictionary<CharacterSheet.AbilityScore.AbilityScoreType, int>>(value);
                    }
                    else
                    {
                        AbilityScoreModifiers = null;
                    }
                }
            }
            /// <summary>
            /// Maps each ability to an amount. GetAbilityScoreModifier skips effects where this is
            /// null or lacks the requested ability.
            /// </summary>
            [Ignore]
            public Dictionary<CharacterSheet.AbilityScore.AbilityScoreType, int> AbilityScoreModifiers
            {
                get
                {
                    return _abilityScoreModifiers;
                }
                set
                {
                    _abilityScoreModifiers = value;
                    RaisePropertyChanged(() => AbilityScoreModifiers);
                }
            }

            public void BindPropertyChangedListeners()
            {
            }
            #region Private Fields
            Descent.RaceType _requiresRace;
            Weapon.WeaponType _appliesToWeaponTypes;
            bool _appliesToOneHandedWeapons;
            bool _appliesToTwoHandedWeapons;
            bool _appliesToDualWeapons;
            List<int> _appliesToWeapons;
            bool _appliesToWeaponSkill1HStrength;
            bool _appliesToWeaponSkill1HDexterity;
            bool _appliesToWeaponSkill2HStrength;
            bool _appliesToWeaponSkill2HDexterity;
            bool _appliesToDamageReduction;
            bool _appliesToShields;
            bool _appliesToArmor;
            int _requiresMaxArmorPower;
            Magic.MagicType _appliesToMagicType;            
            int _abilityModifier;
            int _weaponSkillModifier;
            int _attackModifier;
            int _damageModifier;
            int _physicalDamageReductionModifier;
            int _mentalDamageReductionModifier;
            int _armorSkillModifier;
            int _carryingCapacityModifier;
            int _magicSkillModifier;
            int _initiativeModifier;
            bool _preventsFysicalCharacteristics;
            bool _preventsMentalCharacteristics;
            bool _preventsSocialCharacteristics;
            Dictionary<CharacterSheet.AbilityScore.AbilityScoreType, int> _abilityScoreModifiers;
            #endregion
        }

        public void BindPropertyChangedListeners()
        {
        }

        /// <summary>
        /// Sums AttackModifier over the effects that pass every filter in turn: a nonzero modifier,
        /// the weapon id list, the weapon type mask, each handedness flag that is set, and finally
        /// the armor power cap. A null or non-weapon binding returns 0. For example, with one
        /// weapon equipped one-handed, no shield and armor powers 2 and 1, an effect with
        /// AppliesToOneHandedWeapons and cap 4 passes (4 &gt; 3), but a cap of 3 does not.
        /// </summary>
        public int GetWeaponAttackModifier(ItemBinding weaponBinding, CharacterSheet characterSheet)
        {
            if (weaponBinding!=null && weaponBinding.Type == ItemBinding.ItemType.Weapon)
            {
                // ItemValue must be a Weapon, because its Id is read whenever an effect lists
                // weapon ids.
                var weapon = weaponBinding.ItemValue as Weapon;
                // The handedness checks look at every equipped weapon on the sheet, not just the
                // weapon passed in.
                var equippedWeapons = characterSheet.Weapons.Where(w => w.Equipped).ToList();
                // The shield and power checks cast each equipped armor's ItemValue to Armor, so
                // each one must hold an Armor.
                var equippedArmors = characterSheet.Armors.Where(a => a.Equipped).ToList();
                return Effects.Where(effect =>
                {
                    if (effect.AttackModifier != 0)
                    {
                        if (effect.AppliesToWeapons == null || effect.AppliesToWeapons.Count == 0 || effect.AppliesToWeapons.Contains(weapon.Id))
                        {
                            // Unknown accepts any use. Otherwise every bit of WeaponUse must be in
                            // the mask: a mask with bits 1 and 2 accepts a use of 2, since (3 & 2)
                            // == 2, but rejects 4, since (3 & 4) == 0.
                            if (effect.AppliesToWeaponTypes == Weapon.WeaponType.Unknown
                                || (effect.AppliesToWeaponTypes & weaponBinding.WeaponUse) == weaponBinding.WeaponUse)
                            {
                                // Each handedness flag that is set adds its own required
                                // condition, and flags left false add none.
                                if (!effect.AppliesToOneHandedWeapons || (equippedWeapons.Count == 1 
                                    && !equippedWeapons.First().TwoHandedUse && equippedArmors.Count(a => (a.ItemValue as Armor).Type == Armor.ArmorType.Shield)==0))
                                {
                                    if (!effect.AppliesToTwoHandedWeapons || (equippedWeapons.Count == 1 && equippedWeapons.First().TwoHandedUse))
                                    {
                                        if (!effect.AppliesToDualWeapons || equippedWeapons.Count(w=>!w.TwoHandedUse) == 2)
                                        {
                                            // The comparison is strict, so a cap equal to the
                                            // summed armor power fails.
                                            return effect.RequiresMaxArmorPower == 0 || effect.RequiresMaxArmorPower > equippedArmors.Sum(a=>(a.ItemValue as Armor).Power);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    return false;
                }).Sum(e => e.AttackModifier);
            }
            return 0;
        }

        /// <summary>
        /// Applies the same filters as GetWeaponAttackModifier to DamageModifier, but has no armor
        /// power cap, so the dual-weapon test is the last check. A null or non-weapon binding
        /// returns 0.
        /// </summary>
        public int GetWeaponDamageModifier(ItemBinding weaponBinding, CharacterSheet characterSheet)
        {
            if (weaponBinding != null && weaponBinding.Type == ItemBinding.ItemType.Weapon)
            {
                var weapon = weaponBinding.ItemValue as Weapon;
                var equippedWeapons = characterSheet.Weapons.Where(w => w.Equipped).ToList();
                var equippedArmors = characterSheet.Armors.Where(a => a.Equipped).ToList();
                return Effects.Where(effect =>
                {
                    if (effect.DamageModifier != 0)
                    {
                        if (effect.AppliesToWeapons == null || effect.AppliesToWeapons.Count == 0 || effect.AppliesToWeapons.Contains(weapon.Id))
                        {
                            if (effect.AppliesToWeaponTypes == Weapon.WeaponType.Unknown
                                || (effect.AppliesToWeaponTypes & weaponBinding.WeaponUse) == weaponBinding.WeaponUse)
                            {
                                if (!effect.AppliesToOneHandedWeapons || (equippedWeapons.Count == 1 
                                    && !equippedWeapons.First().TwoHandedUse && equippedArmors.Count(a=>(a.ItemValue as Armor).Type == Armor.ArmorType.Shield)==0))
                                {
                                    if (!effect.AppliesToTwoHandedWeapons || (equippedWeapons.Count == 1 && equippedWeapons.First().TwoHandedUse))
                                    {
                                        return !effect.AppliesToDualWeapons || equippedWeapons.Count(w=>!w.TwoHandedUse) == 2;
                                    }
                                }
                            }
                        }
                    }
                    return false;
                }).Sum(e => e.DamageModifier);
            }
            return 0;
        }

        /// <summary>
        /// Sums WeaponSkillModifier over the effects whose flag for this ability and handedness is
        /// set. Only Strength and Dexterity have flags, so any other known ability yields 0, and
        /// Unknown yields 0 through the guard. For example, twoHanded true with Dexterity counts
        /// only effects with AppliesToWeaponSkill2HDexterity.
        /// </summary>
        public int GetWeaponSkillModifier(CharacterSheet.AbilityScore.AbilityScoreType ability, bool twoHanded)
        {
            if (ability != CharacterSheet.AbilityScore.AbilityScoreType.Unknown)
            {
                return Effects.Where(effect =>
                {
                    if (effect.WeaponSkillModifier != 0)
                    {
                        if ((twoHanded && ability == CharacterSheet.AbilityScore.AbilityScoreType.Strength && effect.AppliesToWeaponSkill2HStrength) ||
                            (twoHanded && ability == CharacterSheet.AbilityScore.AbilityScoreType.Dexterity && effect.AppliesToWeaponSkill2HDexterity) ||
                            (!twoHanded && ability == CharacterSheet.AbilityScore.AbilityScoreType.Strength && effect.AppliesToWeaponSkill1HStrength) ||
                            (!twoHanded && ability == CharacterSheet.AbilityScore.AbilityScoreType.Dexterity && effect.AppliesToWeaponSkill1HDexterity))
                        {
                            return true;
                        }
                    }
                    return false;
                }).Sum(e=>e.WeaponSkillModifier);
            }
            return 0;
        }

        /// <summary>
        /// Adds the matching effects once for each armor binding. An effect with AppliesToArmor and
        /// ArmorSkillModifier -1 therefore contributes -2 when base and upper armor are both
        /// passed. Shields and Unknown armor add nothing, and a null sequence returns 0.
        /// </summary>
        public int GetArmorSkillModifier(IEnumerable<ItemBinding> armorBindings)
        {
            if (armorBindings != null)
            {
                int armorSkillModifier = 0;
                foreach (var binding in armorBindings)
                {
                    // Every binding's ItemValue must be an Armor, because its Type is read inside
                    // the filter.
                    var armor = binding.ItemValue as Armor;
                    armorSkillModifier += Effects.Where(effect =>
                    {
                        if (effect.ArmorSkillModifier !=0)
                        {
                            return (effect.AppliesToArmor && armor.Type==Armor.ArmorType.BaseArmor)
                            || (effect.AppliesToArmor && armor.Type==Armor.ArmorType.UpperArmor);
                        }
                        return false;
                    }).Sum(e=>e.ArmorSkillModifier);
                }
                return armorSkillModifier;
            }
            return 0;
        }

        /// <summary>
        /// An effect counts in three cases: its type is Unknown and a known type is asked for; the
        /// types are equal; or the asked type is above Unknown and all of its bits lie in the
        /// effect's mask. Asking for Unknown therefore matches only effects whose type is also
        /// Unknown.
        /// </summary>
        public int GetMagicSkillModifier(Magic.MagicType type)
        {
            return Effects.Where(effect =>
            {
                if (effect.MagicSkillModifier != 0)
                {
                    if ((effect.AppliesToMagicType == Magic.MagicType.Unknown && type != Magic.MagicType.Unknown)
                        || type == effect.AppliesToMagicType
                        || (type > Magic.MagicType.Unknown && (effect.AppliesToMagicType&type) == type))
                    {
                        return true;
                    }
                }
                return false;
            }).Sum(e => e.MagicSkillModifier);
        }

        /// <summary>
        /// Sums InitiativeModifier over all effects with no conditions; effects that leave it at 0
        /// add nothing.
        /// </summary>
        public int GetIntiativeModifier()
        {
            return Effects.Sum(e => e.InitiativeModifier);
        }

        /// <summary>
        /// Unconditional sum of CarryingCapacityModifier, like the initiative total.
        /// </summary>
        public int GetCarryingCapacityModifier()
        {
            return Effects.Sum(e => e.CarryingCapacityModifier);
        }

        /// <summary>
        /// Leaves out effects marked AppliesToShields, and counts every other effect whatever its
        /// weapon or armor filters.
        /// </summary>
        public int GetPhysicalDamageReductionModifier()
        {
            return Effects.Where(er => !er.AppliesToShields && er.PhysicalDamageReductionModifier != 0).Sum(e => e.PhysicalDamageReductionModifier);
        }
        /// <summary>
        /// Same rule as the physical total, applied to MentalDamageReductionModifier.
        /// </summary>
        public int GetMentalDamageReductionModifier()
        {
            return Effects.Where(er => !er.AppliesToShields && er.MentalDamageReductionModifier != 0).Sum(e => e.MentalDamageReductionModifier);
        }
        /// <summary>
        /// Reads each effect's dictionary entry for this ability, and returns 0 for values not
        /// above Unknown. For example, effects with {Strength: 2} and {Strength: -1, Dexterity: 1}
        /// give 1 for Strength.
        /// </summary>
        public int GetAbilityScoreModifier(CharacterSheet.AbilityScore.AbilityScoreType abilityScore)
        {
            if (abilityScore > CharacterSheet.AbilityScore.AbilityScoreType.Unknown)
            {
                return Effects.Where(er => er.AbilityScoreModifiers != null && er.AbilityScoreModifiers.ContainsKey(abilityScore))
                    .Sum(e => e.AbilityScoreModifiers[abilityScore]);
            }
            return 0;
        }
        #region Private Fields
        string _name;
        string _description;
        CharacteristicType _type;
        CharacterSheet.AbilityScoreGroup.AbilityScoreGroupType _abilityGroupType;
        CharacterSheet.AbilityScore.AbilityScoreType _abilityType;
        bool _stacks;
        #endregion
    }

    /// <summary>
    /// Row that links a characteristic to a character sheet and an ability score id. Only the
    /// characteristic's id is stored, because the object itself is [Ignore].
    /// </summary>
    public class CharacteristicBinding : ExtendedMvxNavigatingObject
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// Derived from CharacteristicValue: it reads 0 when there is no value. Assigning an id
        /// when no value exists creates an empty Characteristic that holds only that id. That
        /// object has no name or effects until a full Characteristic is assigned.
        /// </summary>
        public int CharacteristicId
        {
            get { return CharacteristicValue==null ? 0 : CharacteristicValue.Id; }
            set
            {
                if (CharacteristicValue == null)
                {
                    CharacteristicValue = new Characteristic();
                }
                // When a value already exists, this overwrites the Id on that same Characteristic
                // object, so the change is also seen through any other reference to it.
                CharacteristicValue.Id = value;
            }
        }
        public int CharacterSheetId { get; set; }
        public int AbilityScoreId { get; set; }
        /// <summary>
        /// Source of CharacteristicId, which is why the setter raises both notifications.
        /// </summary>
        [Ignore]
        public Characteristic CharacteristicValue
        {
            get
            {
                return _characteristicValue;
            }
            set
            {
                _characteristicValue = value;
                RaisePropertyChanged(() => CharacteristicValue);
                RaisePropertyChanged(() => CharacteristicId);
            }
        }
        #region Private Fields
        Characteristic _characteristicValue;
        #endregion
        /// <summary>
        /// Parameterless form, as needed when SQLite builds instances from rows.
        /// </summary>
        public CharacteristicBinding() { }
        /// <summary>
        /// Goes through the CharacteristicId setter, so CharacteristicValue becomes a stub holding
        /// only the id. AbilityScoreId is set to 0.
        /// </summary>
        public CharacteristicBinding(int characteristicId, int characterSheetId)
        {
            CharacteristicId = characteristicId;
            CharacterSheetId = characterSheetId;
            AbilityScoreId = 0;
        }
        public CharacteristicBinding(int characteristicId, int characterSheetId, int abilityScoreId)
        {
            CharacteristicId = characteristicId;
            CharacterSheetId = characterSheetId;
            AbilityScoreId = abilityScoreId;
        }

        /// <summary>
        /// Keeps the given object, so CharacteristicId then reads its Id. AbilityScoreId is set to
        /// 0.
        /// </summary>
        public CharacteristicBinding(Characteristic characteristic, int characterSheetId)
        {
            CharacteristicValue = characteristic;
            CharacterSheetId = characterSheetId;
            AbilityScoreId = 0;
        }

        public CharacteristicBinding(Characteristic characteristic, int characterSheetId, int abilityScoreId)
        {
            CharacteristicValue = characteristic;
            CharacterSheetId = characterSheetId;
            AbilityScoreId = abilityScoreId;
        }
    }
}
