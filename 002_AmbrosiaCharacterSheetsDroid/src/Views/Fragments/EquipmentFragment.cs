/*
 * Shows the equipment page and lets a long press on an equipment entry offer a context menu entry
 * that deletes it. OnCreateView registers the list. The menu entry's group is the list's view id
 * and its item id is the CustomItem's Id, which OnContextItemSelected passes to
 * DeleteEquipmentCommand.
 */
using Android.OS;
using Android.Views;
using AmbrosiaCharacterSheets.Core.ViewModels.CharacterSheetViewFragments;
using MvvmCross.Droid.Support.V4;
using System.Linq;
using AmbrosiaCharacterSheets.Core.Models;
using System.Collections.Generic;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using Android.Widget;

namespace AmbrosiaCharacterSheets.Droid.Views.Fragments
{
    public class EquipmentFragment : MvxFragment
    {
        /// <summary>
        /// Null when the bound view model is not an EquipmentViewModel.
        /// </summary>
        public EquipmentViewModel ViewModelValue { get { return ViewModel as EquipmentViewModel; } }

        public EquipmentFragment()
        {
            
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.Fragment_Equipment, null);

            var equipmentList = view.FindViewById<MvxListView>(Resource.Id.EquipmentList);

            RegisterForContextMenu(equipmentList);

            return view;
        }

        public override void OnCreateContextMenu(IContextMenu menu, View value, IContextMenuContextMenuInfo menuInfo)
        {
            if (value.Id == Resource.Id.EquipmentList)
            {
                // ItemsSource is read as CustomItem entries, and the menu position indexes into
                // them.
                var numbers = ((MvxListView)value).ItemsSource as IEnumerable<CustomItem>;

                var menuInfoTemp = (AdapterView.AdapterContextMenuInfo)menuInfo;

                // A position with no entry gives null, and then no menu entry is added.
                var item = numbers.ElementAtOrDefault(menuInfoTemp.Position);

                if (item != null)
                {
                    // The item's Id becomes the menu item id, which the delete command receives
                    // later.
                    menu.Add(value.Id, item.Id, 0, string.Format(GetText(Resource.String.EditDeleteDialogItem_EditString), item.Name));
                }
            }
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            // Selections from any other group fall through to the base class.
            if (item.GroupId == Resource.Id.EquipmentList)
            {
                ViewModelValue.DeleteEquipmentCommand.Execute(item.ItemId);
                return true;
            }

            return base.OnContextItemSelected(item);
        }
    }
}
