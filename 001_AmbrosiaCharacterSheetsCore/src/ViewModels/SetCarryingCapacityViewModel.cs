/*
 * Exposes the working character sheet for its carrying-capacity view. The view binds to the sheet
 * object itself, so changes land on it directly; going back only closes, and nothing is saved
 * here.
 */
using AmbrosiaCharacterSheets.Core.Models;
using AmbrosiaCharacterSheets.Core.Services.Working;
using MvvmCross.Core.ViewModels;

namespace AmbrosiaCharacterSheets.Core.ViewModels
{
    public class SetCarryingCapacityViewModel : MvxViewModel
    {
        private WorkingCharacterSheetService _workingCharacterSheetService;

        public CharacterSheet CharacterSheet { get { return _workingCharacterSheetService.CurrentCharacterSheet; } }

        public MvxCommand GoBackCommand { get { return new MvxCommand(() => Close(this)); } }

        public SetCarryingCapacityViewModel(IWorkingCharacterSheetService workingCharacterSheetService)
        {
            _workingCharacterSheetService = (WorkingCharacterSheetService)workingCharacterSheetService;
        }

        /// <summary>
        /// Takes no navigation parameters.
        /// </summary>
        public void Init()
        {

        }
    }
}
