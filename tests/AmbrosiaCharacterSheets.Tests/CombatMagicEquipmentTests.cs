/*
 * Drives the app process through the combat, magic and equipment tabs of a newly opened sheet and
 * checks the printed screens. It then reads stored rows straight from the device's database file.
 * Each test sends one semicolon-separated script through Run, which puts the opening of a new
 * sheet in front of it, and picks screens by action position. xUnit builds a new instance per
 * test, so each test gets its own Device and so its own files folder.
 */
using System.Linq;
using AmbrosiaCharacterSheets.Core.Models;
using Xunit;

namespace AmbrosiaCharacterSheets.Tests
{
    public class CombatMagicEquipmentTests
    {
        private readonly Device _device = new Device();

        /// <summary>
        /// The screens after the actions that follow the opening of a new sheet, from 1.
        /// </summary>
        private string[] Run(string actions)
        {
            // Skip(5) drops the opening's screens, so screens[n] follows the nth action of actions
            // and screens[0] is the screen shown just before the first. In the first test,
            // screens[3] follows the third action, tap WeaponSkill1HStrength, and shows the
            // Strength skill screen.
            return _device.Run(SheetTests.OpenNewSheet + actions).Skip(5).ToArray();
        }

        [Fact]
        public void SkillScreensChangeTheirTotalsAndTheTabFollowsTheSheet()
        {
            // Positions: 3 opens 1H Strength, 4 types its offset, 6 opens 2H Dexterity, 8 opens 2H
            // Strength, 10 opens 1H Dexterity, 12 opens armour skill, 13 types its offset, and 23
            // returns to tab 3 after two characteristics are added on tab 1.
            var screens = Run("item DescentSpinner 0;tab 3;tap WeaponSkill1HStrength;type WeaponSkillOffset 2;tap GoBackButton;tap WeaponSkill2HDexterity;tap GoBackButton;" +
                "tap WeaponSkill2HStrength;tap GoBackButton;tap WeaponSkill1HDexterity;tap GoBackButton;tap ArmorSkill;type ArmorSkillOffset 1;tap GoBackButton;" +
                "tab 1;tap AddSecondaryStatBinding2;item CharacteristicSpinner 1;tap AddCharacteristicButton;tap MentalGroupButton;tap AddSecondaryStatBinding2;" +
                "item CharacteristicSpinner 0;tap AddCharacteristicButton;tab 3");

            Assert.Contains("WeaponSkillAbilityName TextView \"Strength\"", screens[3]);
            Assert.Contains("WeaponSkillTotal TextView \"2\"", screens[4]);
            Assert.Contains("WeaponSkill1HStrength TextView \"2\"", screens[5]);
            Assert.Contains("WeaponSkillAbilityName TextView \"Dexterity x2\"", screens[6]);
            Assert.Contains("WeaponSkillAbilityName TextView \"Strength x2\"", screens[8]);
            Assert.Contains("WeaponSkillAbilityName TextView \"Dexterity\"", screens[10]);
            Assert.Contains("== SetArmorSkillView: Armour skill", screens[12]);
            Assert.Contains("ArmorSkillTotal TextView \"1\"", screens[13]);
            Assert.Contains("ArmorSkill TextView \"1\"", screens[14]);
            // Only the last screen carries the characteristics added on tab 1: initiative 3,
            // mental reduction 1 and 1H Dexterity at 2.
            Assert.Contains("Initiative TextView \"3\"", screens[23]);
            Assert.Contains("MentalDamageReductionTotal TextView \"1\"", screens[23]);
            Assert.Contains("WeaponSkill1HDexterity TextView \"2\"", screens[23]);
        }

