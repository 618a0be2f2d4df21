/*
 * Lets the user pick one characteristic to attach to the working character sheet. It offers either
 * a skill or talent for a given ability score type, or a flaw or trauma. Init must run first: it
 * stores the ability score type, which sets the mode through IsSkillOrTalent, and it fills the
 * candidate list from the database, filtered against the current sheet. Title, label and
 * description follow that mode and the selection. AddCharacteristicCommand adds a binding for the
 * selected item to the sheet, passes the whole sheet to the database service and closes the view.
 */
using AmbrosiaCharacterSheets.Core.Helpers;
using AmbrosiaCharacterSheets.Core.Models;
using static AmbrosiaCharacterSheets.Core.Models.CharacterSheet.AbilityScore;
using AmbrosiaCharacterSheets.Core.Services.DataStore;
using AmbrosiaCharacterSheets.Core.Services.Working;
using MvvmCross.Core.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace AmbrosiaCharacterSheets.Core.ViewModels
{
    public class AddCharacteristicBindingViewModel : MvxViewModel
    {
        private readonly IAmbrosiaDatabaseService _ambrosiaDatabaseService;
        private readonly WorkingCharacterSheetService _workingCharacterSheetService;

        public AddCharacteristicBindingViewModel(IAmbrosiaDatabaseService ambrosiaDatabaseService, IWorkingCharacterSheetService workingCharacterSheetService)
        {
            _ambrosiaDatabaseService = ambrosiaDatabaseService;
            // The interface is cast to the concrete class, so any other implementation injected
            // here throws InvalidCastException.
            _workingCharacterSheetService = (WorkingCharacterSheetService)workingCharacterSheetService;
        }

        /// <summary>
        /// This stays null until Init runs, and it is built only once, so it does not follow later
        /// changes to the sheet.
        /// </summary>
        private List<Characteristic> _characteristics;
        public IEnumerable<Characteristic> Characteristics { get { return _characteristics; } }

        private Characteristic _selectedCharacteristic;
        public Characteristic SelectedCharacteristic
        {
            get { return _selectedCharacteristic; }
            // The setter also raises notifications for IsCharacteristicSelected and
            // CharacteristicDescription, because both are computed from this field and have no
            // setters of their own.
            set { _selectedCharacteristic = value; RaisePropertyChanged(() => SelectedCharacteristic); RaisePropertyChanged(() => IsCharacteristicSelected); RaisePropertyChanged(() => CharacteristicDescription); }
        }

        /// <summary>
        /// Only Init sets this field, and every mode-dependent property reads it.
        /// </summary>
        private AbilityScoreType _abilityScoreType;
        /// <summary>
        /// AbilityScoreType.Unknown is the marker for flaws and traumas; any other value means skills
        /// and talents.
        /// </summary>
        public bool IsSkillOrTalent { get { return _abilityScoreType != AbilityScoreType.Unknown; } }

        public bool IsCharacteristicSelected { get { return SelectedCharacteristic != null; } }

        public string Title
        {
            get
            {
                if (IsSkillOrTalent)
                    return MultiLanguage.GetString("AddSkillTalentTitle");

                return MultiLanguage.GetString("AddFlawTraumaTitle");
            }
        }

        public string ChooseCharacteristicLabel
        {
            get
            {
                if (IsSkillOrTalent)
                    return MultiLanguage.GetString("ChooseSkillTalent");

                return MultiLanguage.GetString("ChooseFlawTrauma");
            }
        }

        public string CharacteristicDescription
        {
            get
            {
                if (_selectedCharacteristic != null)
                    return _selectedCharacteristic.Description;

                return null;
            }
        }

        /// <summary>
        /// A characteristic is kept only if all of these hold: its AbilityType equals the given
        /// type, its Type fits the mode, no effect demands a race the sheet lacks, and it either
        /// stacks or is not yet on the sheet.
        /// </summary>
        public void Init(AbilityScoreType abilityScoreType)
        {
            _abilityScoreType = abilityScoreType;

            if (IsSkillOrTalent)
            {
                // This collects the ids of every skill and talent already bound anywhere on the
                // sheet, across all groups and scores, not just the target score. The query is
                // deferred, so it is evaluated again inside the Where for each candidate.
                var previousCharacteristics = _workingCharacterSheetService.CurrentCharacterSheet.AbilityScoreGroups
                    .SelectMany(g => g.AbilityScores)
                    .SelectMany(a => a.SkillsAndTalents)
                    .Select(c => c.CharacteristicId);

                // Talents pass only when the sheet's CanPickTalents is true, while skills always
                // pass. An effect whose RequiresRace is not Unknown rejects the characteristic
                // unless all of the sheet's race bits lie in RequiresRace. For example, with
                // RequiresRace = A | B, race A gives (A|B)&A = A and passes, but race C gives 0
                // and fails.
                _characteristics = _ambrosiaDatabaseService.GetCharacteristics()
                    .Where(c =>
                        c.AbilityType == _abilityScoreType &&
                        (
                            c.Type == Characteristic.CharacteristicType.Skill ||
                            (
                                c.Type == Characteristic.CharacteristicType.Talent &&
                                _workingCharacterSheetService.CurrentCharacterSheet.CanPickTalents
                            )
                        ) &&
                        c.Effects.Count(ef => 
                            ef.RequiresRace != Descent.RaceType.Unknown && 
                            (ef.RequiresRace & _workingCharacterSheetService.CurrentCharacterSheet.Descent.Race) 
                            != _workingCharacterSheetService.CurrentCharacterSheet.Descent.Race) == 0 &&
                        (previousCharacteristics == null || c.Stacks || !previousCharacteristics.Contains(c.Id)))
                    .ToList();
            }
            else
            {
                // These are the ids of the flaws and traumas already on the sheet, used to hide
                // non-stacking duplicates.
                var previousCharacteristics = _workingCharacterSheetService.CurrentCharacterSheet.FlawsAndTraumas.Select(c => c.CharacteristicId);

                // Flaws are offered only at level 1 and while fewer than two flaws are bound. For
                // example, with two flaws present the count is 2, so includeFlaws is false.
                var includeFlaws = _workingCharacterSheetService.CurrentCharacterSheet.Level == 1 && _workingCharacterSheetService.CurrentCharacterSheet.FlawsAndTraumas.Count(f => f.CharacteristicValue.Type == Characteristic.CharacteristicType.Flaw) < 2;
                // Whether traumas are offered depends only on the sheet's FlawsPicked flag.
                var includeTraumas = _workingCharacterSheetService.CurrentCharacterSheet.FlawsPicked;

                // The race and duplicate filters match the skill branch, and a characteristic of
                // any other Type is never offered here.
                _characteristics = _ambrosiaDatabaseService.GetCharacteristics()
                    .Where(c =>
                        c.AbilityType == _abilityScoreType && (
                            (c.Type == Characteristic.CharacteristicType.Flaw && includeFlaws) ||
                            (c.Type == Characteristic.CharacteristicType.Trauma && includeTraumas)
                        ) &&
                        c.Effects.Count(ef => 
                            ef.RequiresRace != Descent.RaceType.Unknown && 
                            (ef.RequiresRace & _workingCharacterSheetService.CurrentCharacterSheet.Descent.Race) 
                            != _workingCharacterSheetService.CurrentCharacterSheet.Descent.Race) == 0 &&
                        (previousCharacteristics == null || c.Stacks || !previousCharacteristics.Contains(c.Id)))
                    .ToList();
            }
        }

        /// <summary>
        /// The command is created on the first read and reused afterwards.
        /// </summary>
        MvxCommand _addCharacteristicCommand;
        public MvxCommand AddCharacteristicCommand
        {
            get
            {
                if (_addCharacteristicCommand == null)
                {
                    _addCharacteristicCommand = new MvxCommand(AddCharacteristic);
                }

                return _addCharacteristicCommand;
            }
        }

        /// <summary>
        /// Init must have run and a characteristic must be selected, because
        /// _selectedCharacteristic is passed unchecked into the new binding.
        /// </summary>
        private void AddCharacteristic()
        {
            if (IsSkillOrTalent)
            {
                // This takes the first ability score of the Init type across all groups. If none
                // matches, FirstOrDefault returns null and the next line throws
                // NullReferenceException.
                var scoreGroup = _workingCharacterSheetService.CurrentCharacterSheet.AbilityScoreGroups
                    .SelectMany(g => g.AbilityScores)
                    .FirstOrDefault(a => a.AbilityType == _abilityScoreType);

                // The binding records both the sheet id and the ability score id.
                scoreGroup.SkillsAndTalents.Add(new CharacteristicBinding(_selectedCharacteristic, _workingCharacterSheetService.CurrentCharacterSheet.Id, scoreGroup.Id));
            }
            else
            {
                // Flaws and traumas are bound to the sheet itself, with no ability score id.
                _workingCharacterSheetService.CurrentCharacterSheet.FlawsAndTraumas.Add(new CharacteristicBinding(_selectedCharacteristic, _workingCharacterSheetService.CurrentCharacterSheet.Id));

                // The group is matched on the selected characteristic's AbilityGroupType, not on
                // the Init type.
                var scoreGroup = _workingCharacterSheetService.CurrentCharacterSheet.AbilityScoreGroups
                    .FirstOrDefault(g => g.AbilityGroupType == _selectedCharacteristic.AbilityGroupType);

                // When the group's TotalScore is negative, Value1 of the first entry in its
                // Traumas list is set to true.
                if (scoreGroup.TotalScore < 0)
                {
                    scoreGroup.Traumas[0].Value1 = true;
                }
            }

            // The whole current sheet object goes to the database service before the view closes.
            _ambrosiaDatabaseService.UpdateCharacterSheet(_workingCharacterSheetService.CurrentCharacterSheet);
            Close(this);
        }

        /// <summary>
        /// A new command is built on every read, and it closes the view without saving anything.
        /// </summary>
        public MvxCommand GoBackCommand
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
