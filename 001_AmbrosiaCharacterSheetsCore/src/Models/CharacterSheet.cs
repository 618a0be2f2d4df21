/*
 * Holds one role-playing character sheet as a SQLite-mapped model that raises property-change
 * notifications, together with its nested ability score, ability score group and trauma types.
 * Plain properties hold stored values and user-entered offsets. Members marked [Ignore] are not
 * table columns: they are either child collections or values recomputed on every read from ability
 * scores, skills and talents, flaws and traumas, items and descent. Setters, and the handlers
 * wired by BindPropertyChangedListeners, raise notifications for every computed value that depends
 * on what changed. After loading, each AbilityScoreGroup needs its Parent set, and
 * BindPropertyChangedListeners must be called, before those values and notifications work.
 */
using MvvmCross.Core.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using AmbrosiaCharacterSheets.Core.ViewModels;
using AmbrosiaCharacterSheets.Core.Helpers;
using SQLite;
using static AmbrosiaCharacterSheets.Core.Models.Magic;
using AmbrosiaCharacterSheets.Core.Models;

namespace AmbrosiaCharacterSheets.Core.Models
{
	/// <summary>
	/// The sheet itself. Most stored integers are offsets the user adds on top of values derived
	/// from the sheet's contents. The derived totals are never cached, so each getter walks the
	/// groups and collections again.
	/// </summary>
	public class CharacterSheet:ExtendedMvxNavigatingObject
	{
		#region Character Sheet base members

		private string _name;
		private string _thumbnailPath;
		/// <summary>
		/// A new sheet starts at level 1, which makes CanPickTalents true until Level is raised.
		/// </summary>
		private int _level = 1;
		private int _karma = 0;
		/// <summary>
		/// A new sheet starts with a Soul of 7.
		/// </summary>
		private int _soul = 7;
		private int _age;
		private Descent _descent;
		private string _gender;
		private string _religion;
		private string _languages;
		private string _titles;
		private string _notes;
		private int _weaponSkill1HStrengthOffset;
		private int _weaponSkill1HDexterityOffset;
		private int _weaponSkill2HStrengthOffset;
		private int _weaponSkill2HDexterityOffset;
		private int _armorSkillOffset;
		private int _physicalDamageReductionOffset;
		private int _mentalDamageReductionOffset;
		private int _magicSkillOffset;
		private MagicSchoolType _magicTypeUsed;
		private int _carryingCapacityOffset;
		/// <summary>
		/// When false, CurrentCapacityUsed reports 0 whatever the items weigh.
		/// </summary>
		private bool _useCarryingCapacity = true;
		private int _arrowCount;
		/// <summary>
		/// The whole fortune in the smallest unit. The four *Original fields below hold it split
		/// into denominations of 1000, 100, 10 and 1.
		/// </summary>
		private long _treasure;
		/// <summary>
		/// Makes the denomination split in the Treasure setter happen only on the first assignment.
		/// </summary>
		private bool _treasureSet = false;
		private ExtendedObservableCollection<CharacteristicBinding> _flawsAndTraumas = new ExtendedObservableCollection<CharacteristicBinding>();
		private List<AbilityScoreGroup> _abilityScoreGroups = new List<AbilityScoreGroup>();
		private ExtendedObservableCollection<ItemBinding> _items = new ExtendedObservableCollection<ItemBinding>();
		private ExtendedObservableCollection<MagicBinding> _magic = new ExtendedObservableCollection<MagicBinding>();
		private ExtendedObservableCollection<CustomItem> _equipment = new ExtendedObservableCollection<CustomItem>();
		/// <summary>
		/// Count of the 1000-unit denomination exposed as Florin. Schellings, Braspennings and
		/// Corte follow as 100, 10 and 1.
		/// </summary>
		private long _florinOriginal;
		private long _schellingsOriginal;
		private long _braspenningsOriginal;
		private long _corteOriginal;

		/// <summary>
		/// Nested rows point back to this value through AbilityScoreGroup.CharacterSheetId.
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
		public string ThumbnailPath 
		{
			get
			{
				return _thumbnailPath;
			}
			set
			{
				_thumbnailPath = value;
				RaisePropertyChanged(() => ThumbnailPath);
			}
		}
		/// <summary>
		/// The stored link to the descent. The getter reports 0 while no descent is set.
		/// </summary>
		public int DescentId 
		{
			get
			{
				if (Descent == null)
					return 0;
				return Descent.Id;
			}
			set
			{
				// The new Descent carries only the Id, so its scores stay at defaults until a full
				// Descent is assigned. The Descent setter drops ids of 0 or below, so DescentId =
				// 0 keeps the previous descent but still raises both notifications.
				Descent = new Descent
				{ 
					Id = value
				};

				RaisePropertyChanged(() => DescentId);
				RaisePropertyChanged(() => DescentSelected);
			}
		}
		public int Level 
		{ 
			get 
			{
				return _level;
			} 
			set 
			{
				_level = value;
				RaisePropertyChanged(() => Level);
				RaisePropertyChanged(() => CanPickTalents);

				// Every group's pick budget adds Level - 1 extra picks, so each group is told to
				// recompute CanPickTalentsOrSkills.
				if (AbilityScoreGroups != null)
				{
					foreach(AbilityScoreGroup abg in AbilityScoreGroups)
					{
						abg.RaisePropertyChanged(() => abg.CanPickTalentsOrSkills);
					}
				}
			} 
		}

