/*
 * Checks the game rules worked out by the core's model classes on sheets held in memory. Each test
 * gets a freshly installed database. Sheet adds a sheet and reloads it so its groups and scores
 * exist. The Weapon and Armor helpers put equipped items into Items without saving, so each total
 * is read off the model as it changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AmbrosiaCharacterSheets.Core.Models;
using Xunit;
using static AmbrosiaCharacterSheets.Core.Models.Characteristic;

namespace AmbrosiaCharacterSheets.Tests
{
    public class RuleTests
    {
        private readonly CoreFixture _fixture = CoreFixture.Installed();

        private CharacterSheet Sheet(string descent)
        {
            var added = _fixture.Database.AddCharacterSheet(new CharacterSheet { Name = "Wren", Descent = _fixture.Database.GetDescents().Single(d => d.Name == descent) });
            return _fixture.Database.GetCharacterSheet(added.Id);
        }

        private Characteristic Named(string name)
        {
            return _fixture.Database.GetCharacteristics().Single(c => c.Name == name);
        }

        private ItemBinding Weapon(CharacterSheet sheet, string name, Weapon.WeaponType use, bool twoHanded = false)
        {
            // The binding gets the sheet itself as well as its id, and its figures follow the
            // sheet's later score and item changes.
            var binding = new ItemBinding(_fixture.Database.GetWeapons().Single(w => w.Name == name), use, sheet.Id, sheet) { Equipped = true, TwoHandedUse = twoHanded };
            sheet.Items.Add(binding);
            return binding;
        }

        private ItemBinding Armor(CharacterSheet sheet, string name)
        {
            var binding = new ItemBinding(_fixture.Database.GetArmors().Single(a => a.Name == name), sheet.Id, sheet) { Equipped = true };
            sheet.Items.Add(binding);
            return binding;
        }

        [Fact]
        public void CoinsSplitTheStoredTreasureAndChangeItByTheirWeights()
        {
            var sheet = new CharacterSheet { Treasure = 2345 };
            // Treasure splits by weights of 1000, 100, 10 and 1, so 2345 gives 2 florin, 3
            // schellings, 4 braspennings and 5 corte.
            Assert.Equal(new long[] { 2, 3, 4, 5 }, new[] { sheet.Florin, sheet.Schellings, sheet.Braspennings, sheet.Corte });

            sheet.Florin = 5;
            sheet.Schellings = 12;
            sheet.Corte = 0;

            // Each setter replaces only its own share: 5000 plus 1200 (schellings 12, with no
            // carry into florin) plus the 40 left from braspennings plus 0 corte gives 6240.
            Assert.Equal(5000 + 1200 + 40, sheet.Treasure);
            Assert.Equal(12, sheet.Schellings);
        }

        [Fact]
        public void GroupTotalsAndPicksFollowDescentFlawsAndLevel()
        {
            var sheet = Sheet("Dwarf");
            var physical = sheet.AbilityScoreGroups[0];
            var social = sheet.AbilityScoreGroups[2];
            Assert.Equal(4, physical.TotalScore);
            Assert.Equal(0, social.TotalScore);
            Assert.True(physical.CanPickTalentsOrSkills);
            Assert.False(social.CanPickTalentsOrSkills);

            var strength = physical.AbilityScores[0];
            // Four Swordsmanship picks raise strength to 4. That closes picking for the physical
            // group at level 1 and locks the descent, and level 2 opens picking again.
            for (int i = 0; i < 4; i++)
                strength.SkillsAndTalents.Add(new CharacteristicBinding(Named("Swordsmanship"), sheet.Id, strength.Id));
            Assert.Equal(4, strength.AbilityScoreTotal);
            Assert.False(physical.CanPickTalentsOrSkills);
            Assert.False(sheet.CanSelectDescent);

            sheet.Level = 2;
            Assert.True(physical.CanPickTalentsOrSkills);

            // Code of conduct lowers the social total to -1, and a physical trauma closes picking
            // in the physical group.
            sheet.FlawsAndTraumas.Add(new CharacteristicBinding(Named("Code of conduct"), sheet.Id));
            Assert.Equal(-1, social.TotalScore);

            sheet.FlawsAndTraumas.Add(new CharacteristicBinding(Named("Trauma: physical"), sheet.Id));
            Assert.False(physical.CanPickTalentsOrSkills);
        }

        [Fact]
        public void ItemBindingsWorkOutAttackDamageReductionAndCarryWeight()
        {
            var sheet = Sheet("Human");
            // Offsets of 2 and 1 on the two physical scores give the slashing sword an attack of
            // 1D+2 and damage of 1D+1, and the stabbing spear an attack of 1D.
            sheet.AbilityScoreGroups[0].AbilityScores[0].AbilityScoreOffset = 2;
            sheet.AbilityScoreGroups[0].AbilityScores[1].AbilityScoreOffset = 1;

            var sword = Weapon(sheet, "Short sword", Core.Models.Weapon.WeaponType.Slashing);
            var spear = Weapon(sheet, "Spear", Core.Models.Weapon.WeaponType.Stabbing);
            Assert.Equal("1D+2", sword.ItemAttack);
            Assert.Equal("1D+1", sword.ItemDamage);
            Assert.Equal("1D", spear.ItemAttack);

            var mail = Armor(sheet, "Chain mail");
            mail.MagicBonusDamageReduction = 1;
            Assert.Equal("+3", mail.ItemDamageReduction);
            // Chain mail with a magic bonus of 1 reduces by 3. Adding a Breastplate brings the
            // total to 4 and lowers the spear's attack to 1D-1.
            Armor(sheet, "Breastplate");
            Assert.Equal(4, sheet.PhysicalDamageReductionTotal);
            Assert.Equal("1D-1", spear.ItemAttack);

            // A magic attack bonus of 1 and a light physical trauma cancel out, leaving the sword
            // at 1D+2.
            sword.MagicBonusAttack = 1;
            sheet.AbilityScoreGroups[0].Traumas[0].Value1 = true;
            Assert.Equal("1D+2", sword.ItemAttack);

            // A capacity offset of -10 leaves 6 in use and takes the sword's attack down by 4, to
            // 1D-2.
            sheet.CarryingCapacityOffset = -10;
            Assert.Equal(6, sheet.CurrentCapacityUsed);
            Assert.Equal("1D-2", sword.ItemAttack);

            // The steel, unequipped mail reports a carry weight of 2, and the reduction total
            // falls from 4 to 1.
            mail.Steel = true;
            mail.Equipped = false;
            Assert.Equal(2, mail.CarryWeight);
            Assert.Equal(1, sheet.PhysicalDamageReductionTotal);
        }

        [Fact]
        public void HandsUsedCountEquippedWeaponsAndShields()
        {
            var sheet = Sheet("Human");
            Weapon(sheet, "Short sword", Core.Models.Weapon.WeaponType.Slashing);
            var greatsword = Weapon(sheet, "Greatsword", Core.Models.Weapon.WeaponType.Slashing, twoHanded: true);
            Armor(sheet, "Round shield");
            Armor(sheet, "Chain mail");
            // The two-handed Greatsword counts two hands, so unequipping it drops the count from 4
            // to 2.
            Assert.Equal(4, sheet.CountHandsUsed());

            greatsword.Equipped = false;
            Assert.Equal(2, sheet.CountHandsUsed());
        }

        [Fact]
        public void WeaponModifiersApplyOnlyWhereTheirFiltersMatch()
        {
            var sheet = Sheet("Human");
            var mace = Weapon(sheet, "Morning star", Core.Models.Weapon.WeaponType.Bashing);
            // Wraps one effect in a bare characteristic and returns its attack modifier for the
            // mace on this sheet.
            Func<Effect, int> attack = effect => new Characteristic { Effects = new List<Effect> { effect } }.GetWeaponAttackModifier(mace, sheet);

            // Weapon types combine as flags, so a slashing-or-bashing effect reaches the bashing
            // mace. Once its use is stabbing, a bashing-only effect no longer does.
            Assert.Equal(2, attack(new Effect { AttackModifier = 2, AppliesToWeaponTypes = Core.Models.Weapon.WeaponType.Slashing | Core.Models.Weapon.WeaponType.Bashing }));
            mace.WeaponUse = Core.Models.Weapon.WeaponType.Stabbing;
            Assert.Equal(0, attack(new Effect { AttackModifier = 2, AppliesToWeaponTypes = Core.Models.Weapon.WeaponType.Bashing }));
            // A weapon list that lacks the mace's item id excludes it. As the only weapon, the
            // mace counts as one-handed, not as dual or two-handed.
            Assert.Equal(0, attack(new Effect { AttackModifier = 2, AppliesToWeapons = new List<int> { mace.ItemId + 1 } }));
            Assert.Equal(1, attack(new Effect { AttackModifier = 1, AppliesToOneHandedWeapons = true }));
            Assert.Equal(0, attack(new Effect { AttackModifier = 1, AppliesToDualWeapons = true }));
            Assert.Equal(0, attack(new Effect { AttackModifier = 1, AppliesToTwoHandedWeapons = true }));

            Armor(sheet, "Chain mail");
            // With Chain mail on, a maximum armour power of 3 is met and 2 is not. A damage
            // modifier with the same limit of 2 still applies.
            Assert.Equal(1, attack(new Effect { AttackModifier = 1, RequiresMaxArmorPower = 3 }));
            Assert.Equal(0, attack(new Effect { AttackModifier = 1, RequiresMaxArmorPower = 2 }));
            Assert.Equal(1, new Characteristic { Effects = new List<Effect> { new Effect { DamageModifier = 1, RequiresMaxArmorPower = 2 } } }.GetWeaponDamageModifier(mace, sheet));

            Weapon(sheet, "Short sword", Core.Models.Weapon.WeaponType.Slashing);
            // A second weapon makes the mace dual-wielded, so the dual effect applies and the
            // one-handed effect stops.
            Assert.Equal(1, attack(new Effect { AttackModifier = 1, AppliesToDualWeapons = true }));
            Assert.Equal(0, attack(new Effect { AttackModifier = 1, AppliesToOneHandedWeapons = true }));
        }

        [Fact]
        public void SkillArmourAndMagicModifiersFilterByTheirTargets()
        {
            var sheet = Sheet("Human");
            Armor(sheet, "Chain mail");
            Armor(sheet, "Breastplate");
            Armor(sheet, "Round shield");
            var armourSkill = new Characteristic { Effects = new List<Effect> { new Effect { ArmorSkillModifier = 1, AppliesToArmor = true } } };
            // Of the three armours, only two count toward an AppliesToArmor effect, giving 2.
            Assert.Equal(2, armourSkill.GetArmorSkillModifier(sheet.Armors));

            var reduction = new Characteristic { Effects = new List<Effect> { new Effect { PhysicalDamageReductionModifier = 1 }, new Effect { PhysicalDamageReductionModifier = 5, AppliesToShields = true } } };
            // The shield-only effect is left out of the plain reduction modifier, so only the 1
            // counts.
            Assert.Equal(1, reduction.GetPhysicalDamageReductionModifier());

            var weaponSkill = new Characteristic { Effects = new List<Effect> { new Effect { WeaponSkillModifier = 1, AppliesToWeaponSkill2HStrength = true } } };
            // The second argument selects two-handed use, so a 2H Strength effect counts only when
            // it is true.
            Assert.Equal(1, weaponSkill.GetWeaponSkillModifier(CharacterSheet.AbilityScore.AbilityScoreType.Strength, true));
            Assert.Equal(0, weaponSkill.GetWeaponSkillModifier(CharacterSheet.AbilityScore.AbilityScoreType.Strength, false));

            var anyMagic = new Characteristic { Effects = new List<Effect> { new Effect { MagicSkillModifier = 1 } } };
            var esoteric = new Characteristic { Effects = new List<Effect> { new Effect { MagicSkillModifier = 2, AppliesToMagicType = Magic.MagicType.Esoteric } } };
            // An effect with no magic type applies to every type, Unknown included. A typed effect
            // applies only to its own type, not to Unknown.
            Assert.Equal(1, anyMagic.GetMagicSkillModifier(Magic.MagicType.Hieratic));
            Assert.Equal(1, anyMagic.GetMagicSkillModifier(Magic.MagicType.Unknown));
            Assert.Equal(2, esoteric.GetMagicSkillModifier(Magic.MagicType.Esoteric));
            Assert.Equal(0, esoteric.GetMagicSkillModifier(Magic.MagicType.Agnostic));
            Assert.Equal(0, esoteric.GetMagicSkillModifier(Magic.MagicType.Unknown));

            var strength = sheet.AbilityScoreGroups[0].AbilityScores[0];
            strength.SkillsAndTalents.Add(new CharacteristicBinding(Named("Arcane lore"), sheet.Id, strength.Id));
            sheet.MagicSkillOffset = 2;
            // With Arcane lore on strength and a magic offset of 2, the general and hieratic
            // skills read 2 and the esoteric skill reads 3.
            Assert.Equal(new[] { 2, 3, 2 }, new[] { sheet.MagicSkill, sheet.EsotericMagicSkill, sheet.HieraticMagicSkill });
        }
    }
}
