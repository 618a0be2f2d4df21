/*
 * Lets the user tick which magic schools the working character sheet uses, stored as bit flags in
 * its MagicTypeUsed value. Init builds one checkable row per school and subscribes to each row's
 * change events. The handler then adds or removes that school's bit on the sheet as the box
 * changes. Nothing is written to the database here; going back only closes.
 */
using AmbrosiaCharacterSheets.Core.Helpers;
using AmbrosiaCharacterSheets.Core.Models;
using static AmbrosiaCharacterSheets.Core.Models.Magic;
using AmbrosiaCharacterSheets.Core.Services.DataStore;
using AmbrosiaCharacterSheets.Core.Services.Working;
using MvvmCross.Core.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace AmbrosiaCharacterSheets.Core.ViewModels
{
    public class SetMagicTypesViewModel : MvxViewModel
    {
        private WorkingCharacterSheetService _workingCharacterSheetService;
        private List<MagicTypeValue> _magicTypes;

        public CharacterSheet CharacterSheet { get { return _workingCharacterSheetService.CurrentCharacterSheet; } }
        public List<MagicTypeValue> MagicTypes { get { return _magicTypes; } set { _magicTypes = value; RaisePropertyChanged("MagicTypes"); } }

        public MvxCommand GoBackCommand { get { return new MvxCommand(() => Close(this)); } }

        public SetMagicTypesViewModel(IAmbrosiaDatabaseService ambrosiaDatabaseService, IWorkingCharacterSheetService workingCharacterSheetService)
        {
            this._workingCharacterSheetService = (WorkingCharacterSheetService)workingCharacterSheetService;
        }

        public void Init()
        {
            _magicTypes = new List<MagicTypeValue>();
            // Each school but Unknown becomes one checkbox row whose initial state tests its bit in
            // the character's MagicTypeUsed flags. For example, with MagicTypeUsed of 5, the
            // schools with values 1 and 4 start checked.
            foreach(MagicSchoolType val in Enum.GetValues(typeof(MagicSchoolType)))
            {
                if(val != MagicSchoolType.Unknown)
                {
                    MagicTypeValue mTVal = new MagicTypeValue
                    {
                        Id = (int)val,
                        IsChecked = ((int)CharacterSheet.MagicTypeUsed & (int)val) == (int)val,
                        Name = MultiLanguage.GetString(val.ToString())
                    };
                    // Subscribing after the object initializer means setting the initial IsChecked
                    // does not run the handler.
                    mTVal.PropertyChanged += MagicTypeValue_PropertyChanged;
                    MagicTypes.Add(mTVal);
                }
            }
            RaisePropertyChanged("MagicTypes");
        }

        private void MagicTypeValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "IsChecked")
            {
                MagicTypeValue mTVal = sender as MagicTypeValue;

                // The bit test guards the arithmetic, because adding a bit already set or
                // subtracting one not set would change other flags. For example, MagicTypeUsed 5
                // with value 2 checked becomes 7, and unchecking 4 then gives 3.
                bool isInCharacterSheet = ((int)CharacterSheet.MagicTypeUsed & mTVal.Id) == mTVal.Id;
                if(mTVal.IsChecked && !isInCharacterSheet)
                {
                    CharacterSheet.MagicTypeUsed += mTVal.Id;
                }
                else if(!mTVal.IsChecked && isInCharacterSheet)
                {
                    CharacterSheet.MagicTypeUsed -= mTVal.Id;
                }
            }
        }

        /// <summary>
        /// One row of the school checklist. MvxNavigatingObject supplies RaisePropertyChanged.
        /// IsChecked raises on every set, even an unchanged one, and the bit test in the handler
        /// makes such repeats harmless.
        /// </summary>
        public class MagicTypeValue : MvxNavigatingObject
        {
            private bool _isChecked;

            public int Id { get; set; }
            public string Name { get; set; }
            public bool IsChecked { get { return _isChecked; } set { _isChecked = value; RaisePropertyChanged("IsChecked"); } }
        }
    }
}