        [Fact]
        public void WeaponsAreSavedWithTheirUsesAndAThirdHandUnequipsOthers()
        {
            // Positions: 5 opens a new weapon, 6 ticks Steel, 7 to 9 pick weapons 2, 5 and 3, 10
            // saves, 11 to 14 add weapon 0 with Equipped toggled, 15 and 17 reopen list rows 1 and
            // 0, 24 reopens row 1 after a characteristic is added, and 25 toggles two-handed use.
            var screens = Run("tab 3;tap AddArmorButton;item ArmorSpinner 3;tap AddArmorBindingButton;tap AddWeaponButton;tap WeaponSteel;item WeaponSpinner 2;" +
                "item WeaponSpinner 5;item WeaponSpinner 3;tap AddWeaponBindingButton;tap AddWeaponButton;item WeaponSpinner 0;tap WeaponEquipped;" +
                "tap AddWeaponBindingButton;item Items 1;tap GoBackButton;item Items 0;tap GoBackButton;tab 1;tap AddSecondaryStatBinding1;item CharacteristicSpinner 1;" +
                "tap AddCharacteristicButton;tab 3;item Items 1;tap WeaponTwoHanded");

            // A new weapon starts equipped, with Save and the use spinner disabled until a weapon
            // is picked.
            Assert.Contains("AddWeaponBindingButton Button \"Save\" (disabled)", screens[5]);
            Assert.Contains("WeaponUseSpinner MvxSpinner selected: none (disabled)", screens[5]);
            Assert.Contains("WeaponEquipped CheckBox [x]", screens[5]);
            // The use spinner lists the uses of the picked weapon, and changing the weapon clears
            // the Steel tick set at position 6, as screen 8 shows.
            Assert.Contains("WeaponUseSpinner MvxSpinner selected: none\n    0: Bashing\n    1: Stabbing", screens[7]);
            Assert.Contains("WeaponSteel CheckBox [x]", screens[7]);
            Assert.Contains("WeaponUseSpinner MvxSpinner selected: Stabbing", screens[8]);
            Assert.Contains("WeaponSteel CheckBox [ ]", screens[8]);
            Assert.Contains("AddWeaponBindingButton Button \"Save\"\n", screens[9]);
            Assert.Contains("Items NonScrollableMvxListView\n    0: Short sword | 1D-1 | 1D+1", screens[10]);
            Assert.Contains("WeaponEquipped CheckBox [ ]", screens[11]);
            Assert.Contains("WeaponTwoHanded CheckBox [x]", screens[12]);
            Assert.Contains("1: Greatsword | 1D-3 | 1D+3", screens[14]);
            Assert.Contains("WeaponSpinner MvxSpinner selected: Greatsword", screens[15]);
            Assert.Contains("WeaponUseSpinner MvxSpinner selected: Slashing", screens[15]);
            // The Greatsword reopens equipped, then row 0 shows the Short sword unequipped. The
            // database check at the end shows the armour saved first unequipped as well.
            Assert.Contains("WeaponEquipped CheckBox [x]", screens[15]);
            Assert.Contains("WeaponEquipped CheckBox [ ]", screens[17]);
            // Clearing two-handed use lowers the Greatsword's damage from 1D+4 to 1D+3.
            Assert.Contains("WeaponDamage TextView \"1D+4\"", screens[24]);
            Assert.Contains("WeaponDamage TextView \"1D+3\"", screens[25]);
            Assert.False(_device.Database().Table<ItemBinding>().Single(i => i.Type == ItemBinding.ItemType.Armor).Equipped);
        }

