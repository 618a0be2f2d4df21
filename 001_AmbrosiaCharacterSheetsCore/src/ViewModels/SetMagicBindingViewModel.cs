/*
 * Picks a Magic entry of one use type and attaches it to the working character sheet as a
 * MagicBinding. Init fills the school list: every school except Unknown for a new binding, or only
 * the bound magic's school for an existing one. Choosing a school reloads the Magic list from the
 * database and selects its first entry. That list is filtered by use type and school and leaves
 * out entries the sheet already holds. Saving appends a binding to the sheet's Magic list and
 * closes.
 */
using AmbrosiaCharacterSheets.Core.Helpers;
using AmbrosiaCharacterSheets.Core.Models;
using static AmbrosiaCharacterSheets.Core.Models.Magic;
using AmbrosiaCharacterSheets.Core.Services.DataStore;
using AmbrosiaCharacterSheets.Core.Services.Working;
using MvvmCross.Core.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace AmbrosiaCharacterSheets.Core.ViewModels
{
    public class SetMagicBindingViewModel : MvxViewModel
    {
        private IAmbrosiaDatabaseService _ambrosiaDatabaseService;
        private WorkingCharacterSheetService _workingCharacterSheetService;

        private MagicUseType _magicUseType;

        private List<MagicTypeValue> _magicTypes;
        private MagicTypeValue _selectedMagicType;

        private List<Magic> _magic;
        private Magic _selectedMagic;

        private bool _isNewBinding = false;

        private MvxCommand _addMagicBindingCommand;

        public CharacterSheet CharacterSheet { get { return _workingCharacterSheetService.CurrentCharacterSheet; } }

        public List<MagicTypeValue> MagicTypes { get { return _magicTypes; } }
        /// <summary>
        /// Setting the school always reloads the Magic list, which also replaces SelectedMagic.
        /// </summary>
        public MagicTypeValue SelectedMagicType { get { return _selectedMagicType; } set { _selectedMagicType = value; RaisePropertyChanged("SelectedMagicType"); LoadMagic(); } }

        public List<Magic> Magic { get { return _magic; } }
        public Magic SelectedMagic { get { return _selectedMagic; } set { _selectedMagic = value; RaisePropertyChanged("SelectedMagic"); RaisePropertyChanged("CanSave"); } }

        public bool IsNewBinding { get { return _isNewBinding; } }
        public bool CanSave { get { return SelectedMagic != null; } }

        public MvxCommand AddMagicBindingCommand { get { return _addMagicBindingCommand ?? (_addMagicBindingCommand = new MvxCommand(() => AddMagicBinding())); } }
        public MvxCommand GoBackCommand { get { return new MvxCommand(() => Close(this)); } }

        public SetMagicBindingViewModel(IAmbrosiaDatabaseService ambrosiaDatabaseService, IWorkingCharacterSheetService workingCharacterSheetService)
        {
            this._ambrosiaDatabaseService = ambrosiaDatabaseService;
            this._workingCharacterSheetService = (WorkingCharacterSheetService)workingCharacterSheetService;
        }

        public void Init(MagicUseType magicUseType, int magicId)
        {
            _magicUseType = magicUseType;
            _magicTypes = new List<MagicTypeValue>();
            if (magicId > 0)
            {
                // The lookup matches on MagicId, the id of the magic itself, not on a binding id.
                MagicBinding binding = _workingCharacterSheetService.CurrentCharacterSheet.Magic.FirstOrDefault(m => m.MagicId == magicId);
                _magicTypes.Add(new MagicTypeValue
                {
                    Id = (int)binding.MagicValue.School,
                    Name = MultiLanguage.GetString(binding.MagicValue.School.ToString())
                });
                // This setter runs LoadMagic, which leaves out magic already on the sheet and so
                // drops the bound entry. That is why _magic is overwritten after this line, not
                // before.
                SelectedMagicType = _magicTypes.First();
                RaisePropertyChanged("MagicTypes");

                _magic = new List<Magic> { binding.MagicValue };
                SelectedMagic = _magic.First();
            }
            else
            {
                _isNewBinding = true;
                // Enum.GetValues returns the schools in ascending value order, so the lowest
                // school other than Unknown becomes the default selection.
                foreach (MagicSchoolType type in Enum.GetValues(typeof(MagicSchoolType)))
                {
                    if (type != MagicSchoolType.Unknown)
                    {
                        MagicTypeValue typeVal = new MagicTypeValue
                        {
                            Id = (int)type,
                            Name = MultiLanguage.GetString(type.ToString())
                        };
                        _magicTypes.Add(typeVal);
                    }
                }

                SelectedMagicType = _magicTypes.First();
                RaisePropertyChanged("MagicTypes");
                LoadMagic();
            }
        }

        private void AddMagicBinding()
        {
            _workingCharacterSheetService.CurrentCharacterSheet.Magic.Add(new MagicBinding()
            {
                CharacterSheetId = _workingCharacterSheetService.CurrentCharacterSheet.Id,
                MagicId = SelectedMagic.Id,
                MagicValue = SelectedMagic
            });
            Close(this);
        }

        private void LoadMagic()
        {
            if (SelectedMagicType != null)
            {
                List<int> currentMagicIds = _workingCharacterSheetService.CurrentCharacterSheet.Magic.Select(m => m.MagicId).ToList();
                // School is treated as a bit set: an entry matches when it holds every bit of the
                // selected school. For example, with a selected id of 2, a school value of 3
                // matches and 1 does not. Results are sorted by name.
                _magic = _ambrosiaDatabaseService.GetMagic()
                    .Where(m => m.UseType == _magicUseType && ((int)m.School & SelectedMagicType.Id) == SelectedMagicType.Id && !currentMagicIds.Contains(m.Id))
                    .OrderBy(m => m.Name)
                    .ToList();
                RaisePropertyChanged("Magic");
                // An empty result leaves SelectedMagic null, which turns CanSave off.
                SelectedMagic = _magic.FirstOrDefault();
            }
        }

        /// <summary>
        /// One school entry for the picker: Id is the MagicSchoolType value as an int, and Name is
        /// its localized text from MultiLanguage.
        /// </summary>
        public class MagicTypeValue
        {
            public int Id { get; set; }
            public string Name { get; set; }
        }
    }
}
