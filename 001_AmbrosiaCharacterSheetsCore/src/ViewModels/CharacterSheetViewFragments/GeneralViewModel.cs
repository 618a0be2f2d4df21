/*
 * Gives the general tab: it exposes the current sheet from the working service and the list of
 * descents read from the database service.
 */
using System.Collections.Generic;
using AmbrosiaCharacterSheets.Core.Models;
using AmbrosiaCharacterSheets.Core.Services.DataStore;
using AmbrosiaCharacterSheets.Core.Services.Working;
using MvvmCross.Core.ViewModels;

namespace AmbrosiaCharacterSheets.Core.ViewModels.CharacterSheetViewFragments
{
    public class GeneralViewModel : MvxViewModel
    {
        private readonly IAmbrosiaDatabaseService _ambrosiaDatabaseService;
        private readonly WorkingCharacterSheetService _workingCharacterSheetService;

        private IEnumerable<Descent> _descents;

        public CharacterSheet CharacterSheet
        {
            get
            {
                return _workingCharacterSheetService.CurrentCharacterSheet;
            }
        }

        public IEnumerable<Descent> Descents
        {
            get
            {
                // The database is queried on the first read only. Later reads return the same
                // cached list for the life of this view model.
                if(_descents == null)
                {
                    _descents = _ambrosiaDatabaseService.GetDescents();
                }

                return _descents;
            }
        }

        public GeneralViewModel(
            IAmbrosiaDatabaseService ambrosiaDatabaseService,
            IWorkingCharacterSheetService workingCharacterSheetService
            )
        {
            _ambrosiaDatabaseService = ambrosiaDatabaseService;
            _workingCharacterSheetService = (WorkingCharacterSheetService)workingCharacterSheetService;
        }
    }
}
