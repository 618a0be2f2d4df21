/*
 * Hosts the main menu. The constructor starts the database data install and creates the character
 * overview and info fragments, both sharing its database service. ShowTutorial opens the tutorial
 * only while the stored application settings ask for it.
 */
using AmbrosiaCharacterSheets.Core.Services.DataStore;
using AmbrosiaCharacterSheets.Core.ViewModels.CharacterSheetViewFragments;
using MvvmCross.Core.ViewModels;

namespace AmbrosiaCharacterSheets.Core.ViewModels
{
    public class MainMenuViewModel : MvxViewModel
    {
        private readonly IAmbrosiaDatabaseService _ambrosiaDatabaseService;

        private CharacterOverviewViewModel _fragmentCharacterOverview;
        public CharacterOverviewViewModel FragmentCharacterOverview
        {
            get { return _fragmentCharacterOverview; }
            private set { _fragmentCharacterOverview = value; RaisePropertyChanged(() => FragmentCharacterOverview); }
        }

        private InfoViewModel _fragmentInfo;
        public InfoViewModel FragmentInfo
        {
            get { return _fragmentInfo; }
            private set { _fragmentInfo = value; RaisePropertyChanged(() => FragmentInfo); }
        }


        public bool DoShowToturial
        {
            // The settings are fetched from the database service on every get.
            get { return _ambrosiaDatabaseService.GetApplicationSettings().ShowTutorial; }
        }

        public MvxCommand ShowTutorial
        {
            get
            {
                return new MvxCommand(() =>
                {
                    if (DoShowToturial)
                        ShowViewModel<TutorialViewModel>();
                }
                );
            }
        }

        public MainMenuViewModel(IAmbrosiaDatabaseService ambrosiaDatabaseService)
        {
            _ambrosiaDatabaseService = ambrosiaDatabaseService;

            // The returned value is neither awaited nor kept, so the constructor does not wait for
            // the install to finish before building the fragments.
            _ambrosiaDatabaseService.InstallDatabaseDataAsync();

            // The fragments are created directly with new and set through private setters that
            // raise change notifications.
            FragmentCharacterOverview = new CharacterOverviewViewModel(_ambrosiaDatabaseService);
            FragmentInfo = new InfoViewModel(_ambrosiaDatabaseService);
        }
    }
}