		public int Karma 
		{
			get
			{
				return _karma;
			}
			set
			{
				_karma = value;
				RaisePropertyChanged(() => Karma);
			}
		}
		public int Soul 
		{
			get
			{
				return _soul;
			}
			set
			{
				_soul = value;
				RaisePropertyChanged(() => Soul);
			}
		}
		public int Age 
		{
			get
			{
				return _age;
			}
			set
			{
				_age = value;
				RaisePropertyChanged(() => Age);
			}
		}
		public string Gender 
		{
			get
			{
				return _gender;
			}
			set
			{
				_gender = value;
				RaisePropertyChanged(() => Gender);
			}
		}
		public string Religion 
		{
			get
			{
				return _religion;
			}
			set
			{
				_religion = value;
				RaisePropertyChanged(() => Religion);
			}
		}
		public string Languages 
		{
			get
			{
				return _languages;
			}
			set
			{
				_languages = value;
				RaisePropertyChanged(() => Languages);
			}
		}
		public string Titles 
		{
			get
			{
				return _titles;
			}
			set
			{
				_titles = value;
				RaisePropertyChanged(() => Titles);
			}
		}
		public string Notes 
		{
			get
			{
				return _notes;
			}
			set
			{
				_notes = value;
				RaisePropertyChanged(() => Notes);
			}
		}
		/// <summary>
		/// Offsets are manual adjustments. Each offset setter also raises the total it feeds,
		/// because the total has no setter of its own that would notify.
		/// </summary>
		public int WeaponSkill1HStrengthOffset 
		{
			get
			{
				return _weaponSkill1HStrengthOffset;
			}
			set
			{
				_weaponSkill1HStrengthOffset = value;
				RaisePropertyChanged(() => WeaponSkill1HStrengthOffset);
				RaisePropertyChanged(() => WeaponSkill1HStrength);
			}
		}
		public int WeaponSkill1HDexterityOffset 
		{
			get
			{
				return _weaponSkill1HDexterityOffset;
			}
			set
			{
				_weaponSkill1HDexterityOffset = value;
				RaisePropertyChanged(() => WeaponSkill1HDexterityOffset);
				RaisePropertyChanged(() => WeaponSkill1HDexterity);
			}
		}
		public int WeaponSkill2HStrengthOffset 
		{
			get
			{
				return _weaponSkill2HStrengthOffset;
			}
			set
			{
				_weaponSkill2HStrengthOffset = value;
				RaisePropertyChanged(() => WeaponSkill2HStrengthOffset);
				RaisePropertyChanged(() => WeaponSkill2HStrength);
			}
		}
		public int WeaponSkill2HDexterityOffset 
		{
			get
			{
				return _weaponSkill2HDexterityOffset;
			}
			set
			{
				_weaponSkill2HDexterityOffset = value;
				RaisePropertyChanged(() => WeaponSkill2HDexterityOffset);
				RaisePropertyChanged(() => WeaponSkill2HDexterity);
			}
		}
		public int ArmorSkillOffset 
		{
			get
			{
				return _armorSkillOffset;
			}
			set
			{
				_armorSkillOffset = value;
				RaisePropertyChanged(() => ArmorSkillOffset);
				RaisePropertyChanged(() => ArmorSkill);
			}
		}
		public int PhysicalDamageReductionOffset 
		{
			get
			{
				return _physicalDamageReductionOffset;
			}
			set
			{
				_physicalDamageReductionOffset = value;
				RaisePropertyChanged(() => PhysicalDamageReductionOffset);
				RaisePropertyChanged(() => PhysicalDamageReductionTotal);
			}
		}
		public int MentalDamageReductionOffset 
		{
			get
			{
				return _mentalDamageReductionOffset;
			}
			set
			{
				_mentalDamageReductionOffset = value;
				RaisePropertyChanged(() => MentalDamageReductionOffset);
				RaisePropertyChanged(() => MentalDamageReductionTotal);
			}
		}
		public int MagicSkillOffset 
		{
			get
			{
				return _magicSkillOffset;
			}
			set
			{
				// One offset feeds the general and all three school-specific magic skills, so all
				// eight dependent values are raised.
				_magicSkillOffset = value;
				RaisePropertyChanged(() => MagicSkillOffset);
				RaisePropertyChanged(() => MagicSkillBonus);
				RaisePropertyChanged(() => EsotericMagicSkillBonus);
				RaisePropertyChanged(() => AgnosticMagicSkillBonus);
				RaisePropertyChanged(() => HieraticMagicSkillBonus);
				RaisePropertyChanged(() => MagicSkill);
				RaisePropertyChanged(() => EsotericMagicSkill);
				RaisePropertyChanged(() => AgnosticMagicSkill);
				RaisePropertyChanged(() => HieraticMagicSkill);
			}
		}
		public MagicSchoolType MagicTypeUsed 
		{
			get
			{
				return _magicTypeUsed;
			}
			set
			{
				_magicTypeUsed = value;
				RaisePropertyChanged(() => MagicTypeUsed);
			}
		}
		public int CarryingCapacityOffset 
		{
			get
			{
				return _carryingCapacityOffset;
			}
			set
			{
				_carryingCapacityOffset = value;
				RaisePropertyChanged(() => CarryingCapacityOffset);
				RaisePropertyChanged(() => CarryingCapacity);
			}
		}
		public bool UseCarryingCapacity 
		{
			get
			{
				return _useCarryingCapacity;
			}
			set
			{
				_useCarryingCapacity = value;
				RaisePropertyChanged(() => UseCarryingCapacity);
				RaisePropertyChanged(() => CarryingCapacity);
				RaisePropertyChanged(() => CurrentCapacityUsed);
			}
		}
		public int ArrowCount 
		{
			get
			{
				return _arrowCount;
			}
			set
			{
				_arrowCount = value;
				RaisePropertyChanged(() => ArrowCount);
				RaisePropertyChanged(() => ArrowCount);
			}
		}
		public long Treasure 
		{
			get 
			{
				return _treasure;
			}
			set 
			{ 
				// The first assignment, typically while loading, splits the amount by digits. For
				// example, 12345 gives Florin 12, Schellings 3, Braspennings 4 and Corte 5. Later
				// assignments leave those four counts as they are.
				_treasure = value;
				if (!_treasureSet)
				{
					_florinOriginal = _treasure / 1000;
					_schellingsOriginal = (_treasure % 1000) / 100;
					_braspenningsOriginal = (_treasure % 100) / 10;
					_corteOriginal = _treasure % 10;
					_treasureSet = true;
				}
				RaisePropertyChanged(() => Treasure);
			}
		}
		public DateTime Created { get; set; }
		public DateTime Modified { get; set; }
		[Ignore]
		public long Florin
		{
			get
			{
				return _florinOriginal;
			}
			set
			{
				// Adjusts Treasure by the change in count times the denomination's weight. Trace:
				// Treasure 12345 with Florin 12; setting Florin to 15 adds 3 * 1000, giving 15345.
				// The other three setters do the same with weights 100, 10 and 1.
				Treasure = Treasure + ((value - _florinOriginal) * 1000);
				_florinOriginal = value;
			}
		}
		[Ignore]
		public long Schellings 
		{
			get
			{
				return _schellingsOriginal;
			}
			set
			{
				// Trace: with Schellings 3, setting 5 adds 2 * 100 to Treasure.
				Treasure = Treasure + ((value - _schellingsOriginal) * 100);
				_schellingsOriginal = value;
			}
		}
		[Ignore]
		public long Braspennings 
		{
			get
			{
				return _braspenningsOriginal;
			}
			set
			{
				// Trace: with Braspennings 4, setting 1 subtracts 30 from Treasure.
				Treasure = Treasure + ((value - _braspenningsOriginal) * 10);
				_braspenningsOriginal = value;
			}
		}
		[Ignore]
		public long Corte 
		{
			get
			{
				return _corteOriginal;
			}
			set
			{
				// The Corte weight is 1, so the difference goes straight into Treasure.
				Treasure = Treasure + (value - _corteOriginal);
				_corteOriginal = value;
			}
		}
		[Ignore]
		public Descent Descent 
		{
			get
			{
				return _descent;
			}
			set
			{
				// Null values and values with an Id of 0 or below are ignored without
				// notification, so an existing descent can only be replaced, never cleared,
				// through this setter.
				if (value != null && value.Id > 0)
				{
					_descent = value;
					RaisePropertyChanged(() => Descent);
					RaisePropertyChanged(() => DescentSelected);

					// DescentScore feeds each group's TotalScore and pick budget, so both are
					// raised on every group.
					if (AbilityScoreGroups != null)
					{
						foreach(AbilityScoreGroup abg in AbilityScoreGroups)
						{
							abg.RaisePropertyChanged(() => abg.CanPickTalentsOrSkills);
							abg.RaisePropertyChanged(() => abg.TotalScore);
						}
					}
				}
			}
		}
		/// <summary>
		/// Not a table column. The groups are attached after loading, and each group's Parent must
		/// point back here.
		/// </summary>
		[Ignore]
		public List<AbilityScoreGroup> AbilityScoreGroups 
		{ 
			get 
			{ 
				return _abilityScoreGroups; 
			} 
			set 
			{ 
				_abilityScoreGroups = value; 
				RaisePropertyChanged(() => AbilityScoreGroups); 
			} 
		}
		[Ignore]
		public ExtendedObservableCollection<CharacteristicBinding> FlawsAndTraumas 
		{ 
			get 
			{ 
				return _flawsAndTraumas; 
			} 
			set 
			{
				_flawsAndTraumas = value; 
				RaisePropertyChanged(() => FlawsAndTraumas);
			} 
		}
		/// <summary>
		/// Sums the initiative modifier of every skill and talent in every ability score, then adds
		/// the totals of every Dexterity and Intuition score in any group. Flaws and traumas do not
		/// count here, and the result is 0 while AbilityScoreGroups is null.
		/// </summary>
		[Ignore]
		public int Initiative
		{
			get
			{
				if ( AbilityScoreGroups != null )
				{	
					// Example: skills and talents contributing +1 and +2, with Dexterity total 3
					// and Intuition total 2, give 3 + 5 = 8.
					int intTemp = AbilityScoreGroups.SelectMany(b => b.AbilityScores.SelectMany(c => c.SkillsAndTalents)).Sum(c => c.CharacteristicValue.GetIntiativeModifier()) +
								  AbilityScoreGroups.SelectMany(b => b.AbilityScores.Where(a => a.AbilityType == CharacterSheet.AbilityScore.AbilityScoreType.Dexterity || a.AbilityType == CharacterSheet.AbilityScore.AbilityScoreType.Intuition)).Sum(ab => ab.AbilityScoreTotal);
					return intTemp;
				}

				return 0;
			}
		}
		[Ignore]
		public ExtendedObservableCollection<ItemBinding> Items 
		{ 
			get 
			{ 
				return _items; 
			} 
			set 
			{ 
				_items = value; 
				RaisePropertyChanged(() => Items);
				RaisePropertyChanged(() => Weapons);
				RaisePropertyChanged(() => Armors);
				RaisePropertyChanged(() => ArmorSkill);
				RaisePropertyChanged(() => PhysicalDamageReductionTotal);
			} 
		}
		/// <summary>
		/// Filters items by the runtime type of ItemValue. The query is lazy, so each enumeration
		/// sees the collection's current contents.
		/// </summary>
		[Ignore]
		public IEnumerable<ItemBinding> Weapons
		{
			get
			{
				if (_items == null)
					return null;
				return _items.Where(i => i.ItemValue is Weapon);
			}
		}
		/// <summary>
		/// Same lazy filter for Armor items. Shields are included here and filtered out later where
		/// needed.
		/// </summary>
		[Ignore]
		public IEnumerable<ItemBinding> Armors
		{
			get
			{
				if (_items == null)
					return null;
				return _items.Where(i => i.ItemValue is Armor);
			}
		}

