/*
 * Backs the list of character sheets. The summaries are read from the database on the first access
 * to CharacterSheets and kept in one observable collection, which later deletions update in place.
 * Commands open a sheet, open the add-sheet screen, delete a sheet by id from both the database
 * and the collection, and toggle SelectionMode. Each command is created on its first read and
 * reused afterwards.
 */
using AmbrosiaCharacterSheets.Core.Models;
using AmbrosiaCharacterSheets.Core.Services.DataStore;
using MvvmCross.Core.ViewModels;
using System.Collections.ObjectModel;
using System.Linq;

namespace AmbrosiaCharacterSheets.Core.ViewModels.CharacterSheetViewFragments
{
    public class CharacterOverviewViewModel : MvxViewModel
    {
        private readonly IAmbrosiaDatabaseService _ambrosiaDatabaseService;

        public CharacterOverviewViewModel(IAmbrosiaDatabaseService ambrosiaDatabaseService)
        {
            _ambrosiaDatabaseService = ambrosiaDatabaseService;
        }

        private ObservableCollection<CharacterSheet> _characterSheets;
        /// <summary>
        /// The first get fills the collection from GetCharacterSheetsSummary and later gets return
        /// the same instance, so the list is not reloaded unless the property is replaced.
        /// </summary>
        public ObservableCollection<CharacterSheet> CharacterSheets
        {
            get
            {
                if (_characterSheets == null)
                {
                    _characterSheets = new ObservableCollection<CharacterSheet>();

                    foreach (var characterSheet in _ambrosiaDatabaseService.GetCharacterSheetsSummary())
                        _characterSheets.Add(characterSheet);
                }

                return _characterSheets;
            }
            // Replacing the collection raises a notification, and assigning null makes the next
            // get reload from the database.
            set { _characterSheets = value; RaisePropertyChanged(() => CharacterSheets); }
        }

        private int _selectionMode;
        /// <summary>
        /// Here StartSelectCharacterSheet only ever switches this between 0 and 1.
        /// </summary>
        public int SelectionMode
        {
            get { return _selectionMode; }
            set { _selectionMode = value; RaisePropertyChanged(() => SelectionMode); }
        }

        MvxCommand<CharacterSheet> _clickCharacterSheetCommand;
        public MvxCommand<CharacterSheet> ClickCharacterSheetCommand
        {
            get
            {
                if (_clickCharacterSheetCommand == null)
                {
                    _clickCharacterSheetCommand = new MvxCommand<CharacterSheet>(SelectCharacterSheet);
                }

                return _clickCharacterSheetCommand;
            }
        }

        MvxCommand<int> _deleteCharacterSheetCommand;
        public MvxCommand<int> DeleteCharacterSheetCommand
        {
            get
            {
                if (_deleteCharacterSheetCommand == null)
                {
                    _deleteCharacterSheetCommand = new MvxCommand<int>(DeleteCharacterSheet);
                }

                return _deleteCharacterSheetCommand;
            }
        }

        MvxCommand _addCharacterSheetCommand;
        public MvxCommand AddCharacterSheetCommand
        {
            get
            {
                if (_addCharacterSheetCommand == null)
                {
                    _addCharacterSheetCommand = new MvxCommand(AddCharacterSheet);
                }

                return _addCharacterSheetCommand;
            }
        }

        MvxCommand _startSelectCharacterSheetCommand;
        public MvxCommand StartSelectCharacterSheetCommand
        {
            get
            {
                if (_startSelectCharacterSheetCommand == null)
                {
                    _startSelectCharacterSheetCommand = new MvxCommand(StartSelectCharacterSheet);
                }

                return _startSelectCharacterSheetCommand;
            }
        }

        private void SelectCharacterSheet(CharacterSheet characterSheet)
        {
            // The sheet id is passed as an anonymous-object navigation parameter, so
            // characterSheet must not be null.
            ShowViewModel<CharacterSheetViewModel>(new { characterSheetId = characterSheet.Id });
        }

        private void DeleteCharacterSheet(int id)
        {
            // The database row is deleted first, then the collection is searched by id. If no
            // entry matches, FirstOrDefault gives null and Remove returns false, leaving the
            // collection unchanged.
            _ambrosiaDatabaseService.DeleteCharacterSheet(id);
            CharacterSheets.Remove(CharacterSheets.FirstOrDefault(c => c.Id == id));
        }

        private void AddCharacterSheet()
        {
            ShowViewModel<AddCharacterSheetViewModel>();
        }

        private void StartSelectCharacterSheet()
        {
            // This works as a toggle: 0 becomes 1, and any other value becomes 0.
            SelectionMode = SelectionMode == 0 ? 1 : 0;
        }
    }
}
