/*
 * Holds the name for a new character sheet and offers two commands that both return to the main
 * menu. The add command also stores the sheet first; the cancel command does not. Setting the name
 * raises change notifications for both the name and CanAdd, so views bound to CanAdd re-check it
 * on every edit.
 */
using AmbrosiaCharacterSheets.Core.Models;
using AmbrosiaCharacterSheets.Core.Services.DataStore;
using MvvmCross.Core.ViewModels;

namespace AmbrosiaCharacterSheets.Core.ViewModels
{
    public class AddCharacterSheetViewModel : MvxViewModel
    {
        private string _characterSheetName;
        public string CharacterSheetName 
        {
            get
            {
                return _characterSheetName;
            }
            set
            {
                _characterSheetName = value;
                RaisePropertyChanged(() => CharacterSheetName);
                // CanAdd depends on the name, so it must be re-announced here or bound controls
                // would keep the stale value.
                RaisePropertyChanged(() => CanAdd);
            }
        }

        public bool CanAdd
        {
            get
            {
                // A null or empty name gives false, while a name of only spaces such as "  " gives
                // true.
                return !string.IsNullOrEmpty(CharacterSheetName);
            }
        }

        IAmbrosiaDatabaseService _ambrosiaDatabaseService;
        public AddCharacterSheetViewModel(IAmbrosiaDatabaseService ambrosiaDatabaseService)
        {
            _ambrosiaDatabaseService = ambrosiaDatabaseService;
        }

        #region Commands

        MvxCommand _addCharacterSheetCommand;
        public MvxCommand AddCharacterSheetCommand
        { 
            get
            {
                // The command is built on first access and then reused, so every caller gets the
                // same instance.
                _addCharacterSheetCommand = _addCharacterSheetCommand ??
                    new MvxCommand(AddCharacterSheet);
                return _addCharacterSheetCommand;
            }
        }

        private void AddCharacterSheet()
        {
            // The new sheet carries only the entered name; any other values are whatever the
            // CharacterSheet constructor sets.
            _ambrosiaDatabaseService.AddCharacterSheet(new CharacterSheet() { Name = CharacterSheetName });

            ShowViewModel<MainMenuViewModel>();
        }


        MvxCommand _cancelAddCharacterSheetCommand;
        public MvxCommand CancelAddCharacterSheetCommand
        { 
            get
            {
                _cancelAddCharacterSheetCommand = _cancelAddCharacterSheetCommand ??
                    new MvxCommand(CancelAddCharacterSheet);
                return _cancelAddCharacterSheetCommand;
            }
        }

        private void CancelAddCharacterSheet()
        {
            ShowViewModel<MainMenuViewModel>();
        }

        #endregion
    }
}