        [Fact]
        public void ArmourIsSavedEquippedWithItsReductionAndItsRules()
        {
            // Positions: 3 picks armour 1, 4 types a magic bonus of 1, 5 saves, 8 and 11 save
            // armour 0 twice, 14 saves weapon 0, 17 saves armour 3, and 18 reopens list row 0, the
            // weapon.
            var screens = Run("tab 3;tap AddArmorButton;item ArmorSpinner 1;type ArmorMagicBonus 1;tap AddArmorBindingButton;tap AddArmorButton;item ArmorSpinner 0;" +
                "tap AddArmorBindingButton;tap AddArmorButton;item ArmorSpinner 0;tap AddArmorBindingButton;tap AddWeaponButton;item WeaponSpinner 0;" +
                "tap AddWeaponBindingButton;tap AddArmorButton;item ArmorSpinner 3;tap AddArmorBindingButton;item Items 0");

            Assert.Contains("ArmorEquipped CheckBox [x]", screens[2]);
            Assert.Contains("AddArmorBindingButton Button \"Save\" (disabled)", screens[2]);
            // The magic bonus of 1 raises armour 1's reduction from +2 to +3.
            Assert.Contains("ArmorDamageReduction TextView \"+2\"", screens[3]);
            Assert.Contains("ArmorDamageReduction TextView \"+3\"", screens[4]);
            Assert.Contains("DefenseAbilities NonScrollableMvxListView\n    0: Chain mail | +3", screens[5]);
            Assert.Contains("PhysicalDamageReductionTotal TextView \"3\"", screens[5]);
            // The first Breastplate brings the total to 4, and the second one, saved at position
            // 11, leaves it at 4.
            Assert.Contains("PhysicalDamageReductionTotal TextView \"4\"", screens[8]);
            Assert.Contains("PhysicalDamageReductionTotal TextView \"4\"", screens[11]);
            Assert.Contains("2: Breastplate | +1", screens[11]);
            // The weapon saved at position 14 shows unequipped once armour 3 has been saved.
            Assert.Contains("WeaponEquipped CheckBox [ ]", screens[18]);
        }

        [Fact]
        public void LongPressDeletesAWeaponAndAnArmour()
        {
            var screens = Run("tab 3;tap AddWeaponButton;item WeaponSpinner 3;tap AddWeaponBindingButton;tap AddArmorButton;item ArmorSpinner 1;tap AddArmorBindingButton;" +
                "hold Items 0;menu 1;hold DefenseAbilities 0;menu 1;back");

            // Holding a row opens a menu whose first entry deletes that row. Screens 9 and 11 show
            // the lists without the deleted rows.
            Assert.Contains("menu 1: Delete Short sword", screens[8]);
            Assert.DoesNotContain("Short sword", screens[9]);
            Assert.Contains("menu 1: Delete Chain mail", screens[10]);
            Assert.DoesNotContain("Chain mail", screens[11]);
            // The count is read after back closes the sheet, so both deletions must have reached
            // the database.
            Assert.Equal(0, _device.Count("ItemBinding"));
        }

        [Fact]
        public void MagicSkillSchoolsSpellsAndRitualsAreSetListedAndDeleted()
        {
            // An @n suffix addresses the nth control of that name, counting from 1:
            // MagicTypeCheck@7 toggles row 6, and the @2 targets act on the second holder, the
            // rituals. Positions 7 and 8 tick Priests and untick it again.
            var screens = Run("tab 4;tap MagicSkill;type EditTextMagicSkillName 2;tap GoBackButton;tap SetMagicTypesButton;tap MagicTypeCheck@7;tap MagicTypeCheck@14;" +
                "tap MagicTypeCheck@14;tap GoBackButton;tap AddMagicBindingButton;item MagicTypeSpinner 6;tap AddMagicBindingButton;tap AddMagicBindingButton;" +
                "item MagicTypeSpinner 6;tap GoBackButton;tap AddMagicBindingButton@2;item MagicTypeSpinner 13;tap AddMagicBindingButton;item SpellList 0;" +
                "tap GoBackButton;hold SpellList@2 0;menu 1;back");

            Assert.Contains("EsotericMagicSkill TextView \"2\"", screens[3]);
            Assert.Contains("MagicSkill TextView \"2\"", screens[4]);
            Assert.Contains("6: [x] | Thermomancy", screens[6]);
            Assert.Contains("13: [x] | Priests", screens[7]);
            Assert.Contains("13: [ ] | Priests", screens[8]);
            // With Spark already bound at position 12, picking school 6 again at position 14
            // leaves no spell to pick.
            Assert.Contains("MagicSpinner MvxSpinner selected: Spark\n    0: Spark\n  TextView", screens[11]);
            Assert.Contains("SpellsList MagicHolder\n    HolderTitle TextView \"Spells\"\n    SpellList NonScrollableMvxListView\n      0: Spark", screens[12]);
            Assert.Contains("MagicSpinner MvxSpinner selected: none\n  TextView", screens[14]);
            Assert.Contains("MagicSpinner MvxSpinner selected: Harvest blessing\n    0: Harvest blessing\n", screens[17]);
            Assert.Contains("HolderTitle TextView \"Rituals\"\n    SpellList NonScrollableMvxListView\n      0: Harvest blessing", screens[18]);
            // A saved spell reopens read-only: its spinner is disabled and the add button is gone.
            Assert.Contains("MagicSpinner MvxSpinner selected: Spark (disabled)", screens[19]);
            Assert.DoesNotContain("AddMagicBindingButton", screens[19]);
            Assert.Contains("menu 1: Delete Harvest blessing", screens[21]);
            Assert.DoesNotContain("Harvest blessing", screens[22]);
            // Only the ritual was deleted, and the sheet keeps the school ticked at position 6.
            Assert.Equal(1, _device.Count("MagicBinding"));
            Assert.Equal(Magic.MagicSchoolType.Thermomancy, _device.Database().Table<CharacterSheet>().Single().MagicTypeUsed);
        }

