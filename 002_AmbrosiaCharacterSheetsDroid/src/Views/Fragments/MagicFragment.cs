/*
 * Shows the magic page with two MagicHolder views, one for spells and one for rituals, and offers
 * a context menu entry on their inner lists that deletes a magic binding. Each holder builds its
 * SpellList later, so the lists are registered for context menus in the SpellListCreated handlers.
 * The menu code checks only the SpellList view id.
 */
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AmbrosiaCharacterSheets.Core.ViewModels.CharacterSheetViewFragments;
using AmbrosiaCharacterSheets.Droid.Controls;
using MvvmCross.Droid.Support.V4;
using System.Collections.Generic;
using System.Linq;
using AmbrosiaCharacterSheets.Core.Models;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;

namespace AmbrosiaCharacterSheets.Droid.Views.Fragments
{
    public class MagicFragment : MvxFragment
    {
        public MagicViewModel ViewModelValue { get { return ViewModel as MagicViewModel; } }

        public MagicFragment()
        {
            
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.Fragment_Magic, null);


            view.FindViewById<MagicHolder>(Resource.Id.SpellsList).SpellListCreated += () =>
            {
                // The holder is looked up again inside the handler, so its SpellList is read after
                // it exists.
                RegisterForContextMenu(view.FindViewById<MagicHolder>(Resource.Id.SpellsList).SpellList);
            };

            view.FindViewById<MagicHolder>(Resource.Id.RitualsList).SpellListCreated += () =>
            {
                RegisterForContextMenu(view.FindViewById<MagicHolder>(Resource.Id.RitualsList).SpellList);
            };

            return view;
        }

        public override void OnCreateContextMenu(IContextMenu menu, View value, IContextMenuContextMenuInfo menuInfo)
        {
            if (value.Id == Resource.Id.SpellList)
            {
                // The pressed list is cast to NonScrollableMvxListView, and its items are read as
                // MagicBinding entries.
                var numbers = ((NonScrollableMvxListView)value).ItemsSource as IEnumerable<MagicBinding>;

                var menuInfoTemp = (AdapterView.AdapterContextMenuInfo)menuInfo;

                var item = numbers.ElementAtOrDefault(menuInfoTemp.Position);

                if (item != null)
                {
                    // The menu item id is the binding's MagicId, which the delete commands
                    // receive.
                    menu.Add(value.Id, item.MagicId, 0, string.Format(GetText(Resource.String.EditDeleteDialogItem_EditString), item.MagicValue.Name));
                }
            }
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            if (item.GroupId == Resource.Id.SpellList)
            {
                // Both commands get the same id, because the group id alone does not say which
                // list the entry came from.
                ViewModelValue.Spells.DeleteMagicBindingCommand.Execute(item.ItemId);
                ViewModelValue.Rituals.DeleteMagicBindingCommand.Execute(item.ItemId);
                return true;
            }

            return base.OnContextItemSelected(item);
        }
    }
}
