/*
 * Gives the equipment tab of the current sheet. It has commands to open the carrying-capacity and
 * equipment editors, to count down arrows, and to delete a custom item by id. Every command is
 * rebuilt on each property read.
 */
using System.Linq;
using AmbrosiaCharacterSheets.Core.Models;
using AmbrosiaCharacterSheets.Core.Services.Working;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace AmbrosiaCharacterSheets.Core.ViewModels.CharacterSheetViewFragments
{
    public class EquipmentViewModel : MvxViewModel
    {
        private readonly WorkingCharacterSheetService _workingCharacterSheetService;

        public CharacterSheet CharacterSheet
        {
            get
            {
                return _workingCharacterSheetService.CurrentCharacterSheet;
            }
        }

        public MvxCommand SetCarryingCapacityCommand
        {
            get
            {
                return new MvxCommand(
                    () => ShowViewModel<SetCarryingCapacityViewModel>()
                );
            }
        }

        public MvxCommand SubstractArrowCommand
        {
            get
            {
                // Each run lowers the sheet's ArrowCount by one, directly on the live sheet.
                return new MvxCommand(
                    () => CharacterSheet.ArrowCount--
                );
            }
        }

        public MvxCommand<CustomItem> SetEquipmentCommand
        {
            get
            {
                return new MvxCommand<CustomItem>(
                    (item) =>
                    {
                        // Both branches pass itemId: 0 stands for a new item, and otherwise the
                        // item's own Id is passed.
                        if (item == null)
                            ShowViewModel<SetEquipmentViewModel>(new { itemId = 0 });
                        else
                            ShowViewModel<SetEquipmentViewModel>(new { itemId = item.Id });
                    }
                );
            }
        }

        public MvxCommand<int> DeleteEquipmentCommand
        {
            get
            {
                // Removes the first Equipment entry whose Id matches, searching the current sheet
                // in place.
                return new MvxCommand<int>(
                    (itemId) => CharacterSheet.Equipment.Remove(CharacterSheet.Equipment.FirstOrDefault(e => e.Id == itemId))
                );
            }
        }

        public EquipmentViewModel(IWorkingCharacterSheetService workingCharacterSheetService)
        {
            _workingCharacterSheetService = (WorkingCharacterSheetService)workingCharacterSheetService;
        }
    }
}
