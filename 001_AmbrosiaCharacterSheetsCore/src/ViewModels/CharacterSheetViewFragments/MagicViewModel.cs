/*
 * Gives the magic tab. It holds two child SpellViewModels over the same working service, one for
 * spells and one for rituals, plus commands that open the magic-skill and magic-type editors
 * without parameters.
 */
using AmbrosiaCharacterSheets.Core.Models;
using static AmbrosiaCharacterSheets.Core.Models.Magic;
using AmbrosiaCharacterSheets.Core.Services.DataStore;
using AmbrosiaCharacterSheets.Core.Services.Working;
using AmbrosiaCharacterSheets.Core.ViewModels.MagicViewFragments;
using MvvmCross.Core.ViewModels;

namespace AmbrosiaCharacterSheets.Core.ViewModels.CharacterSheetViewFragments
{
    public class MagicViewModel : MvxViewModel
    {
        #region Fields

        private readonly IAmbrosiaDatabaseService _ambrosiaDatabaseService;
        private readonly WorkingCharacterSheetService _workingCharacterSheetService;

        private SpellViewModel _spells;
        private SpellViewModel _rituals;

        #endregion

        public CharacterSheet CharacterSheet
        {
            get
            {
                return _workingCharacterSheetService.CurrentCharacterSheet;
            }
        }

        public SpellViewModel Spells
        {
            get
            {
                // Created on first read and kept, so bindings always see one spells list per view
                // model.
                if (_spells == null)
                {
                    _spells = new SpellViewModel(
                        _workingCharacterSheetService,
                        MagicUseType.Spell
                    );
                }

                return _spells;
            }
        }

        public SpellViewModel Rituals
        {
            get
            {
                if (_rituals == null)
                {
                    // Same service as Spells, differing only in MagicUseType.Ritual.
                    _rituals = new SpellViewModel(
                        _workingCharacterSheetService,
                        MagicUseType.Ritual
                    );
                }

                return _rituals;
            }
        }

        public MvxCommand OpenMagicSkillCommand
        {
            get
            {
                // A new command is built on each read, and the target gets no navigation
                // parameters.
                return new MvxCommand(
                    () => ShowViewModel<SetMagicSkillViewModel>()
                );
            }
        }

        public MvxCommand SetMagicTypesCommand
        {
            get
            {
                return new MvxCommand(
                    () => ShowViewModel<SetMagicTypesViewModel>()
                );
            }
        }

        public MagicViewModel(
            IAmbrosiaDatabaseService ambrosiaDatabaseService,
            IWorkingCharacterSheetService workingCharacterSheetService
            )
        {
            _ambrosiaDatabaseService = ambrosiaDatabaseService;
            _workingCharacterSheetService = (WorkingCharacterSheetService)workingCharacterSheetService;
        }
    }
}
