/*
 * Lists either the spells or the rituals of the working character sheet, chosen by the
 * MagicUseType passed to the constructor. The constructor subscribes to the sheet's Magic
 * collection and reports MagicBindings as changed on every change, so the list refreshes after
 * adds and removals. Add and edit both navigate to SetMagicBindingViewModel with the use type and
 * a magic id. Delete removes the matching binding from Magic directly, with no database call here.
 */
using AmbrosiaCharacterSheets.Core.Helpers;
using AmbrosiaCharacterSheets.Core.Models;
using static AmbrosiaCharacterSheets.Core.Models.Magic;
using AmbrosiaCharacterSheets.Core.Services.Working;
using MvvmCross.Core.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace AmbrosiaCharacterSheets.Core.ViewModels.MagicViewFragments
{
    public class SpellViewModel : MvxViewModel
    {
        private readonly WorkingCharacterSheetService _workingCharacterSheetService;
        /// <summary>
        /// This is fixed for the life of the instance and drives both Title and MagicBindings.
        /// </summary>
        private readonly MagicUseType _magicUseType;

        public SpellViewModel(IWorkingCharacterSheetService workingCharacterSheetService, MagicUseType magicUseType)
        {
            _workingCharacterSheetService = (WorkingCharacterSheetService)workingCharacterSheetService;

            _magicUseType = magicUseType;

            // The handler attaches to the Magic collection of the sheet that is current at
            // construction, and it stays there even if the service later holds another sheet.
            _workingCharacterSheetService.CurrentCharacterSheet.Magic.CollectionChanged += (a, b) => { RaisePropertyChanged(() => MagicBindings); };
        }

        public string Title
        {
            get
            {
                // Any use type other than Spell or Ritual gives a null title.
                switch (_magicUseType)
                {
                    case MagicUseType.Spell:
                        return MultiLanguage.GetString("Spells");
                    case MagicUseType.Ritual:
                        return MultiLanguage.GetString("Rituals");
                }

                return null;
            }
        }

        private string _holderHeaderImage;
        public string HolderHeaderImage
        {
            get { return _holderHeaderImage; }
            set { _holderHeaderImage = value; RaisePropertyChanged(() => HolderHeaderImage); }
        }

        private string _holderMiddleImage;
        public string HolderMiddleImage
        {
            get { return _holderMiddleImage; }
            set { _holderMiddleImage = value; RaisePropertyChanged(() => HolderMiddleImage); }
        }

        private string _holderFooterImage;
        public string HolderFooterImage
        {
            get { return _holderFooterImage; }
            set { _holderFooterImage = value; RaisePropertyChanged(() => HolderFooterImage); }
        }

        /// <summary>
        /// Returns the sheet's Spells or Rituals as they are, and null for other use types. Its
        /// change notification comes only from the Magic subscription in the constructor.
        /// </summary>
        public IEnumerable<MagicBinding> MagicBindings
        {
            get
            {
                switch (_magicUseType)
                {
                    case MagicUseType.Spell:
                        return _workingCharacterSheetService.CurrentCharacterSheet.Spells;
                    case MagicUseType.Ritual:
                        return _workingCharacterSheetService.CurrentCharacterSheet.Rituals;
                }

                return null;
            }
        }

        public void Init()
        {

        }

        public MvxCommand AddMagicBindingCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Passes magicId 0 in place of an existing binding's id.
                    ShowViewModel<SetMagicBindingViewModel>(new { magicUseType = _magicUseType, magicId = 0 });
                }
                );
            }
        }

        public MvxCommand<MagicBinding> SetMagicBindingCommand
        {
            get
            {
                return new MvxCommand<MagicBinding>((MagicBinding magicBinding) =>
                    {
                        // Passes the tapped binding's MagicId, so magicBinding must not be null.
                        ShowViewModel<SetMagicBindingViewModel>(new { magicUseType = _magicUseType, magicId = magicBinding.MagicId });
                    }
                );
            }
        }

        public MvxCommand<int> DeleteMagicBindingCommand
        {
            get
            {
                return new MvxCommand<int>((int magicId) =>
                {
                    // Only the first binding with this MagicId is removed, and an unknown id does
                    // nothing. The removal raises CollectionChanged, which refreshes MagicBindings
                    // through the constructor's handler.
                    var magicBinding = _workingCharacterSheetService.CurrentCharacterSheet.Magic.FirstOrDefault(m => m.MagicId == magicId);
                    if (magicBinding != null)
                        _workingCharacterSheetService.CurrentCharacterSheet.Magic.Remove(magicBinding);
                }
                );
            }
        }
    }
}
