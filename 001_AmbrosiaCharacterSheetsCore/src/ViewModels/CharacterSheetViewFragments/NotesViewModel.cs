/*
 * Binds the notes text straight to the current sheet held by the working service.
 */
using AmbrosiaCharacterSheets.Core.Services.Working;
using MvvmCross.Core.ViewModels;

namespace AmbrosiaCharacterSheets.Core.ViewModels.CharacterSheetViewFragments
{
    public class NotesViewModel : MvxViewModel
    {
        private readonly WorkingCharacterSheetService _workingCharacterSheetService;

        public string Notes
        {
            get
            {
                return _workingCharacterSheetService.CurrentCharacterSheet.Notes;
            }
            set
            {
                // Writes go to the live sheet at once, and "Notes" is raised so that bound views
                // refresh.
                _workingCharacterSheetService.CurrentCharacterSheet.Notes = value;
                RaisePropertyChanged("Notes");
            }
        }

        public NotesViewModel(IWorkingCharacterSheetService workingCharacterSheetService)
        {
            _workingCharacterSheetService = (WorkingCharacterSheetService)workingCharacterSheetService;
        }
    }
}
