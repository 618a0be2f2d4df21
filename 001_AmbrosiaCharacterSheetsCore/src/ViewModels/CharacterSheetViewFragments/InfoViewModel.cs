/*
 * Supplies the RestartTutorial command, which opens the tutorial screen. A new command object is
 * built every time the property is read.
 */
using AmbrosiaCharacterSheets.Core.Services.DataStore;
using MvvmCross.Core.ViewModels;

namespace AmbrosiaCharacterSheets.Core.ViewModels.CharacterSheetViewFragments
{
    public class InfoViewModel : MvxViewModel
    {
        private readonly IAmbrosiaDatabaseService _ambrosiaDatabaseService;

        public InfoViewModel(IAmbrosiaDatabaseService ambrosiaDatabaseService)
        {
            _ambrosiaDatabaseService = ambrosiaDatabaseService;
        }

        public MvxCommand RestartTutorial
        {
            get
            {
                return new MvxCommand(() =>
                {
                    ShowViewModel<TutorialViewModel>();
                }
                );
            }
        }
    }
}
