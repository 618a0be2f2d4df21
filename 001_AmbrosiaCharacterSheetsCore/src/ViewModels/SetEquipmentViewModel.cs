/*
 * Creates or edits a custom equipment item on the working character sheet. Init loads an existing
 * item by id or starts a new one tied to the sheet's id. The name and description properties write
 * straight into that item. Saving adds a new item to the sheet's Equipment list, stores the whole
 * sheet through the database service and closes.
 */
using AmbrosiaCharacterSheets.Core.Models;
using AmbrosiaCharacterSheets.Core.Services.DataStore;
using AmbrosiaCharacterSheets.Core.Services.Working;
using MvvmCross.Core.ViewModels;
using System;
using System.Linq;

namespace AmbrosiaCharacterSheets.Core.ViewModels
{
    public class SetEquipmentViewModel : MvxViewModel
    {
        private IAmbrosiaDatabaseService _ambrosiaDatabaseService;
        private WorkingCharacterSheetService _workingCharacterSheetService;

        private CustomItem _equipment;

        private bool _isNewBinding = false;

        private MvxCommand _addEquipmentCommand;

        public string EquipmentName { get { return _equipment.Name; } set { _equipment.Name = value; RaisePropertyChanged("EquipmentName"); RaisePropertyChanged("CanSave"); } }
        public string EquipmentDescription { get { return _equipment.Description; } set { _equipment.Description = value; RaisePropertyChanged("EquipmentDescription"); } }

        /// <summary>
        /// Any non-empty name, even whitespace, enables saving.
        /// </summary>
        public bool CanSave { get { return !String.IsNullOrEmpty(EquipmentName); } }

        public bool IsNewBinding { get { return _isNewBinding; } }

        public MvxCommand AddEquipmentCommand { get { return _addEquipmentCommand ?? (_addEquipmentCommand = new MvxCommand(() => AddEquipment())); } }
        /// <summary>
        /// Back closes without a database write, but edits to an existing item are already on the
        /// sheet's own object.
        /// </summary>
        public MvxCommand GoBackCommand { get { return new MvxCommand(() => Close(this)); } }

        public SetEquipmentViewModel(IAmbrosiaDatabaseService ambrosiaDatabaseService, IWorkingCharacterSheetService workingCharacterSheetService)
        {
            _ambrosiaDatabaseService = ambrosiaDatabaseService;
            _workingCharacterSheetService = (WorkingCharacterSheetService)workingCharacterSheetService;
        }

        public void Init(int itemId)
        {
            if (itemId > 0)
            {
                // FirstOrDefault leaves _equipment null when no item has this id.
                _equipment = _workingCharacterSheetService.CurrentCharacterSheet.Equipment.FirstOrDefault(e => e.Id == itemId);
            }
            else
            {
                _isNewBinding = true;
                _equipment = new CustomItem()
                {
                    CharacterSheetId = _workingCharacterSheetService.CurrentCharacterSheet.Id
                };
            }
        }

        /// <summary>
        /// A new item is added to the sheet's Equipment; an edited one is already there.
        /// </summary>
        private void AddEquipment()
        {
            if (_isNewBinding)
                _workingCharacterSheetService.CurrentCharacterSheet.Equipment.Add(_equipment);
            // The sheet is stored on both paths, so edits to an existing item are persisted too.
            _ambrosiaDatabaseService.UpdateCharacterSheet(_workingCharacterSheetService.CurrentCharacterSheet);
            Close(this);
        }
    }
}
