/*
 * View model for viewing and adjusting one of four weapon skill figures on the current sheet: one-
 * or two-handed, strength or dexterity based. Init fixes the ability type and handedness and looks
 * up the matching ability score. Every other property branches on those two values to read or
 * write the matching CharacterSheet member, and any type other than Strength is treated as
 * dexterity. The offset is written straight into the sheet held by the working service.
 */
using AmbrosiaCharacterSheets.Core.Helpers;
using AmbrosiaCharacterSheets.Core.Models;
using static AmbrosiaCharacterSheets.Core.Models.CharacterSheet;
using AmbrosiaCharacterSheets.Core.Services.Working;
using MvvmCross.Core.ViewModels;
using System.Linq;
using System.Text;

namespace AmbrosiaCharacterSheets.Core.ViewModels.CharacterSheetViewFragments
{
    public class SetWeaponSkillViewModel : MvxViewModel
    {
        #region Fields

        private WorkingCharacterSheetService _workingCharacterSheetService;
        private AbilityScore.AbilityScoreType _abilityScoreType;
        private bool _twoHanded;
        private AbilityScore _abilityScore;

        #endregion

        #region Public Properties

        /// <summary>
        /// Not cached: each read returns whatever sheet the service holds at that moment.
        /// </summary>
        public CharacterSheet CharacterSheet { get { return _workingCharacterSheetService.CurrentCharacterSheet; } }

        public AbilityScore.AbilityScoreType AbilityScoreType
        {
            get { return _abilityScoreType; }
            set
            {
                _abilityScoreType = value;
                // Only this property's change is raised; properties that derive from it, such as
                // WeaponSkillOffset and AbilityName, are not re-announced.
                RaisePropertyChanged(() => AbilityScoreType);
            }
        }

        public bool TwoHanded
        {
            get { return _twoHanded; }
            set
            {
                _twoHanded = value;
                RaisePropertyChanged(() => TwoHanded);
            }
        }

        /// <summary>
        /// Four-way selection by type and handedness. For example, Dexterity with TwoHanded true
        /// reads and writes WeaponSkill2HDexterityOffset.
        /// </summary>
        public int WeaponSkillOffset
        {
            get
            {
                if (AbilityScoreType == Models.CharacterSheet.AbilityScore.AbilityScoreType.Strength)
                {
                    if (TwoHanded)
                    {
                        return CharacterSheet.WeaponSkill2HStrengthOffset;
                    }
                    else
                    {
                        return CharacterSheet.WeaponSkill1HStrengthOffset;
                    }
                }
                else
                {
                    if (TwoHanded)
                    {
                        return CharacterSheet.WeaponSkill2HDexterityOffset;
                    }
                    else
                    {
                        return CharacterSheet.WeaponSkill1HDexterityOffset;
                    }
                }
            }
            set
            {
                if (AbilityScoreType == Models.CharacterSheet.AbilityScore.AbilityScoreType.Strength)
                {
                    if (TwoHanded)
                    {
                        CharacterSheet.WeaponSkill2HStrengthOffset = value;
                    }
                    else
                    {
                        CharacterSheet.WeaponSkill1HStrengthOffset = value;
                    }
                }
                else
                {
                    if (TwoHanded)
                    {
                        CharacterSheet.WeaponSkill2HDexterityOffset = value;
                    }
                    else
                    {
                        CharacterSheet.WeaponSkill1HDexterityOffset = value;
                    }
                }
                RaisePropertyChanged(() => WeaponSkillOffset);
                // The total is raised as well, so a bound total re-reads the sheet after the
                // offset changes.
                RaisePropertyChanged(() => WeaponSkillTotal);
            }
        }

        /// <summary>
        /// Picks a localized label key by type and handedness; the X2 keys are used for two-handed.
        /// </summary>
        public string AbilityName
        {
            get
            {
                if (AbilityScoreType == Models.CharacterSheet.AbilityScore.AbilityScoreType.Strength)
                {
                    if (TwoHanded)
                    {
                        return MultiLanguage.GetString("StrengthX2");
                    }
                    else
                    {
                        return MultiLanguage.GetString("Strength");
                    }
                }
                else
                {
                    if (TwoHanded)
                    {
                        return MultiLanguage.GetString("DexterityX2");
                    }
                    else
                    {
                        return MultiLanguage.GetString("Dexterity");
                    }
                }
            }
        }

        /// <summary>
        /// Doubled for two-handed use: an ability total of 7 shows as 14. The value comes from
        /// _abilityScore, which Init must have found; otherwise it stays null.
        /// </summary>
        public int AbilityScore
        {
            get
            {
                if (TwoHanded)
                {
                    return _abilityScore.AbilityScoreTotal * 2;
                }
                return _abilityScore.AbilityScoreTotal;
            }
        }

        /// <summary>
        /// Same four-way selection as the offset, reading the skill bonus member; it is read-only
        /// here.
        /// </summary>
        public int SkillsAndtalentsScore
        {
            get
            {
                if (AbilityScoreType == Models.CharacterSheet.AbilityScore.AbilityScoreType.Strength)
                {
                    if (TwoHanded)
                    {
                        return CharacterSheet.WeaponSkill2HStrengthSkillBonus;
                    }
                    else
                    {
                        return CharacterSheet.WeaponSkill1HStrengthSkillBonus;
                    }
                }
                else
                {
                    if (TwoHanded)
                    {
                        return CharacterSheet.WeaponSkill2HDexteritySkillBonus;
                    }
                    else
                    {
                        return CharacterSheet.WeaponSkill1HDexteritySkillBonus;
                    }
                }
            }
        }

        /// <summary>
        /// Read-only. The total is read from the sheet as stored and is not computed here from
        /// ability, bonus and offset.
        /// </summary>
        public int WeaponSkillTotal
        {
            get
            {
                if (AbilityScoreType == Models.CharacterSheet.AbilityScore.AbilityScoreType.Strength)
                {
                    if (TwoHanded)
                    {
                        return CharacterSheet.WeaponSkill2HStrength;
                    }
                    else
                    {
                        return CharacterSheet.WeaponSkill1HStrength;
                    }
                }
                else
                {
                    if (TwoHanded)
                    {
                        return CharacterSheet.WeaponSkill2HDexterity;
                    }
                    else
                    {
                        return CharacterSheet.WeaponSkill1HDexterity;
                    }
                }
            }
        }

        #endregion

        #region Commands

        public MvxCommand GoBackCommand
        {
            get
            {
                // A new command object is built on each read; running it closes this view model.
                return new MvxCommand(() =>
                {
                    Close(this);
                });
            }
        }

        #endregion

        #region Constructors

        public SetWeaponSkillViewModel(IWorkingCharacterSheetService workingCharacterSheetService)
        {
            // Casting to the concrete class means any other IWorkingCharacterSheetService
            // implementation makes construction throw InvalidCastException.
            _workingCharacterSheetService = (WorkingCharacterSheetService)workingCharacterSheetService;
        }

        #endregion

        #region GoAway Methods

        /// <summary>
        /// Sets type and handedness first, then flattens every ability score group and takes the
        /// first score of the requested type. FirstOrDefault leaves _abilityScore null when none
        /// matches.
        /// </summary>
        public void Init(AbilityScore.AbilityScoreType abilityScoreType, bool twoHanded)
        {
            AbilityScoreType = abilityScoreType;
            TwoHanded = twoHanded;
            _abilityScore = _workingCharacterSheetService.CurrentCharacterSheet.AbilityScoreGroups.SelectMany(g => g.AbilityScores).
                FirstOrDefault(a => a.AbilityType == abilityScoreType);
        }

        #endregion
    }
}