        [Fact]
        public void CarryingCapacityArrowsAndEquipmentAreKept()
        {
            // Positions: 4 saves a Short sword, 7 toggles UseCarryingCapacity, 8 types an offset
            // of 3, 10 and 11 set five arrows and remove one, 14 saves Rope, 17 saves its
            // description and 19 deletes it.
            var screens = Run("tab 3;tap AddWeaponButton;item WeaponSpinner 3;tap AddWeaponBindingButton;tab 5;tap CarryingCapacity;tap UseCarryingCapacity;" +
                "type CarryingCapacityOffset 3;tap GoBackButton;type ArrowCount 5;tap SubstractArrowButton;tap AddEquipmentButton;type EquipmentName Rope;" +
                "tap AddEquipmentButton;item EquipmentList 0;type EquipmentDescription Ten yards;tap AddEquipmentButton;hold EquipmentList 0;menu 1;back");

            Assert.Contains("CurrentCapacityUsed TextView \"1\"", screens[5]);
            // Turning the option off drops the used capacity from 1, the Short sword, to 0, and
            // the stored flag ends false.
            Assert.Contains("CurrentCapacityUsed TextView \"0\"", screens[7]);
            Assert.Contains("CarryingCapacity TextView \"13\"", screens[8]);
            Assert.Contains("CarryingCapacity TextView \"13\"", screens[9]);
            Assert.Contains("ArrowCount EditText \"4\"", screens[11]);
            Assert.Contains("AddEquipmentButton Button \"Save\" (disabled)", screens[12]);
            Assert.Contains("EquipmentList NonScrollableMvxListView\n    0: Rope\n  AddEquipmentButton", screens[14]);
            Assert.Contains("EquipmentList NonScrollableMvxListView\n    0: Rope | Ten yards\n  AddEquipmentButton", screens[17]);
            Assert.Contains("menu 1: Delete Rope", screens[18]);
            Assert.Contains("EquipmentList NonScrollableMvxListView\n  AddEquipmentButton", screens[19]);
            var sheet = _device.Database().Table<CharacterSheet>().Single();
            // Arrows, offset and the option survive in the sheet row, while the deleted Rope
            // leaves no CustomItem row.
            Assert.Equal(new object[] { 4, 3, false, 0 }, new object[] { sheet.ArrowCount, sheet.CarryingCapacityOffset, sheet.UseCarryingCapacity, _device.Count("CustomItem") });
        }
    }
}
