/*
 * Shows the combat page of a character sheet and lets a long press on the defense abilities or
 * items list remove the pressed entry. OnCreateView inflates the bound layout and registers both
 * lists for context menus. OnCreateContextMenu adds one entry: its group is the list's view id and
 * its item id is the binding's Id. OnContextItemSelected passes that id to the view model's
 * DeleteItemBindingCommand.
 */
using System;
using System.Linq;
using Android.OS;
using Android.Views;
using AmbrosiaCharacterSheets.Core.ViewModels.CharacterSheetViewFragments;
using MvvmCross.Droid.Support.V4;
using Android.Widget;
using AmbrosiaCharacterSheets.Core.Models;
using System.Collections.Generic;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;

namespace AmbrosiaCharacterSheets.Droid.Views.Fragments
{
    public class CombatFragment : MvxFragment
    {
        /// <summary>
        /// Null when the bound view model is not a CombatViewModel.
        /// </summary>
        public CombatViewModel ViewModelValue { get { return ViewModel as CombatViewModel; } }

        public CombatFragment()
        {

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.Fragment_Combat, null);

            RegisterForContextMenu(view.FindViewById<MvxListView>(Resource.Id.DefenseAbilities));
            RegisterForContextMenu(view.FindViewById<MvxListView>(Resource.Id.Items));

            return view;
        }

        public override void OnCreateContextMenu(IContextMenu menu, View value, IContextMenuContextMenuInfo menuInfo)
        {
            if (value.Id == Resource.Id.DefenseAbilities)
            {
                // The list's ItemsSource is read as ItemBinding entries, and the pressed row's
                // position indexes into them.
                var defenseAbilities = ((MvxListView)value).ItemsSource as IEnumerable<ItemBinding>;

                var menuInfoTemp = (AdapterView.AdapterContextMenuInfo)menuInfo;

                // A position past the end gives null, and then no menu entry is added.
                var item = defenseAbilities.ElementAtOrDefault(menuInfoTemp.Position);

                if (item != null)
                {
                    // The group id ties the entry back to this list in OnContextItemSelected, and
                    // the item id carries the binding Id for the delete command.
                    menu.Add(value.Id, item.Id, 0, string.Format(GetText(Resource.String.EditDeleteDialogItem_EditString), item.ItemValue.Name));
                }
            }

            else if (value.Id == Resource.Id.Items)
            {
                var items = ((MvxListView)value).ItemsSource as IEnumerable<ItemBinding>;

                var menuInfoTemp = (AdapterView.AdapterContextMenuInfo)menuInfo;

                // Same lookup as for defense abilities: a position with no entry adds nothing.
                var item = items.ElementAtOrDefault(menuInfoTemp.Position);

                if (item != null)
                {
                    menu.Add(value.Id, item.Id, 0, string.Format(GetText(Resource.String.EditDeleteDialogItem_EditString), item.ItemValue.Name));
                }
            }
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            // Both lists use the same command, so the group id only decides whether this fragment
            // handles the selection.
            if (item.GroupId == Resource.Id.Items || item.GroupId == Resource.Id.DefenseAbilities)
            {
                ViewModelValue.DeleteItemBindingCommand.Execute(item.ItemId);
                return true;
            }

            return base.OnContextItemSelected(item);
        }
    }
}
