/*
 * Gives the injury tab. It exposes the current sheet and one selected ability-score group, chosen
 * by three mutually exclusive flags over a shared index, with the same rules as the ability-score
 * tab.
 */
using AmbrosiaCharacterSheets.Core.Models;
using static AmbrosiaCharacterSheets.Core.Models.CharacterSheet;
using AmbrosiaCharacterSheets.Core.Services.Working;
using MvvmCross.Core.ViewModels;

namespace AmbrosiaCharacterSheets.Core.ViewModels.CharacterSheetViewFragments
{
    public class InjuryViewModel : MvxViewModel
    {
        private readonly WorkingCharacterSheetService _workingCharacterSheetService;
        /// <summary>
        /// 0, 1 and 2 select the physical, mental and social entries of AbilityScoreGroups.
        /// </summary>
        private int _selectedAbilityGroup = 0;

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
                // Clearing the selected group's flag selects the next group in turn, so one group is
                // always selected; clearing another flag changes nothing.
                if (value)
                    _selectedAbilityGroup = 0;
                else if (_selectedAbilityGroup == 0)
                    _selectedAbilityGroup = 1;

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
                // Example: with Social selected (2), setting Mental to false changes nothing.
                // Setting Social to false wraps the index back to 0 (Physical).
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
                // Indexes the live sheet, so AbilityScoreGroups must hold at least three entries.
                return CharacterSheet.AbilityScoreGroups[_selectedAbilityGroup];
            }
        }

        public InjuryViewModel(IWorkingCharacterSheetService workingCharacterSheetService)
        {
            // The injected service must be a WorkingCharacterSheetService for this cast to
            // succeed.
            _workingCharacterSheetService = (WorkingCharacterSheetService)workingCharacterSheetService;
        }
    }
}