		[Ignore]
		public ExtendedObservableCollection<MagicBinding> Magic 
		{ 
			get
			{
				return _magic;
			}
			set
			{
				_magic = value;
				RaisePropertyChanged(() => Magic);
			}
		}
		/// <summary>
		/// Relies on Magic being non-null. Unlike Weapons and Armors, there is no null guard.
		/// </summary>
		[Ignore]
		public IEnumerable<MagicBinding> Spells
		{
			get
			{
				return this.Magic.Where(m => m.MagicValue.UseType == AmbrosiaCharacterSheets.Core.Models.Magic.MagicUseType.Spell);
			}
		}
		[Ignore]
		public IEnumerable<MagicBinding> Rituals
		{
			get
			{
				return this.Magic.Where(m => m.MagicValue.UseType == AmbrosiaCharacterSheets.Core.Models.Magic.MagicUseType.Ritual);
			}
		}
		/// <summary>
		/// The general magic bonus: modifiers for MagicType.Unknown summed over every skill and
		/// talent in every score plus every character-wide flaw and trauma.
		/// </summary>
		[Ignore]
		public int MagicSkillBonus
		{
			get
			{
				return AbilityScoreGroups.SelectMany(b => b.AbilityScores.SelectMany(c => c.SkillsAndTalents)).Sum(c => c.CharacteristicValue.GetMagicSkillModifier(AmbrosiaCharacterSheets.Core.Models.Magic.MagicType.Unknown)) +
					   FlawsAndTraumas.Sum(c => c.CharacteristicValue.GetMagicSkillModifier(AmbrosiaCharacterSheets.Core.Models.Magic.MagicType.Unknown));
			}
		}
		/// <summary>
		/// The offset is added after the bonus. The three school-specific skills follow the same
		/// pattern with their own bonus.
		/// </summary>
		[Ignore]
		public int MagicSkill
		{
			get
			{
				return MagicSkillBonus + MagicSkillOffset;
			}
		}
		/// <summary>
		/// Same summation as MagicSkillBonus but asks each characteristic for its Esoteric
		/// modifier. The Agnostic and Hieratic versions below differ only in the type passed.
		/// </summary>
		[Ignore]
		public int EsotericMagicSkillBonus
		{
			get
			{
				return AbilityScoreGroups.SelectMany(b => b.AbilityScores.SelectMany(c => c.SkillsAndTalents)).Sum(c => c.CharacteristicValue.GetMagicSkillModifier(AmbrosiaCharacterSheets.Core.Models.Magic.MagicType.Esoteric)) +
					   FlawsAndTraumas.Sum(c => c.CharacteristicValue.GetMagicSkillModifier(AmbrosiaCharacterSheets.Core.Models.Magic.MagicType.Esoteric));
			}
		}
		[Ignore]
		public int EsotericMagicSkill
		{
			get
			{
				return EsotericMagicSkillBonus + MagicSkillOffset;
			}
		}
		[Ignore]
		public int AgnosticMagicSkillBonus
		{
			get
			{
				return AbilityScoreGroups.SelectMany(b => b.AbilityScores.SelectMany(c => c.SkillsAndTalents)).Sum(c => c.CharacteristicValue.GetMagicSkillModifier(AmbrosiaCharacterSheets.Core.Models.Magic.MagicType.Agnostic)) +
					   FlawsAndTraumas.Sum(c => c.CharacteristicValue.GetMagicSkillModifier(AmbrosiaCharacterSheets.Core.Models.Magic.MagicType.Agnostic));
			}
		}
		[Ignore]
		public int AgnosticMagicSkill
		{
			get
			{
				return AgnosticMagicSkillBonus + MagicSkillOffset;
			}
		}
		[Ignore]
		public int HieraticMagicSkillBonus
		{
			get
			{
				return AbilityScoreGroups.SelectMany(b => b.AbilityScores.SelectMany(c => c.SkillsAndTalents)).Sum(c => c.CharacteristicValue.GetMagicSkillModifier(AmbrosiaCharacterSheets.Core.Models.Magic.MagicType.Hieratic)) +
					   FlawsAndTraumas.Sum(c => c.CharacteristicValue.GetMagicSkillModifier(AmbrosiaCharacterSheets.Core.Models.Magic.MagicType.Hieratic));
			}
		}
		[Ignore]
		public int HieraticMagicSkill
		{
			get
			{
				return HieraticMagicSkillBonus + MagicSkillOffset;
			}
		}
		/// <summary>
		/// The second argument to GetWeaponSkillModifier says whether the skill is two-handed. It
		/// is false here and true in the two 2H bonuses below.
		/// </summary>
		[Ignore]
		public int WeaponSkill1HStrengthSkillBonus
		{
			get
			{
				return AbilityScoreGroups.SelectMany(b => b.AbilityScores.SelectMany(c => c.SkillsAndTalents)).Sum(c => c.CharacteristicValue.GetWeaponSkillModifier(AbilityScore.AbilityScoreType.Strength, false)) +
					   FlawsAndTraumas.Sum(c => c.CharacteristicValue.GetWeaponSkillModifier(AbilityScore.AbilityScoreType.Strength, false));
			}
		}
		[Ignore]
		public int WeaponSkill1HDexteritySkillBonus
		{
			get
			{
				return AbilityScoreGroups.SelectMany(b => b.AbilityScores.SelectMany(c => c.SkillsAndTalents)).Sum(c => c.CharacteristicValue.GetWeaponSkillModifier(AbilityScore.AbilityScoreType.Dexterity, false)) +
					   FlawsAndTraumas.Sum(c => c.CharacteristicValue.GetWeaponSkillModifier(AbilityScore.AbilityScoreType.Dexterity, false));
			}
		}
		[Ignore]
		public int WeaponSkill2HStrengthSkillBonus
		{
			get
			{
				return AbilityScoreGroups.SelectMany(b => b.AbilityScores.SelectMany(c => c.SkillsAndTalents)).Sum(c => c.CharacteristicValue.GetWeaponSkillModifier(AbilityScore.AbilityScoreType.Strength, true)) +
					   FlawsAndTraumas.Sum(c => c.CharacteristicValue.GetWeaponSkillModifier(AbilityScore.AbilityScoreType.Strength, true));
			}
		}
		[Ignore]
		public int WeaponSkill2HDexteritySkillBonus
		{
			get
			{
				return AbilityScoreGroups.SelectMany(b => b.AbilityScores.SelectMany(c => c.SkillsAndTalents)).Sum(c => c.CharacteristicValue.GetWeaponSkillModifier(AbilityScore.AbilityScoreType.Dexterity, true)) +
					   FlawsAndTraumas.Sum(c => c.CharacteristicValue.GetWeaponSkillModifier(AbilityScore.AbilityScoreType.Dexterity, true));
			}
		}
		/// <summary>
		/// Offset plus characteristic bonus plus the Strength total from the Physical group. Both
		/// lookups must find a match, because their results are dereferenced directly.
		/// </summary>
		[Ignore]
		public int WeaponSkill1HStrength
		{
			get
			{
				return WeaponSkill1HStrengthOffset + WeaponSkill1HStrengthSkillBonus +
					   AbilityScoreGroups.FirstOrDefault(g => g.AbilityGroupType == AbilityScoreGroup.AbilityScoreGroupType.Physical).AbilityScores.FirstOrDefault(a => a.AbilityType == AbilityScore.AbilityScoreType.Strength).AbilityScoreTotal;
			}
		}
		[Ignore]
		public int WeaponSkill1HDexterity
		{
			get
			{
				return WeaponSkill1HDexterityOffset + WeaponSkill1HDexteritySkillBonus +
					   AbilityScoreGroups.FirstOrDefault(g => g.AbilityGroupType == AbilityScoreGroup.AbilityScoreGroupType.Physical).AbilityScores.FirstOrDefault(a => a.AbilityType == AbilityScore.AbilityScoreType.Dexterity).AbilityScoreTotal;
			}
		}
		[Ignore]
		public int WeaponSkill2HStrength
		{
			get
			{
				// Only the ability total is doubled, since * binds tighter than +. Example: offset
				// 1, bonus 2 and Strength 3 give 1 + 2 + 3*2 = 9.
				return WeaponSkill2HStrengthOffset + WeaponSkill2HStrengthSkillBonus +
					   AbilityScoreGroups.FirstOrDefault(g => g.AbilityGroupType == AbilityScoreGroup.AbilityScoreGroupType.Physical).AbilityScores.FirstOrDefault(a => a.AbilityType == AbilityScore.AbilityScoreType.Strength).AbilityScoreTotal * 2;
			}
		}
		[Ignore]
		public int WeaponSkill2HDexterity
		{
			get
			{
				return WeaponSkill2HDexterityOffset + WeaponSkill2HDexteritySkillBonus +
					   AbilityScoreGroups.FirstOrDefault(g => g.AbilityGroupType == AbilityScoreGroup.AbilityScoreGroupType.Physical).AbilityScores.FirstOrDefault(a => a.AbilityType == AbilityScore.AbilityScoreType.Dexterity).AbilityScoreTotal * 2;
			}
		}
		/// <summary>
		/// Passes only the equipped armors to each characteristic, so unequipped armor never
		/// changes the armor skill.
		/// </summary>
		[Ignore]
		public int ArmorSkillSkillBonus
		{
			get
			{
				return AbilityScoreGroups.SelectMany(b => b.AbilityScores.SelectMany(c => c.SkillsAndTalents)).Sum(c => c.CharacteristicValue.GetArmorSkillModifier(Armors.Where(a => a.Equipped))) +
					   FlawsAndTraumas.Sum(c => c.CharacteristicValue.GetArmorSkillModifier(Armors.Where(a => a.Equipped)));
			}
		}
		/// <summary>
		/// Uses the Physical group's Strength total, as the one-handed strength weapon skill does.
		/// </summary>
		[Ignore]
		public int ArmorSkill
		{
			get
			{
				return ArmorSkillOffset + ArmorSkillSkillBonus +
					   AbilityScoreGroups.FirstOrDefault(g => g.AbilityGroupType == AbilityScoreGroup.AbilityScoreGroupType.Physical).AbilityScores.FirstOrDefault(a => a.AbilityType == AbilityScore.AbilityScoreType.Strength).AbilityScoreTotal;
			}
		}
		/// <summary>
		/// Offset plus characteristic modifiers plus, for each equipped base or upper armor, its
		/// Power and its magic damage-reduction bonus. Shields add nothing here.
		/// </summary>
		[Ignore]
		public int PhysicalDamageReductionTotal
		{
			get
			{
				int characteristicBonus = AbilityScoreGroups.SelectMany(b => b.AbilityScores.SelectMany(c => c.SkillsAndTalents)).Sum(c => c.CharacteristicValue.GetPhysicalDamageReductionModifier()) +
										  FlawsAndTraumas.Sum(c => c.CharacteristicValue.GetPhysicalDamageReductionModifier());
				int armorBonus = 0;
				if (Armors != null)
				{
					// Example: equipped base armor with Power 3 and bonus 1, and upper armor with
					// Power 2, give an armorBonus of 6.
					armorBonus = Armors.Where(a => a.Equipped && ((a.ItemValue as Armor).Type == Armor.ArmorType.BaseArmor || (a.ItemValue as Armor).Type == Armor.ArmorType.UpperArmor))
									   .Sum(at => (at.ItemValue as Armor).Power + at.MagicBonusDamageReduction);
				}
				return PhysicalDamageReductionOffset + characteristicBonus + armorBonus;
			}
			// The assigned value is discarded. Assigning any number only raises a change
			// notification so bound views re-read the computed total.
			set
			{
				RaisePropertyChanged(() => PhysicalDamageReductionTotal);
			}
		}
		/// <summary>
		/// There is no armor term, only the offset and characteristic modifiers. The setter, like
		/// the physical one, just raises a notification.
		/// </summary>
		[Ignore]
		public int MentalDamageReductionTotal
		{
			get
			{
				int characteristicBonus = AbilityScoreGroups.SelectMany(b => b.AbilityScores.SelectMany(c => c.SkillsAndTalents)).Sum(c => c.CharacteristicValue.GetMentalDamageReductionModifier()) +
										  FlawsAndTraumas.Sum(c => c.CharacteristicValue.GetMentalDamageReductionModifier());
				return MentalDamageReductionOffset + characteristicBonus;
			}
			set
			{
				RaisePropertyChanged(() => MentalDamageReductionTotal);
			}
		}
		/// <summary>
		/// Base of 10 plus characteristic modifiers plus the Physical group's Strength total plus
		/// the offset. Example: Strength 4, modifiers +1 and offset 0 give 15.
		/// </summary>
		[Ignore]
		public int CarryingCapacity
		{
			get
			{
				int characteristicBonus = AbilityScoreGroups.SelectMany(b => b.AbilityScores.SelectMany(c => c.SkillsAndTalents)).Sum(c => c.CharacteristicValue.GetCarryingCapacityModifier()) +
										  FlawsAndTraumas.Sum(c => c.CharacteristicValue.GetCarryingCapacityModifier());
				return 10 + characteristicBonus +
					   AbilityScoreGroups.FirstOrDefault(g => g.AbilityGroupType == AbilityScoreGroup.AbilityScoreGroupType.Physical).AbilityScores.FirstOrDefault(a => a.AbilityType == AbilityScore.AbilityScoreType.Strength).AbilityScoreTotal +
					   CarryingCapacityOffset;
			}
		}
		/// <summary>
		/// The sum of every item's CarryWeight, equipped or not, but only while UseCarryingCapacity
		/// is on and Items exists.
		/// </summary>
		[Ignore]
		public int CurrentCapacityUsed
		{
			get
			{
				if (UseCarryingCapacity && Items != null)
					return Items.Sum(i => i.CarryWeight);
				return 0;
			}
		}
		[Ignore]
		public bool DescentSelected
		{
			get
			{
				// Uses the same Id > 0 rule as the Descent setter, so the rejected ids can never
				// make this true.
				return Descent != null && Descent.Id > 0;
			}
		}
		[Ignore]
		public bool FlawsPicked
		{
			get
			{
				// True once at least one character-wide characteristic of type Flaw exists.
				// Traumas in the same collection do not count.
				return FlawsAndTraumas.Count(f => f.CharacteristicValue.Type == Characteristic.CharacteristicType.Flaw) > 0;
			}
		}
		[Ignore]
		public bool CanSelectDescent
		{
			get
			{
				// Descent can be chosen only while no ability score holds any skill or talent,
				// because descent scores set each group's pick budget.
				return AbilityScoreGroups.SelectMany(g => g.AbilityScores).Sum(a => a.AbilityScoreSkillsTalents) == 0;
			}
		}
		[Ignore]
		public bool CanIncreaseLevel
		{
			get
			{
				// A level can be gained only after a flaw has been picked and no group has picks
				// left.
				if (FlawsPicked)
					return AbilityScoreGroups.Count(g => g.CanPickTalentsOrSkills) == 0;
				return false;
			}
		}
		[Ignore]
		public bool CanPickTalents
		{
			get
			{
				// Talents are offered only at level 1. The Level setter raises this property.
				return Level == 1;
			}
		}
		[Ignore]
		public ExtendedObservableCollection<CustomItem> Equipment
		{
			get
			{
				return _equipment;
			}
			set
			{
				_equipment = value;
				RaisePropertyChanged(() => Equipment);
			}
		}
		#endregion

