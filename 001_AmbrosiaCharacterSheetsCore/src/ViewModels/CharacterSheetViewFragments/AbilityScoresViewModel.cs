/*
 * Gives the ability-score tab of the character sheet. It reads and edits the current sheet held by
 * the working character sheet service. The three Is...Selected flags share one index, which
 * chooses which of the sheet's AbilityScoreGroups SelectedAbilityScoreGroup returns. Three
 * commands open other view models with an id or a type as the navigation parameter. The delete
 * command removes a characteristic binding from the sheet's lists in place.
 */
using System.Linq;
using AmbrosiaCharacterSheets.Core.Models;
using static AmbrosiaCharacterSheets.Core.Models.CharacterSheet;
using AmbrosiaCharacterSheets.Core.Services.Working;
using MvvmCross.Core.ViewModels;

namespace AmbrosiaCharacterSheets.Core.ViewModels.CharacterSheetViewFragments
{
    public class AbilityScoresViewModel : MvxViewModel
    {
        #region Fields

        private readonly WorkingCharacterSheetService _workingCharacterSheetService;

        /// <summary>
        /// Index into CharacterSheet.AbilityScoreGroups: 0 for physical, 1 for mental and 2 for
        /// social, as the three getters read it. The value only ever moves among these three, so
        /// the sheet needs at least three groups.
        /// </summary>
        private int _selectedAbilityGroup = 0;

        /// <summary>
        /// Each command is created on its first read and then kept, so repeated binding reads get
        /// the same instance.
        /// </summary>
        private MvxCommand<AbilityScore> _setAbilityScoreCommand;
        private MvxCommand<AbilityScore.AbilityScoreType> _addCharacteristicBindingCommand;
        private MvxCommand<CharacteristicBinding> _openCharacteristicInfoCommand;
        private MvxCommand<int> _deleteCharacteristicBindingCommand;

        #endregion

        public CharacterSheet CharacterSheet
        {
            get
            {
                return _workingCharacterSheetService.CurrentCharacterSheet;
            }
        }

        public bool IsPhysicalAbilityGroupSelected
        {
            get
            {
                return _selectedAbilityGroup == 0;
            }
            set
            {
                // Clearing the selected group's flag moves the selection on to the next group rather
                // than leaving none selected, so exactly one flag is always true. Clearing another
                // flag leaves the selection as it is.
                if (value)
                    _selectedAbilityGroup = 0;
                else if (_selectedAbilityGroup == 0)
                    _selectedAbilityGroup = 1;

                // All four names are raised on every set, even when the index stays the same, so
                // the toggles and the group view re-read together.
                RaisePropertyChanged("SelectedAbilityScoreGroup");
                RaisePropertyChanged("IsPhysicalAbilityGroupSelected");
                RaisePropertyChanged("IsMentalAbilityGroupSelected");
                RaisePropertyChanged("IsSocialAbilityGroupSelected");
            }
        }

        public bool IsMentalAbilityGroupSelected
        {
            get
            {
                return _selectedAbilityGroup == 1;
            }
            set
            {
                // Example: with Mental selected (1), setting this to false gives 2 (Social).
                // Setting Physical to false while Mental is selected leaves the index at 1.
                if (value)
                    _selectedAbilityGroup = 1;
                else if (_selectedAbilityGroup == 1)
                    _selectedAbilityGroup = 2;

                RaisePropertyChanged("SelectedAbilityScoreGroup");
                RaisePropertyChanged("IsPhysicalAbilityGroupSelected");
                RaisePropertyChanged("IsMentalAbilityGroupSelected");
                RaisePropertyChanged("IsSocialAbilityGroupSelected");
            }
        }

        public bool IsSocialAbilityGroupSelected
        {
            get
            {
                return _selectedAbilityGroup == 2;
            }
            set
            {
                if (value)
                    _selectedAbilityGroup = 2;
                else if (_selectedAbilityGroup == 2)
                    _selectedAbilityGroup = 0;

                RaisePropertyChanged("SelectedAbilityScoreGroup");
                RaisePropertyChanged("IsPhysicalAbilityGroupSelected");
                RaisePropertyChanged("IsMentalAbilityGroupSelected");
                RaisePropertyChanged("IsSocialAbilityGroupSelected");
            }
        }

