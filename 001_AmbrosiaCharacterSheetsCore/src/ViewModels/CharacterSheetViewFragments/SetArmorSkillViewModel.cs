/*
 * Shows the character's Strength total for setting the armour skill. Init finds that score on the
 * current sheet, and GoBackCommand closes the view.
 */
using System.Linq;
using AmbrosiaCharacterSheets.Core.Models;
using static AmbrosiaCharacterSheets.Core.Models.CharacterSheet;
using AmbrosiaCharacterSheets.Core.Services.Working;
using MvvmCross.Core.ViewModels;

namespace AmbrosiaCharacterSheets.Core.ViewModels.CharacterSheetViewFragments
{
    public class SetArmorSkillViewModel : MvxViewModel
    {
        private readonly WorkingCharacterSheetService _workingCharacterSheetService;
        private AbilityScore _abilityScore;

        public CharacterSheet CharacterSheet
        {
            get
            {
                return _workingCharacterSheetService.CurrentCharacterSheet;
            }
        }

        public int AbilityScore
        {
            get
            {
                // Init must run first. If Init was skipped or found no Strength score,
                // _abilityScore is null and this getter throws.
                return _abilityScore.AbilityScoreTotal;
            }
        }

        public MvxCommand GoBackCommand
        {
            get
            {
                return new MvxCommand(
                    () => Close(this)
                );
            }
        }

        public SetArmorSkillViewModel(IWorkingCharacterSheetService workingCharacterSheetService)
        {
            _workingCharacterSheetService = (WorkingCharacterSheetService)workingCharacterSheetService;
        }

        public void Init()
        {
            // Flattens every group's scores and takes the first one of type Strength, in group
            // order.
            _abilityScore = _workingCharacterSheetService.CurrentCharacterSheet.AbilityScoreGroups
                .SelectMany(g => g.AbilityScores)
                .FirstOrDefault(a => a.AbilityType == Models.CharacterSheet.AbilityScore.AbilityScoreType.Strength);
        }
    }
}