		/// <summary>
		/// All fields keep their initializer values. The stored properties are filled in
		/// afterwards, by the SQLite mapper or by callers.
		/// </summary>
		public CharacterSheet()
		{
		}
		/// <summary>
		/// Subscribes this sheet, and each group through its own method, to change events on the
		/// collections and scores present at call time. Collections assigned later through setters
		/// are not subscribed, and each call adds another set of handlers. Call it once, after
		/// groups, items, flaws and magic are in place.
		/// </summary>
		public void BindPropertyChangedListeners()
		{
			if (AbilityScoreGroups != null)
			{
				foreach(var group in AbilityScoreGroups)
				{
					group.BindPropertyChangedListeners();
					foreach(var score in group.AbilityScores)
					{
						// Any property change on a score can move Strength, Dexterity or Intuition
						// totals, so every total derived from scores, skills and talents is
						// re-raised.
						score.PropertyChanged += (a, b) => {
							RaisePropertyChanged(() => Initiative);
							RaisePropertyChanged(() => WeaponSkill1HStrengthSkillBonus);
							RaisePropertyChanged(() => WeaponSkill1HDexteritySkillBonus);
							RaisePropertyChanged(() => WeaponSkill2HStrengthSkillBonus);
							RaisePropertyChanged(() => WeaponSkill2HDexteritySkillBonus);
							RaisePropertyChanged(() => WeaponSkill1HStrength);
							RaisePropertyChanged(() => WeaponSkill1HDexterity);
							RaisePropertyChanged(() => WeaponSkill2HStrength);
							RaisePropertyChanged(() => WeaponSkill2HDexterity);
							RaisePropertyChanged(() => ArmorSkillSkillBonus);
							RaisePropertyChanged(() => ArmorSkill);
							RaisePropertyChanged(() => MagicSkillBonus);
							RaisePropertyChanged(() => EsotericMagicSkillBonus);
							RaisePropertyChanged(() => AgnosticMagicSkillBonus);
							RaisePropertyChanged(() => HieraticMagicSkillBonus);
							RaisePropertyChanged(() => MagicSkill);
							RaisePropertyChanged(() => EsotericMagicSkill);
							RaisePropertyChanged(() => AgnosticMagicSkill);
							RaisePropertyChanged(() => HieraticMagicSkill);
							RaisePropertyChanged(() => PhysicalDamageReductionTotal);
							RaisePropertyChanged(() => MentalDamageReductionTotal);
							RaisePropertyChanged(() => CarryingCapacity);
							RaisePropertyChanged(() => CurrentCapacityUsed);
						};

						// Adding or removing a skill or talent changes whether descent may still
						// be picked and whether all picks are used.
						score.SkillsAndTalents.CollectionChanged += (sender, e) => {
							RaisePropertyChanged(() => CanSelectDescent);
							RaisePropertyChanged(() => CanIncreaseLevel);
						};
					}
				}
			}

			if (Items != null)
			{
				// Item changes affect the weapon and armor views, armor skill, damage reduction
				// and carried weight.
				Items.CollectionChanged += (sender, e) => {
					RaisePropertyChanged(() => Weapons);
					RaisePropertyChanged(() => Armors);
					RaisePropertyChanged(() => ArmorSkill);
					RaisePropertyChanged(() => PhysicalDamageReductionTotal);
					RaisePropertyChanged(() => CurrentCapacityUsed);
				};
			}

			// No null check here, so FlawsAndTraumas must be non-null when this method runs. Flaw
			// changes move each group's flaw count, its TotalScore and its pick budget.
			this.FlawsAndTraumas.CollectionChanged += (a, b) => {
				RaisePropertyChanged(() => FlawsPicked);
				RaisePropertyChanged(() => CanIncreaseLevel);
				RaisePropertyChanged(() => MagicSkillBonus);
				if (AbilityScoreGroups != null)
				{
					foreach(var group in AbilityScoreGroups)
					{
						group.RaisePropertyChanged(() => group.CanPickTalentsOrSkills);
						group.RaisePropertyChanged(() => group.TotalScore);
						RaisePropertyChanged(() => PhysicalDamageReductionTotal);
						RaisePropertyChanged(() => MentalDamageReductionTotal);
					}
				}
			};

			if (Magic != null)
			{
				Magic.CollectionChanged += (a, b) => {
					RaisePropertyChanged(() => Spells);
					RaisePropertyChanged(() => Rituals);
				};
			}
		}

