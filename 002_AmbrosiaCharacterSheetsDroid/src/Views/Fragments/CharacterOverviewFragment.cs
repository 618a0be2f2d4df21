/*
 * Main menu tab that lists character sheets and lets the user delete one with a long-press.
 * OnCreateView inflates a bound layout and registers the list for context menus.
 * OnCreateContextMenu stores the long-pressed sheet's Id as the menu item id, and
 * OnContextItemSelected passes that Id to the view model's delete command.
 */
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using AmbrosiaCharacterSheets.Core.Models;
using AmbrosiaCharacterSheets.Core.ViewModels.CharacterSheetViewFragments;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Droid.Support.V4;

namespace AmbrosiaCharacterSheets.Droid.Views.Fragments
{
    public class CharacterOverviewFragment : MvxFragment
    {
        public CharacterOverviewViewModel ViewModelValue => ViewModel as CharacterOverviewViewModel;

        public override void OnCreateContextMenu(IContextMenu menu, View value, IContextMenuContextMenuInfo menuInfo)
        {
            if (value.Id == Resource.Id.CharacterSheetListView)
            {
                // The row position is mapped to a sheet through ItemsSource. A position past the
                // end yields null, and then no menu item is added.
                var item = ((value as MvxListView).ItemsSource as System.Collections.Generic.IEnumerable<CharacterSheet>).ElementAtOrDefault((menuInfo as AdapterView.AdapterContextMenuInfo).Position);

                if (item != null)
                {
                    menu.Add(value.Id, item.Id, 0, string.Format(GetText(Resource.String.DeleteCharacterOption), item.Name));
                }
            }
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            // The group id equals the list's view id set when the menu was built, so items from
            // other menus go to the base handler.
            if (item.GroupId == Resource.Id.CharacterSheetListView)
            {
                ViewModelValue.DeleteCharacterSheetCommand.Execute(item.ItemId);
                return true;
            }
            else
            {
                return base.OnContextItemSelected(item);
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            View v = this.BindingInflate(Resource.Layout.CharacterOverviewFragment, null);

            this.RegisterForContextMenu(v.FindViewById<MvxListView>(Resource.Id.CharacterSheetListView));

            return v;
        }
    }
}
