/*
 * Gives the combat tab: commands that open the weapon-skill, armour-skill and item-binding
 * editors, and a command that deletes item bindings from the current sheet. Each command property
 * builds a fresh MvxCommand on every read, and navigation parameters travel as the anonymous
 * objects' property names. The sheet itself comes live from the working character sheet service.
 */
using System.Linq;
using AmbrosiaCharacterSheets.Core.Models;
using static AmbrosiaCharacterSheets.Core.Models.CharacterSheet;
using AmbrosiaCharacterSheets.Core.Services.DataStore;
using AmbrosiaCharacterSheets.Core.Services.Working;
using MvvmCross.Core.ViewModels;

namespace AmbrosiaCharacterSheets.Core.ViewModels.CharacterSheetViewFragments
{
    public class CombatViewModel : MvxViewModel
    {
        private readonly IAmbrosiaDatabaseService _ambrosiaDatabaseService;
        private readonly WorkingCharacterSheetService _workingCharacterSheetService;

        public CharacterSheet CharacterSheet
        {
            get
            {
                return _workingCharacterSheetService.CurrentCharacterSheet;
            }
        }

        /// <summary>
        /// A new command object is returned on each get; none are cached here.
        /// </summary>
        public MvxCommand OpenWeapon1HStrengthSkillCommand
        {
            get
            {
                // The four weapon-skill commands differ only in ability type (Strength or
                // Dexterity) and the twoHanded flag passed to SetWeaponSkillViewModel.
                return new MvxCommand(
                    () => ShowViewModel<SetWeaponSkillViewModel>(new
                    {
                        abilityScoreType = AbilityScore.AbilityScoreType.Strength,
                        twoHanded = false
                    })
                );
            }
        }

        public MvxCommand OpenWeapon2HStrengthSkillCommand
        {
            get
            {
                return new MvxCommand(
                    () => ShowViewModel<SetWeaponSkillViewModel>(new
                    {
                        abilityScoreType = AbilityScore.AbilityScoreType.Strength,
                        twoHanded = true
                    })
                );
            }
        }

        public MvxCommand OpenWeapon1HDexteritySkillCommand
        {
            get
            {
                return new MvxCommand(
                    () => ShowViewModel<SetWeaponSkillViewModel>(new
                    {
                        abilityScoreType = AbilityScore.AbilityScoreType.Dexterity,
                        twoHanded = false
                    })
                );
            }
        }

        public MvxCommand OpenWeapon2HDexteritySkillCommand
        {
            get
            {
                return new MvxCommand(
                    () => ShowViewModel<SetWeaponSkillViewModel>(new
                    {
                        abilityScoreType = AbilityScore.AbilityScoreType.Dexterity,
                        twoHanded = true
                    })
                );
            }
        }

        public MvxCommand OpenArmorSkillCommand
        {
            get
            {
                // No parameters are passed. SetArmorSkillViewModel.Init finds the Strength score
                // on its own.
                return new MvxCommand(
                    () => ShowViewModel<SetArmorSkillViewModel>()
                );
            }
        }

        public MvxCommand<ItemBinding> SetWeaponBindingCommand
        {
            get
            {
                return new MvxCommand<ItemBinding>(
                    (itemBinding) =>
                    {
                        // A new binding passes no id, which Init reads as 0; an existing one
                        // passes its binding's id.
                        if (itemBinding == null)
                            ShowViewModel<SetWeaponBindingViewModel>(new { itemId = 0 });
                        else
                            ShowViewModel<SetWeaponBindingViewModel>(new { id = itemBinding.Id });
                    }
                );
            }
        }

        public MvxCommand<ItemBinding> SetArmorBindingCommand
        {
            get
            {
                return new MvxCommand<ItemBinding>(
                    (itemBinding) =>
                    {
                        // Same split as for weapons: no id for a new armour binding, the
                        // binding's id for an existing one.
                        if (itemBinding == null)
                            ShowViewModel<SetArmorBindingViewModel>(new { itemId = 0 });
                        else
                            ShowViewModel<SetArmorBindingViewModel>(new { id = itemBinding.Id });
                    }
                );
            }
        }

        public MvxCommand<int> DeleteItemBindingCommand
        {
            get
            {
                // Matches on the binding's Id in CharacterSheet.Items and removes the first match.
                // When no item has that id, FirstOrDefault yields null and Remove receives that
                // null.
                return new MvxCommand<int>(
                    (id) => CharacterSheet.Items.Remove(CharacterSheet.Items.FirstOrDefault(i => i.Id == id))
                );
            }
        }

        public CombatViewModel(
            IAmbrosiaDatabaseService ambrosiaDatabaseService,
            IWorkingCharacterSheetService workingCharacterSheetService
            )
        {
            _ambrosiaDatabaseService = ambrosiaDatabaseService;
            // The cast requires the injected service to be a WorkingCharacterSheetService.
            _workingCharacterSheetService = (WorkingCharacterSheetService)workingCharacterSheetService;
        }
    }
}
