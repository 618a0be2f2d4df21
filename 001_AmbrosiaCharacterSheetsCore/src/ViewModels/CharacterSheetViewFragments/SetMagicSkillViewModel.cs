/*
 * Exposes the working character sheet to a magic skill screen, along with a command that closes
 * it. CharacterSheet reads through to the service on each get, so it reflects whichever sheet is
 * current, but no change notification is raised when that sheet changes.
 */
using AmbrosiaCharacterSheets.Core.Models;
using AmbrosiaCharacterSheets.Core.Services.Working;
using MvvmCross.Core.ViewModels;

namespace AmbrosiaCharacterSheets.Core.ViewModels.CharacterSheetViewFragments
{
    public class SetMagicSkillViewModel : MvxViewModel
    {
        private readonly WorkingCharacterSheetService _workingCharacterSheetService;

        public CharacterSheet CharacterSheet
        {
            get { return _workingCharacterSheetService.CurrentCharacterSheet; }
        }


        public SetMagicSkillViewModel(IWorkingCharacterSheetService workingCharacterSheetService)
        {
            // Casting to the concrete class throws InvalidCastException if another implementation
            // is injected.
            _workingCharacterSheetService = (WorkingCharacterSheetService)workingCharacterSheetService;
        }

        public void Init()
        {
        }

        public MvxCommand GoBackCommand
        {
            get
            {
                return new MvxCommand(() =>
                    Close(this)
                );
            }
        }
    }
}
