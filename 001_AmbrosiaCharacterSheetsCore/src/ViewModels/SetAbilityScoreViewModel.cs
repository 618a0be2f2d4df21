/*
 * Looks up one ability score of the working character sheet by id so a view can show it. Init must
 * run before AbilityScore is read: it searches every group's scores and leaves AbilityScore null
 * if the id is not found. SetAbilityScoreCommand only closes the view and saves nothing here.
 */
using static AmbrosiaCharacterSheets.Core.Models.CharacterSheet;
using AmbrosiaCharacterSheets.Core.Services.Working;
using MvvmCross.Core.ViewModels;
using System.Linq;

namespace AmbrosiaCharacterSheets.Core.ViewModels
{
    public class SetAbilityScoreViewModel : MvxViewModel
    {
        private readonly WorkingCharacterSheetService _workingCharacterSheetService;

        public SetAbilityScoreViewModel(IWorkingCharacterSheetService workingCharacterSheetService)
        {
            _workingCharacterSheetService = (WorkingCharacterSheetService)workingCharacterSheetService;
        }

        private AbilityScore _abilityScore;
        public AbilityScore AbilityScore {  get { return _abilityScore; } }

        int _abilityScoreId;

        public void Init(int abilityScoreId)
        {
            _abilityScoreId = abilityScoreId;
            // This takes the first ability score with the given id across all groups, and gives
            // null when none matches.
            _abilityScore = _workingCharacterSheetService.CurrentCharacterSheet.AbilityScoreGroups.SelectMany(g => g.AbilityScores).FirstOrDefault(a => a.Id == _abilityScoreId);
        }

        public MvxCommand SetAbilityScoreCommand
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
