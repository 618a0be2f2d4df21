/*
 * Edits one armor binding on the working character sheet. Init either loads an existing binding by
 * id or builds a new, equipped one with no armor chosen. Picking an armor and toggling Equipped
 * write straight into that binding object. Saving appends a new binding to the sheet's items and
 * stores the sheet through the database service. Both saving and going back from an existing
 * binding then run an equipment check that unequips items clashing with this armor, and close.
 */
using AmbrosiaCharacterSheets.Core.Models;
using AmbrosiaCharacterSheets.Core.Services.DataStore;
using AmbrosiaCharacterSheets.Core.Services.Working;
using MvvmCross.Core.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace AmbrosiaCharacterSheets.Core.ViewModels
{
    public class SetArmorBindingViewModel : MvxViewModel
    {
        private IAmbrosiaDatabaseService _ambrosiaDatabaseService;
        /// <summary>
        /// The injected interface is cast to the concrete class, so any other implementation fails
        /// with InvalidCastException here.
        /// </summary>
        private WorkingCharacterSheetService _workingCharacterSheetService;

        private List<Armor> _armors;
        private ItemBinding _armorBinding;
        
        private bool _isNewBinding = false;

        private MvxCommand _addArmorBindingCommand;

        public List<Armor> Armors { get { return _armors; } }
        /// <summary>
        /// Null and the armor already selected are ignored. A new choice clears Steel when the
        /// armor cannot be steel, so the binding never keeps a flag its armor does not allow.
        /// CanSave is raised again because it depends on the selection.
        /// </summary>
        public Armor SelectedArmor { get { return _armorBinding.ItemValue as Armor; } set { if(value != null) { if (_armorBinding.ItemValue == null || !_armorBinding.ItemValue.Equals(value)) { _armorBinding.ItemValue = value; RaisePropertyChanged("SelectedArmor"); RaisePropertyChanged("CanSave"); if (!value.CanBeSteel) { _armorBinding.Steel = false; } } } } }
        public ItemBinding ArmorBinding { get { return _armorBinding; } }

        public bool IsNewBinding { get { return _isNewBinding; } }
        public bool Equipped { get { return ArmorBinding.Equipped; } set { ArmorBinding.Equipped = value; RaisePropertyChanged("Equipped"); } }

        public bool CanSave { get { return SelectedArmor != null; } }

        public MvxCommand AddArmorBindingCommand { get { return _addArmorBindingCommand ?? (_addArmorBindingCommand = new MvxCommand(() => AddArmorBinding())); } }
        /// <summary>
        /// A new binding is dropped on back. An existing binding is the sheet's own object, so
        /// edits made here already stand and still get the equipment check.
        /// </summary>
        public MvxCommand GoBackCommand { get { return new MvxCommand(() => { if(IsNewBinding) { Close(this); } else { CloseAndCheckArmorEquipment(); } }); } }
        
        public SetArmorBindingViewModel(IAmbrosiaDatabaseService ambrosiaDatabaseService, IWorkingCharacterSheetService workingCharacterSheetService)
        {
            _ambrosiaDatabaseService = ambrosiaDatabaseService;
            _workingCharacterSheetService = (WorkingCharacterSheetService)workingCharacterSheetService;
            _armors = _ambrosiaDatabaseService.GetArmors().ToList();
        }

        public void Init(int id)
        {
            if (id > 0)
            {
                // First throws InvalidOperationException if the sheet has no armor binding with
                // this id.
                _armorBinding = _workingCharacterSheetService.CurrentCharacterSheet.Armors.First(ab => ab.Id == id);
            }
            else
            {
                // With no armor chosen, CanSave stays false until SelectedArmor is set.
                _armorBinding = new ItemBinding((Armor)null, _workingCharacterSheetService.CurrentCharacterSheet.Id, _workingCharacterSheetService.CurrentCharacterSheet);
                _armorBinding.Equipped = true;
                _isNewBinding = true;
            }
        }

        private void AddArmorBinding()
        {
            if (_isNewBinding)
            {
                _workingCharacterSheetService.CurrentCharacterSheet.Items.Add(ArmorBinding);
                _ambrosiaDatabaseService.UpdateCharacterSheet(_workingCharacterSheetService.CurrentCharacterSheet);
            }
            CloseAndCheckArmorEquipment();
        }

        private void CloseAndCheckArmorEquipment()
        {
            if (Equipped)
            {
                int handsUsed = _workingCharacterSheetService.CurrentCharacterSheet.CountHandsUsed();
                // Unequips one item per pass until two hands or fewer are used: first another
                // equipped shield, then the first equipped weapon. For example, a count of 3 with
                // another shield equipped unequips that shield and counts again.
                while (handsUsed > 2)
                {
                    ItemBinding shieldBinding = _workingCharacterSheetService.CurrentCharacterSheet.Armors
                        .FirstOrDefault(a => a.Equipped && a.Id != ArmorBinding.Id && ((Armor)a.ItemValue).Type == Armor.ArmorType.Shield);
                    if (shieldBinding != null)
                    {
                        shieldBinding.Equipped = false;
                    }
                    else
                    {
                        ItemBinding weaponBinding = _workingCharacterSheetService.CurrentCharacterSheet.Weapons.FirstOrDefault(w => w.Equipped);
                        if (weaponBinding != null)
                        {
                            weaponBinding.Equipped = false;
                        }
                        else
                        {
                            // Nothing is left to unequip, so the loop stops instead of running
                            // forever.
                            break;
                        }
                    }
                    handsUsed = _workingCharacterSheetService.CurrentCharacterSheet.CountHandsUsed();
                }

                // AlSO UNEQUIPS A SECOND PIECE OF ARMOR IF ADDED
                foreach(ItemBinding equippedArmor in _workingCharacterSheetService.CurrentCharacterSheet.Armors
                    .Where(a => a.Equipped && a.Id != ArmorBinding.Id && (((Armor)a.ItemValue).Type != Armor.ArmorType.BaseArmor || ((Armor)a.ItemValue).Id == ((Armor)ArmorBinding.ItemValue).Id) && ((Armor)a.ItemValue).Type == ((Armor)ArmorBinding.ItemValue).Type))
                {
                    // Matches other equipped armor of the same type as this one. Base armor is
                    // matched only when it is the very same armor, so differing base armor pieces
                    // stay equipped.
                    equippedArmor.Equipped = false;
                }
            }
            Close(this);
        }
    }
}