        public AbilityScoreGroup SelectedAbilityScoreGroup
        {
            get
            {
                // Reads the sheet live on each get, so a different current sheet in the service
                // shows up at the next notification.
                return CharacterSheet.AbilityScoreGroups[_selectedAbilityGroup];
            }
        }

        public MvxCommand<AbilityScore> SetAbilityScoreCommand
        {
            get
            {
                if (_setAbilityScoreCommand == null)
                {
                    _setAbilityScoreCommand = new MvxCommand<AbilityScore>(
                        abilityScore => SetAbilityScore(abilityScore)
                    );
                }

                return _setAbilityScoreCommand;
            }
        }

        public MvxCommand<AbilityScore.AbilityScoreType> AddCharacteristicBindingCommand
        {
            get
            {
                if (_addCharacteristicBindingCommand == null)
                {
                    _addCharacteristicBindingCommand = new MvxCommand<AbilityScore.AbilityScoreType>(
                        abilityScoreType => AddCharacteristicBinding(abilityScoreType)
                    );
                }

                return _addCharacteristicBindingCommand;
            }
        }

        public MvxCommand<CharacteristicBinding> OpenCharacteristicInfoCommand
        {
            get
            {
                if (_openCharacteristicInfoCommand == null)
                {
                    _openCharacteristicInfoCommand = new MvxCommand<CharacteristicBinding>(
                        characteristicBinding => OpenCharacteristicInfo(characteristicBinding)
                    );
                }

                return _openCharacteristicInfoCommand;
            }
        }

        public MvxCommand<int> DeleteCharacteristicBindingCommand
        {
            get
            {
                if (_deleteCharacteristicBindingCommand == null)
                {
                    _deleteCharacteristicBindingCommand = new MvxCommand<int>(
                        bindingId => DeleteCharacteristicBinding(bindingId)
                    );
                }

                return _deleteCharacteristicBindingCommand;
            }
        }

        public AbilityScoresViewModel(IWorkingCharacterSheetService workingCharacterSheetService)
        {
            // The injected service must be a WorkingCharacterSheetService, because the cast throws
            // for any other implementation.
            _workingCharacterSheetService = (WorkingCharacterSheetService)workingCharacterSheetService;
        }

        private void SetAbilityScore(AbilityScore abilityScore)
        {
            // Only the score's Id travels as the navigation parameter, so the target view model
            // looks up the score itself; a null abilityScore throws here.
            ShowViewModel<SetAbilityScoreViewModel>(new { abilityScoreId = abilityScore.Id });
        }

        private void AddCharacteristicBinding(AbilityScore.AbilityScoreType abilityScoreType)
        {
            ShowViewModel<AddCharacteristicBindingViewModel>(new { abilityScoreType = abilityScoreType });
        }

        private void OpenCharacteristicInfo(CharacteristicBinding characteristicBinding)
        {
            // Passes the characteristic's id, not the binding's own Id that the delete command
            // uses.
            ShowViewModel<CharacteristicInfoViewModel>(new { characteristicId = characteristicBinding.CharacteristicId });
        }

        private void DeleteCharacteristicBinding(int bindingId)
        {
            // FlawsAndTraumas is searched first. If an id appears there and also among skills,
            // only the flaw entry is removed.
            CharacteristicBinding binding = _workingCharacterSheetService.CurrentCharacterSheet.FlawsAndTraumas
                .FirstOrDefault(c => c.Id == bindingId);

            if (binding != null)
            {
                _workingCharacterSheetService.CurrentCharacterSheet.FlawsAndTraumas.Remove(binding);
                return;
            }

            // Groups and scores are walked in list order and the method returns after the first
            // removal. An id found nowhere leaves the sheet unchanged.
            foreach (AbilityScoreGroup group in _workingCharacterSheetService.CurrentCharacterSheet.AbilityScoreGroups)
            {
                foreach (AbilityScore score in group.AbilityScores)
                {
                    binding = score.SkillsAndTalents.FirstOrDefault(c => c.Id == bindingId);

                    if (binding != null)
                    {
                        score.SkillsAndTalents.Remove(binding);
                        return;
                    }
                }
            }
        }
    }
}