		/// <summary>
		/// Counts hands taken by equipped gear: 1 per one-handed weapon, 2 per weapon used
		/// two-handed, and 1 per shield. Example: one one-handed weapon plus one shield gives 2,
		/// and a two-handed weapon alone also gives 2.
		/// </summary>
		public int CountHandsUsed()
		{
			int count = Weapons.Where(w => w.Equipped && !w.TwoHandedUse).Count();
			int count2 = Weapons.Where(w => w.Equipped && w.TwoHandedUse).Count() * 2;
			int count3 = Armors.Where(a => a.Equipped && ((a.ItemValue as Armor).Type == Armor.ArmorType.Shield)).Count();
			return count + count2 + count3;
		}
		/// <summary>
		/// One ability, such as Strength, inside a group. Its total is a stored offset plus the
		/// number of skills and talents attached to it.
		/// </summary>
		public class AbilityScore:ExtendedMvxNavigatingObject
		{
			private int _abilityScoreOffset;
			private AbilityScoreType _abilityType;
			private ExtendedObservableCollection<CharacteristicBinding> _flawsAndTraumas = new ExtendedObservableCollection<CharacteristicBinding>();
			private ExtendedObservableCollection<CharacteristicBinding> _skillsAndTalents = new ExtendedObservableCollection<CharacteristicBinding>();

