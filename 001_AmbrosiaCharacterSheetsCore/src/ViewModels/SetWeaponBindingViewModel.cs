/*
 * Edits one weapon binding on the current character sheet. That can be an existing binding found
 * by id, or a new one that has no weapon yet. Picking a weapon rebuilds the list of uses from the
 * weapon's Type flags and may force two-handed or non-steel use. Picking a use stores its enum
 * value on the binding. Saving adds a new binding to the sheet's items and writes the sheet, and
 * closing adjusts which equipped items stay equipped so that CountHandsUsed drops to 2 or less
 * where possible. Init must run before any property that reads the binding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AmbrosiaCharacterSheets.Core.Helpers;
using AmbrosiaCharacterSheets.Core.Models;
using AmbrosiaCharacterSheets.Core.Services;
using AmbrosiaCharacterSheets.Core.Services.DataStore;
using AmbrosiaCharacterSheets.Core.Services.Working;
using MvvmCross.Core.ViewModels;

namespace AmbrosiaCharacterSheets.Core.ViewModels
{
    public class SetWeaponBindingViewModel : MvxViewModel
    {
        private IAmbrosiaDatabaseService _ambrosiaDatabaseService;
        /// <summary>
        /// This is a direct cast from the injected interface, so any other implementation of the
        /// interface throws InvalidCastException in the constructor.
        /// </summary>
        private WorkingCharacterSheetService _workingCharacterSheetService;

        private List<Weapon> _weapons;
        private List<WeaponUse> _weaponUses;

        private WeaponUse _selectedWeaponUse;

        /// <summary>
        /// This is the binding being edited. For an existing binding it is the same object held by
        /// the sheet, so edits apply to the sheet straight away.
        /// </summary>
        private ItemBinding _weaponBinding;

        private bool _isNewBinding;

        #region Public properties

        public List<Weapon> Weapons 
        { 
            get
            {
                return _weapons;
            } 
        }

        public Weapon SelectedWeapon
        { 
            get 
            { 
                return _weaponBinding.ItemValue as Weapon;
            }
            set
            {
                if(value != null)
                {
                    // Re-selecting the weapon already bound is ignored, so the uses list and the
                    // current use choice are not reset.
                    if(_weaponBinding.ItemValue == null || !_weaponBinding.ItemValue.Equals(value))
                    {
                        _weaponBinding.ItemValue = value;
                        RaisePropertyChanged(() => SelectedWeapon);
                        RaisePropertyChanged(() => IsWeaponSelected);

                        // To set weapon use list
                        SetWeaponUses();

                        // If weapon requires two hands
                        if(_weaponBinding.ItemValue != null &&
                            (_weaponBinding.ItemValue as Weapon).RequiresTwoHands)
                        {
                            _weaponBinding.TwoHandedUse = true;
                        }

                        // A weapon that cannot be steel clears the Steel flag. One that can be
                        // steel leaves the earlier value as it is.
                        if(!value.CanBeSteel)
                        {
                            _weaponBinding.Steel = false;
                        }
                    }
                }
            }
        }

        public bool IsWeaponSelected
        {
            get
            {
                return SelectedWeapon != null;
            }
        }

        public List<WeaponUse> WeaponUses
        {
            get
            {
                return _weaponUses;
            }
        }


        public WeaponUse SelectedWeaponUse
        { 
            get 
            {
                return _selectedWeaponUse;
            }
            set
            {
                if(value != null)
                {
                    _selectedWeaponUse = value;
                    // The WeaponUse Id is the integer value of a WeaponType flag, so casting it
                    // back gives the matching enum member.
                    _weaponBinding.WeaponUse = (Weapon.WeaponType) value.Id;
                    RaisePropertyChanged(() => SelectedWeaponUse);
                    RaisePropertyChanged(() => IsWeaponUseSelected);
                    RaisePropertyChanged(() => CanSave);
                }
            }
        }

        public bool IsWeaponUseSelected
        {
            get
            {
                return SelectedWeaponUse != null;
            }
        }

        #endregion

        public SetWeaponBindingViewModel(IAmbrosiaDatabaseService ambrosiaDatabaseService,
            IWorkingCharacterSheetService workingCharacterSheetService)
        {
            _ambrosiaDatabaseService = ambrosiaDatabaseService;
            _workingCharacterSheetService = (WorkingCharacterSheetService)workingCharacterSheetService;

            // The full weapon list is loaded once, at construction, and is not refreshed
            // afterwards.
            _weapons = _ambrosiaDatabaseService.GetWeapons().ToList();
        }

        public void Init(int id)
        {
            if(id > 0)
            {
                // First throws if the sheet has no weapon binding with this id.
                _weaponBinding = _workingCharacterSheetService.CurrentCharacterSheet.Weapons.First(wb => wb.Id == id);
                // Passing the stored use restores the saved selection instead of defaulting to the
                // first entry.
                SetWeaponUses(_weaponBinding.WeaponUse);
            }
            else
            {
                // A new binding starts with no weapon and an Unknown use, linked to the current
                // sheet by both id and reference. It is not added to the sheet until
                // AddWeaponBinding runs.
                _weaponBinding = new ItemBinding(
                    null, 
                    Weapon.WeaponType.Unknown, 
                    _workingCharacterSheetService.CurrentCharacterSheet.Id,
                    _workingCharacterSheetService.CurrentCharacterSheet);

                // Binding is Equipped only if less than 2 hands are used
                _weaponBinding.Equipped = _workingCharacterSheetService.CurrentCharacterSheet.CountHandsUsed() < 2;

                _isNewBinding = true;
            }
        }

        public bool Equipped
        {
            get
            {
                // This reads the binding directly, so it is only valid after Init.
                return WeaponBinding.Equipped;    
            }
            set
            {
                WeaponBinding.Equipped = value;
                RaisePropertyChanged(() => Equipped);
            }
        }

        public bool CanSave
        {
            get
            {
                return IsWeaponSelected && IsWeaponUseSelected;
            }
        }

        public bool IsNewBinding
        {
            get
            {
                return _isNewBinding;
            }
        }

        public ItemBinding WeaponBinding
        {
            get
            {
                return _weaponBinding;
            }
        }

        public class WeaponUse
        {
            public int Id { get; set; }

            public string Name { get; set; }

            public WeaponUse(int id, string name)
            {
                Id = id;
                Name = name;
            }

            public override bool Equals(object obj)
            {
                // Two uses are equal when their Ids match, whatever their Names are.
                return obj != null && obj is WeaponUse && (obj as WeaponUse).Id == this.Id;
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
        }

        #region Commands

        private MvxCommand _addWeaponBindingCommand;
        public MvxCommand AddWeaponBindingCommand
        {
            get
            {
                _addWeaponBindingCommand = _addWeaponBindingCommand ??
                    new MvxCommand(AddWeaponBinding);
                return _addWeaponBindingCommand;
            }
        }

        private void AddWeaponBinding()
        {
            // An existing binding was already edited in place, so only a new one is added to Items
            // and followed by a sheet update.
            if(_isNewBinding)
            {
                _workingCharacterSheetService.CurrentCharacterSheet.Items.Add(WeaponBinding);
                _ambrosiaDatabaseService.UpdateCharacterSheet(_workingCharacterSheetService.CurrentCharacterSheet);
            }

            CloseAndCheckWeaponEquipment();
        }

        public MvxCommand GoBackCommand
        {
            get
            {
                return new MvxCommand(() =>
                    {   
                        // If new binding, just close without adding
                        if(IsNewBinding)
                            Close(this);
                        else
                            CloseAndCheckWeaponEquipment();
                    });
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Rebuilds the uses list from the selected weapon's Type. An enum value is included when
        /// all of its bits are set in Type, and value 0 is skipped. defaultType selects a use to
        /// restore; Unknown means no use is given.
        /// </summary>
        private void SetWeaponUses(Weapon.WeaponType defaultType = Weapon.WeaponType.Unknown)
        {
            _weaponUses = new List<WeaponUse>();

            if(IsWeaponSelected)
            {
                // This loop visits every declared WeaponType member, so adding a member with no
                // case below leaves it out of the list.
                foreach(Weapon.WeaponType wu in Enum.GetValues(typeof(Weapon.WeaponType)))
                {
                    // not created
                    if((int)wu == 0)
                        continue;

                    // If selected weapon type has this weapon use
                    if((SelectedWeapon.Type & wu) == wu)
                    {
                        // Different displays based on enum value
                        switch (wu)
                        {
                            // NOT USED IF BASHING AND STABBING
                            // USED INSTEAD IS BASHING OR STABBING
                            case Weapon.WeaponType.BashingAndStabbing:
                                break;
                            case Weapon.WeaponType.Bashing:
                                _weaponUses.Add(new WeaponUse((int)wu, MultiLanguage.GetString("Bashing")));
                                break;
                            case Weapon.WeaponType.Stabbing:
                                _weaponUses.Add(new WeaponUse((int)wu, MultiLanguage.GetString("Stabbing")));
                                break;
                            case Weapon.WeaponType.Slashing:
                                _weaponUses.Add(new WeaponUse((int)wu, MultiLanguage.GetString("Slashing")));
                                break;
                            case Weapon.WeaponType.Ranged:
                                _weaponUses.Add(new WeaponUse((int)wu, MultiLanguage.GetString("Ranged")));
                                break;
                        }
                    }
                }
            }

            RaisePropertyChanged(() => WeaponUses);

            // If there is only one weapon use or Item is not new, auto selected weapon use
            if((_weaponUses.Count == 1 || !IsNewBinding) && defaultType == Weapon.WeaponType.Unknown)
            {
                SelectedWeaponUse = _weaponUses.First();
            }
            else if(defaultType != Weapon.WeaponType.Unknown)
            {
                // If no entry has that Id, FirstOrDefault returns null. The setter ignores null,
                // so the previous selection stays.
                SelectedWeaponUse = _weaponUses.FirstOrDefault(t => t.Id == (int)defaultType);
            }
            else
            {
                // Writing the field directly is needed because the setter drops null values.
                _selectedWeaponUse = null;
                RaisePropertyChanged(() => SelectedWeaponUse);
            }

            // Both weapon and use may have changed, so Save availability is re-evaluated after
            // every rebuild.
            RaisePropertyChanged(() => CanSave);
        }

        /// <summary>
        /// If this binding is equipped and the sheet uses more than two hands, other equipped items
        /// are unequipped one at a time. Other weapons go first and shields after them, until the
        /// count is 2 or less or nothing is left to remove. For example, a count of 3 with one
        /// other equipped weapon unequips that weapon, and then the count is read again. Changes
        /// here are made to the in-memory sheet and are not written to the database by this method.
        /// </summary>
        private void CloseAndCheckWeaponEquipment()
        {
            if(Equipped)
            {
                int handAvailable = _workingCharacterSheetService.CurrentCharacterSheet.CountHandsUsed();

                while(handAvailable > 2)
                {
                    // Remove first weapon other than this one
                    ItemBinding weaponBinding = _workingCharacterSheetService.CurrentCharacterSheet.Weapons.FirstOrDefault(w => w.Equipped && w.Id != WeaponBinding.Id);
                    if(weaponBinding != null)
                    {
                        weaponBinding.Equipped = false;
                    }
                    else // else remove shield
                    {
                        ItemBinding shieldBinding = _workingCharacterSheetService.CurrentCharacterSheet.Armors.FirstOrDefault(a => a.Equipped && (a.ItemValue as Armor).Type == Armor.ArmorType.Shield);
                        if(shieldBinding != null)
                        {
                            shieldBinding.Equipped = false;
                        }
                        else
                            break;
                    }

                    // hands used after change
                    handAvailable = _workingCharacterSheetService.CurrentCharacterSheet.CountHandsUsed();
                }
            }
            
            Close(this);
        }

        #endregion
    }
}
