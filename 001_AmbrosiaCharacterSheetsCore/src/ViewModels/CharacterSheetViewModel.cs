/*
 * Hosts the character sheet screen as seven fragment view models, one per section: general,
 * ability scores, injuries, combat, magic, equipment and notes. All of them are given the same
 * working character sheet service instance, and some also get the database service. Init selects a
 * sheet in that shared service by its id. SaveCharacterSheet writes the service's current sheet
 * back through the database service. The fragments are built in the constructor, before Init has
 * run, so at that moment this view model has not yet selected any sheet.
 */
using AmbrosiaCharacterSheets.Core.Models;
using AmbrosiaCharacterSheets.Core.Services.DataStore;
using AmbrosiaCharacterSheets.Core.Services.Working;
using AmbrosiaCharacterSheets.Core.ViewModels.CharacterSheetViewFragments;
using MvvmCross.Core.ViewModels;

namespace AmbrosiaCharacterSheets.Core.ViewModels
{
    public class CharacterSheetViewModel : MvxViewModel
    {
        private GeneralViewModel _fragmentGeneral;
        private AbilityScoresViewModel _fragmentAbilityScores;
        private InjuryViewModel _fragmentInjuries;
        private CombatViewModel _fragmentCombat;
        private MagicViewModel _fragmentMagic;
        private EquipmentViewModel _fragmentEquipment;
        private NotesViewModel _fragmentNotes;

        /// <summary>
        /// Used here only by SaveCharacterSheet; the fragments receive their own reference through
        /// their constructors.
        /// </summary>
        private IAmbrosiaDatabaseService _ambrosiaDatabaseService;
        /// <summary>
        /// Kept as the concrete type, because this class calls SelectCharacterSheet and
        /// CurrentCharacterSheet on it.
        /// </summary>
        private WorkingCharacterSheetService _workingCharacterSheetService;


        #region Public companion view properties

        public GeneralViewModel FragmentGeneral
        {
            get
            {
                return _fragmentGeneral;
            }
            // Each fragment setter is private and called only from the constructor, so every
            // fragment instance lives as long as this view model.
            private set
            {
                _fragmentGeneral = value;
                RaisePropertyChanged(() => FragmentGeneral);
            }
        }

        public AbilityScoresViewModel FragmentAbilityScores
        {
            get
            {
                return _fragmentAbilityScores;
            }
            private set
            {
                _fragmentAbilityScores = value;
                RaisePropertyChanged(() => FragmentAbilityScores);
            }
        }

        public InjuryViewModel FragmentInjuries
        {
            get
            {
                return _fragmentInjuries;
            }
            private set
            {
                _fragmentInjuries = value;
                RaisePropertyChanged(() => FragmentInjuries);
            }
        }

        public CombatViewModel FragmentCombat
        {
            get
            {
                return _fragmentCombat;
            }
            private set
            {
                _fragmentCombat = value;
                RaisePropertyChanged(() => FragmentCombat);
            }
        }

        public MagicViewModel FragmentMagic
        {
            get
            {
                return _fragmentMagic;
            }
            private set
            {
                _fragmentMagic = value;
                RaisePropertyChanged(() => FragmentMagic);
            }
        }

        public EquipmentViewModel FragmentEquipment
        {
            get
            {
                return _fragmentEquipment;
            }
            private set
            {
                _fragmentEquipment = value;
                RaisePropertyChanged(() => FragmentEquipment);
            }
        }

        public NotesViewModel FragmentNotes
        {
            get
            {
                return _fragmentNotes;
            }
            private set
            {
                _fragmentNotes = value;
                RaisePropertyChanged(() => FragmentNotes);
            }
        }

        #endregion
       
        public CharacterSheetViewModel(IAmbrosiaDatabaseService ambrosiaDatabaseService, 
            IWorkingCharacterSheetService workingCharacterSheetService)
        {
            _ambrosiaDatabaseService = ambrosiaDatabaseService;
            // A direct cast, so passing any other implementation of the interface throws
            // InvalidCastException here.
            _workingCharacterSheetService = (WorkingCharacterSheetService)workingCharacterSheetService;

            // The same service instance goes to every fragment, so a change made in one section is
            // visible to the others through the shared current sheet.
            FragmentGeneral = new GeneralViewModel(ambrosiaDatabaseService, workingCharacterSheetService);
            FragmentAbilityScores = new AbilityScoresViewModel(workingCharacterSheetService);
            FragmentInjuries = new InjuryViewModel(workingCharacterSheetService);
            FragmentCombat = new CombatViewModel(ambrosiaDatabaseService, workingCharacterSheetService);
            FragmentMagic = new MagicViewModel(ambrosiaDatabaseService, workingCharacterSheetService);
            FragmentEquipment = new EquipmentViewModel(workingCharacterSheetService);
            FragmentNotes = new NotesViewModel(workingCharacterSheetService);
        }

        /// <summary>
        /// Receives the id of the sheet to open and makes it the current sheet in the shared
        /// working service.
        /// </summary>
        public void Init(int characterSheetId)
        {
            _workingCharacterSheetService.SelectCharacterSheet(characterSheetId);
        }

        /// <summary>
        /// Saves the in-memory current sheet, including any edits made through the fragments, by
        /// handing it to the database service as an update.
        /// </summary>
        public void SaveCharacterSheet()
        {
            _ambrosiaDatabaseService.UpdateCharacterSheet(_workingCharacterSheetService.CurrentCharacterSheet);
        }
    }
}