			[PrimaryKey, AutoIncrement]
			public int Id { get; set; }
			/// <summary>
			/// Links the score row to its AbilityScoreGroup row.
			/// </summary>
			public int GroupId { get; set; }
			public AbilityScoreType AbilityType 
			{
				get
				{
					return _abilityType;
				}
				set 
				{
					_abilityType = value;
					RaisePropertyChanged(() => AbilityType);
				}
			}
			/// <summary>
			/// The base value of the ability. Raising AbilityScoreTotal here keeps bound totals
			/// current.
			/// </summary>
			public int AbilityScoreOffset 
			{
				get
				{
					return _abilityScoreOffset;
				}
				set
				{
					_abilityScoreOffset = value;
					RaisePropertyChanged(() => AbilityScoreOffset);
					RaisePropertyChanged(() => AbilityScoreTotal);
				}
			}
			/// <summary>
			/// Only collections assigned through this setter get Characteristics_CollectionChanged.
			/// The collection created by the field initializer does not, so those notifications
			/// come from the group and sheet listeners instead.
			/// </summary>
			[Ignore]
			public ExtendedObservableCollection<CharacteristicBinding> SkillsAndTalents 
			{
				get
				{
					return _skillsAndTalents;
				}
				set
				{
					_skillsAndTalents = value;
					RaisePropertyChanged(() => SkillsAndTalents);
					if (_skillsAndTalents != null)
					{
						SkillsAndTalents.CollectionChanged += Characteristics_CollectionChanged;
					}
				}
			}
			/// <summary>
			/// Changes here re-raise AbilityScoreTotal, although the total itself counts only
			/// SkillsAndTalents.
			/// </summary>
			[Ignore]
			public ExtendedObservableCollection<CharacteristicBinding> FlawsAndTraumas 
			{
				get
				{
					return _flawsAndTraumas;
				}
				set
				{
					_flawsAndTraumas = value;
					RaisePropertyChanged(() => FlawsAndTraumas);
					if (_flawsAndTraumas != null)
					{
						FlawsAndTraumas.CollectionChanged += Characteristics_CollectionChanged;
					}
				}
			}

			/// <summary>
			/// Shared by both collections: any add, remove or reset re-raises the total.
			/// </summary>
			private void Characteristics_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
			{
				RaisePropertyChanged(() => AbilityScoreTotal);
			}
			/// <summary>
			/// Counts only entries whose type is Skill or Talent. Other characteristic types in the
			/// same collection are left out.
			/// </summary>
			[Ignore]
			public int AbilityScoreSkillsTalents
			{
				get
				{
					if (SkillsAndTalents == null)
						return 0;
					return SkillsAndTalents.Where(c => c.CharacteristicValue.Type == Characteristic.CharacteristicType.Skill || c.CharacteristicValue.Type == Characteristic.CharacteristicType.Talent).Count();
				}
			}

			[Ignore]
			public int AbilityScoreTotal 
			{
				// Example: offset 2 with one skill and one talent gives 4.
				get 
				{
					return _abilityScoreOffset + AbilityScoreSkillsTalents;
				}
			}

