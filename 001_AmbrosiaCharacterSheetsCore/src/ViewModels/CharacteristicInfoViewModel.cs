/*
 * Shows details for a single characteristic. Init fetches all characteristics from the database
 * service and keeps the first one whose Id matches the given id; if none matches, Characteristic
 * is null. Title chooses a localized heading from the characteristic's type, and the back command
 * closes this view model.
 */
using System;
using System.Linq;
using System.Text;
using AmbrosiaCharacterSheets.Core.Helpers;
using AmbrosiaCharacterSheets.Core.Models;
using AmbrosiaCharacterSheets.Core.Services.DataStore;
using MvvmCross.Core.ViewModels;

namespace AmbrosiaCharacterSheets.Core.ViewModels
{
    public class CharacteristicInfoViewModel : MvxViewModel
    {
        private IAmbrosiaDatabaseService _ambrosiaDatabaseService;

        public CharacteristicInfoViewModel(IAmbrosiaDatabaseService ambrosiaDatabaseService)
        {
            _ambrosiaDatabaseService = ambrosiaDatabaseService;
        }

        public void Init(int characteristicId)
        {
            // This scans the full list returned by GetCharacteristics, because that is the only
            // lookup the service offers here.
            Characteristic = _ambrosiaDatabaseService.GetCharacteristics().FirstOrDefault(c =>
                c.Id == characteristicId);
        }

        #region Public properties

        private Characteristic _characteristic;
        public Characteristic Characteristic
        {
            get
            {
                return _characteristic;
            }
            set
            {
                _characteristic = value;
                RaisePropertyChanged(() => Characteristic);
            }
        }

        public string Title
        {
            get
            {
                // Skill and Talent share one heading; every other type, including Flaw and Trauma,
                // falls through to the second key.
                if(Characteristic.Type == Characteristic.CharacteristicType.Skill ||
                    Characteristic.Type == Characteristic.CharacteristicType.Talent)
                {
                    return MultiLanguage.GetString("SkillTalentInfoTitle");
                }

                return MultiLanguage.GetString("FlawTraumaInfoTitle");
            }
        }

        #endregion

        #region Commands

        public MvxCommand GoBackCommand
        {
            get
            {
                // A new command object is created on each read of the property; each one closes
                // this view model.
                return new MvxCommand(() => Close(this));
            }
        }

        #endregion
    }
}