			/// <summary>
			/// Values are distinct powers of two.
			/// </summary>
			public enum AbilityScoreType
			{
				Unknown = 0,
				Strength = 1,
				Dexterity = 2,
				Knowledge = 4,
				Intuition = 8,
				Charisma = 16,
				Appearance = 32
			}
		}
		/// <summary>
		/// Groups ability scores into Physical, Mental or Social. It works out the group's score
		/// and whether more skills or talents may be picked, drawing on the parent sheet's descent,
		/// flaws and level.
		/// </summary>
		public class AbilityScoreGroup:ExtendedMvxNavigatingObject
		{
			private List<AbilityScore> _abilityScores = new List<AbilityScore>();
			private List<Trauma> _traumas = new List<Trauma>();
			private AbilityScoreGroupType _abilityGroupType;
			/// <summary>
			/// Set only through Parent. TotalFlaws, DescentScore, TotalScore and
			/// CanPickTalentsOrSkills dereference it without a check.
			/// </summary>
			private CharacterSheet _parent;

			[PrimaryKey, AutoIncrement]
			public int Id { get; set; }
			/// <summary>
			/// Links the group row to its CharacterSheet row.
			/// </summary>
			public int CharacterSheetId {get;set;}
			public AbilityScoreGroupType AbilityGroupType 
			{
				get
				{
					return _abilityGroupType;
				}
				set
				{
					_abilityGroupType = value;
					RaisePropertyChanged(() => AbilityGroupType);
				}
			}
			/// <summary>
			/// Counts the parent's character-wide flaws assigned to this group's type. Traumas are
			/// not counted.
			/// </summary>
			[Ignore]public int TotalFlaws
			{
				get
				{
					return _parent.FlawsAndTraumas.Count(c => c.CharacteristicValue.AbilityGroupType == this.AbilityGroupType && c.CharacteristicValue.Type == Characteristic.CharacteristicType.Flaw);
				}
			}
			/// <summary>
			/// The descent's score for this group's type. It is 0 for Unknown or when no descent is
			/// set.
			/// </summary>
			[Ignore]public int DescentScore
			{
				get
				{
					if (_parent.Descent != null)
					{
						switch(this.AbilityGroupType)
						{
							case AbilityScoreGroupType.Physical: return _parent.Descent.PhysicalScore;
							case AbilityScoreGroupType.Mental: return _parent.Descent.MentalScore;
							case AbilityScoreGroupType.Social: return _parent.Descent.SocialScore; 
						}
					}
					return 0;
				}
			}
			[Ignore]public int TotalScore
			{
				get
				{
					int intScore = AbilityScores.Sum(a => a.AbilityScoreTotal);
					// When descent minus flaws is 0 or more, the larger of that and the summed
					// ability totals is returned. Example: descent 3 and 1 flaw give 2; summed
					// totals of 1 still give 2. When flaws exceed descent, the sum minus 1 is
					// returned, or -1 if the sum is 0. Example: descent 1, 2 flaws and a sum of 3
					// give 2.
					if ((this.DescentScore - this.TotalFlaws) > -1)
						return Math.Max(intScore, (this.DescentScore - this.TotalFlaws));
					return (intScore > 0) ? (intScore - 1) : -1;
				}
			}
			[Ignore]public int TotalPenalties
			{
				get
				{
					// Each trauma contributes its checked-box count times its penalty.
					return Traumas.Sum(t => t.TotalPenalty);
				}
			}
			[Ignore]
			public List<AbilityScore> AbilityScores 
			{ 
				get
				{
					return _abilityScores;
				}
				set
				{
					_abilityScores = value;
					RaisePropertyChanged(() => AbilityScores);
				}
			}
			/// <summary>
			/// Has no initializer, so TotalPenalties needs a list assigned before it is read. The
			/// listener method skips a null list.
			/// </summary>
			[Ignore]
			public List<Trauma> Traumas { get; set; }
			/// <summary>
			/// Decides whether this group may take another skill or talent by comparing used picks
			/// against the group's own score and the whole sheet's budget.
			/// </summary>
			[Ignore]public bool CanPickTalentsOrSkills
			{
				get
				{
					switch(AbilityGroupType)
					{
						case AbilityScoreGroupType.Physical: 
							// Any flaw or trauma with an effect that blocks this group's
							// characteristics closes the group before any counting. The Mental and
							// Social cases do the same with their own flags.
							if (_parent.FlawsAndTraumas.Sum(f => f.CharacteristicValue.Effects.Count(e => e.PreventsFysicalCharacteristics)) > 0)
								return false;
							break;
						case AbilityScoreGroupType.Mental: 
							if (_parent.FlawsAndTraumas.Sum(f => f.CharacteristicValue.Effects.Count(e => e.PreventsMentalCharacteristics)) > 0)
								return false;
							break;
						case AbilityScoreGroupType.Social: 
							if (_parent.FlawsAndTraumas.Sum(f => f.CharacteristicValue.Effects.Count(e => e.PreventsSocialCharacteristics)) > 0)
								return false;
							break;
					}

					// Counts every entry in this group's SkillsAndTalents, whatever its type, and
					// then every entry across all groups.
					int TotalCharacteristicsUsed = AbilityScores.SelectMany(s => s.SkillsAndTalents).Count();
					int AllCharacteristicsUsed = _parent.AbilityScoreGroups.SelectMany(g => g.AbilityScores).SelectMany(s => s.SkillsAndTalents).Count();
					// The sum of all groups' flaw counts, character-wide.
					int HighestFlawCount = _parent.AbilityScoreGroups.Sum(g => g.TotalFlaws);
					int RealScore = (this.DescentScore - this.TotalFlaws);
					// Total budget: descent scores floored at 0, minus all flaws, plus one back
					// for each flaw beyond the first. Example: descents 3, 3 and 2 with 2 flaws
					// give 8 - 2 + 1 = 7.
					int AvailableScore = _parent.AbilityScoreGroups.Sum(g => Math.Max(0, g.DescentScore)) - _parent.AbilityScoreGroups.Sum(g => g.TotalFlaws) + Math.Max(0, HighestFlawCount - 1);
					// The sum of descent minus flaws over groups where that goes negative. It is 0
					// or negative, so adding it to the used counts lowers them.
					int FlawRemainder = _parent.AbilityScoreGroups.Where(g => (g.DescentScore - g.TotalFlaws) < 0).Sum(g => (g.DescentScore - g.TotalFlaws));

					// Main rule: the group still has room under its own score, and the sheet still
					// has room under its budget plus one extra pick per level above 1. Example:
					// level 1, descents 3, 3 and 2, no flaws, 1 pick here and 4 in total: 3 > 1
					// and 8 > 4, so true.
					if (RealScore > (TotalCharacteristicsUsed + FlawRemainder) && (AvailableScore + _parent.Level - 1) > (AllCharacteristicsUsed + FlawRemainder))
						return true;
					// At level 1 with exactly two flaws, the group may go one pick past its own
					// score, as long as the sheet budget still allows.
					if (_parent.Level == 1 && HighestFlawCount == 2 && RealScore + 1 > (TotalCharacteristicsUsed + FlawRemainder) && (AvailableScore + _parent.Level - 1) > (AllCharacteristicsUsed + FlawRemainder))
						return true;
					// Above level 1 only the sheet-wide budget is checked, so picks may go to any
					// group not blocked by an effect.
					if (_parent.Level > 1 &&  (AvailableScore + _parent.Level - 1) > (AllCharacteristicsUsed + FlawRemainder))
						return true;
					return false;
				}
			}
			/// <summary>
			/// Write-only. It must be assigned after loading, before any parent-dependent getter is
			/// read.
			/// </summary>
			[Ignore]
			public CharacterSheet Parent        
			{
				set
				{
					RaisePropertyChanged("Parent");
					_parent = value;
				}
			}
			/// <summary>
			/// Excluded from both SQLite columns and JSON output. It is Unknown when there is no
			/// parent or descent.
			/// </summary>
			[Ignore, Newtonsoft.Json.JsonIgnore]
			public Descent.RaceType RaceType
			{
				get
				{
					if (_parent != null && _parent.Descent != null)
						return _parent.Descent.Race;
					return Descent.RaceType.Unknown;
				}
			}

			/// <summary>
			/// Values are distinct powers of two, in the same style as AbilityScoreType.
			/// </summary>
			public enum AbilityScoreGroupType
			{
				Unknown = 0,
				Physical = 1,
				Mental = 2,
				Social = 4
			}

			/// <summary>
			/// Wires score and trauma changes to this group's TotalScore, TotalPenalties and
			/// CanPickTalentsOrSkills. Like the sheet's method, each call adds handlers again and
			/// covers only the current lists.
			/// </summary>
			public void BindPropertyChangedListeners()
			{
				if (AbilityScores != null)
				{
					foreach(var score in AbilityScores)
					{
						score.PropertyChanged += (a, b) => {
							RaisePropertyChanged(() => TotalScore);
							RaisePropertyChanged(() => CanPickTalentsOrSkills);
						};
						// Relies on each score's SkillsAndTalents being non-null.
						score.SkillsAndTalents.CollectionChanged += (a, b) => {
							RaisePropertyChanged(() => TotalScore);
							RaisePropertyChanged(() => CanPickTalentsOrSkills);
						};
					}
				}
				if (Traumas != null)
				{
					foreach(var trauma in Traumas)
					{
						trauma.PropertyChanged += (a, b) => {
							RaisePropertyChanged(() => TotalPenalties);
							RaisePropertyChanged(() => CanPickTalentsOrSkills);
						};
					}
				}
			}
		}
		/// <summary>
		/// A trauma row with up to ten checkboxes. Its penalty is applied once per checked box.
		/// </summary>
		public class Trauma:ExtendedMvxNavigatingObject
		{
			[PrimaryKey, AutoIncrement]
			public int Id { get; set; }
			/// <summary>
			/// Links the trauma to its ability score group.
			/// </summary>
			public int GroupId { get; set; }
			private string _name;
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
			/// <summary>
			/// The penalty per checked box. Changing it re-raises TotalPenalty, because every
			/// checked box scales with it.
			/// </summary>
			private int _penalty;
			public int Penalty 
			{
				get
				{
					return _penalty;
				}
				set
				{
					_penalty = value;
					RaisePropertyChanged(() => Penalty);
					RaisePropertyChanged(() => TotalPenalty);
				}
			}
			private bool _value1;
			public bool Value1 
			{
				get
				{
					return _value1;
				}
				set
				{
					// Notifies only on an actual change, so assigning the same value again raises
					// nothing. The other nine boxes behave the same way.
					if (_value1 != value)
					{
						_value1 = value;
						RaisePropertyChanged(() => Value1);
						RaisePropertyChanged(() => TotalPenalty);
					}
				}
			}
			private bool _value2;
			public bool Value2 
			{
				get
				{
					return _value2;
				}
				set
				{
					if (_value2 != value)
					{
						_value2 = value;
						RaisePropertyChanged(() => Value2);
						RaisePropertyChanged(() => TotalPenalty);
					}
				}
			}
			private bool _value3;
			public bool Value3 
			{
				get
				{
					return _value3;
				}
				set
				{
					if (_value3 != value)
					{
						_value3 = value;
						RaisePropertyChanged(() => Value3);
						RaisePropertyChanged(() => TotalPenalty);
					}
				}
			}
			private bool _value4;
			public bool Value4 
			{
				get
				{
					return _value4;
				}
				set
				{
					if (_value4 != value)
					{
						_value4 = value;
						RaisePropertyChanged(() => Value4);
						RaisePropertyChanged(() => TotalPenalty);
					}
				}
			}
			private bool _value5;
			public bool Value5 
			{
				get
				{
					return _value5;
				}
				set
				{
					if (_value5 != value)
					{
						_value5 = value;
						RaisePropertyChanged(() => Value5);
						RaisePropertyChanged(() => TotalPenalty);
					}
				}
			}
			private bool _value6;
			public bool Value6 
			{
				get
				{
					return _value6;
				}
				set
				{
					if (_value6 != value)
					{
						_value6 = value;
						RaisePropertyChanged(() => Value6);
						RaisePropertyChanged(() => TotalPenalty);
					}
				}
			}
			private bool _value7;
			public bool Value7 
			{
				get
				{
					return _value7;
				}
				set
				{
					if (_value7 != value)
					{
						_value7 = value;
						RaisePropertyChanged(() => Value7);
						RaisePropertyChanged(() => TotalPenalty);
					}
				}
			}
			private bool _value8;
			public bool Value8 
			{
				get
				{
					return _value8;
				}
				set
				{
					if (_value8 != value)
					{
						_value8 = value;
						RaisePropertyChanged(() => Value8);
						RaisePropertyChanged(() => TotalPenalty);
					}
				}
			}
			private bool _value9;
			public bool Value9 
			{
				get
				{
					return _value9;
				}
				set
				{
					if (_value9 != value)
					{
						_value9 = value;
						RaisePropertyChanged(() => Value9);
						RaisePropertyChanged(() => TotalPenalty);
					}
				}
			}
			private bool _value10;
			public bool Value10 
			{
				get
				{
					return _value10;
				}
				set
				{
					if (_value10 != value)
					{
						_value10 = value;
						RaisePropertyChanged(() => Value10);
						RaisePropertyChanged(() => TotalPenalty);
					}
				}
			}
			public int TotalPenalty
			{
				get
				{
					// Each checked box converts to 1, and the count is multiplied by the penalty.
					// Example: three boxes checked with Penalty 2 give 6; with no boxes checked
					// the result is 0 whatever the penalty.
					return (((Convert.ToInt32(_value1) + Convert.ToInt32(_value2) + Convert.ToInt32(_value3) + Convert.ToInt32(_value4) + Convert.ToInt32(_value5) + Convert.ToInt32(_value6) + Convert.ToInt32(_value7) + Convert.ToInt32(_value8) + Convert.ToInt32(_value9) + Convert.ToInt32(_value10))) * _penalty);
				}
			}
		}
	}
}
