/*
 * Tab for ability scores inside the character sheet. OnCreateView inflates a bound layout and
 * wires up several controls. Three group buttons (physical, mental, social) choose which ability
 * group the view model shows. Two add buttons and two tappable totals act on the first and second
 * ability scores of the selected group. Three binding lists get long-press delete menus. The
 * buttons' highlight state is not bound; it is copied from the view model's three selection flags
 * at creation and after each toggle.
 */
using System.Linq;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using AmbrosiaCharacterSheets.Core.ViewModels.CharacterSheetViewFragments;
using AmbrosiaCharacterSheets.Droid.Controls;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Droid.Support.V4;

namespace AmbrosiaCharacterSheets.Droid.Views.Fragments
{
    public class AbilityScoreFragment : MvxFragment
    {
        /// <summary>
        /// These buttons are kept as fields so the click handler can refresh all three buttons'
        /// selected state, not only the one that was tapped.
        /// </summary>
        private AbilityGroupButton _physicalButton;
        private AbilityGroupButton _mentalButton;
        private AbilityGroupButton _socialButton;

        /// <summary>
        /// This is null when the fragment's ViewModel is not an AbilityScoresViewModel, and every
        /// handler below dereferences it without a check.
        /// </summary>
        public AbilityScoresViewModel ViewModelValue => ViewModel as AbilityScoresViewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is discarded; the fragment returns its own binding-inflated view, so
            // the layout's bindings use this fragment's view model.
            base.OnCreateView(inflater, container, savedInstanceState);

            View v = this.BindingInflate(Resource.Layout.AbilityScoreFragment, null);

            _physicalButton = v.FindViewById<AbilityGroupButton>(Resource.Id.PhysicalGroupButton);
            _mentalButton = v.FindViewById<AbilityGroupButton>(Resource.Id.MentalGroupButton);
            _socialButton = v.FindViewById<AbilityGroupButton>(Resource.Id.SocialGroupButton);

            _physicalButton.Click += ToggleAbilityGroupType_Click;
            _mentalButton.Click += ToggleAbilityGroupType_Click;
            _socialButton.Click += ToggleAbilityGroupType_Click;

            // The initial highlight comes from the view model, so a recreated fragment shows the
            // group that was already selected.
            _physicalButton.AbilityGroupSelected = ViewModelValue.IsPhysicalAbilityGroupSelected;
            _mentalButton.AbilityGroupSelected = ViewModelValue.IsMentalAbilityGroupSelected;
            _socialButton.AbilityGroupSelected = ViewModelValue.IsSocialAbilityGroupSelected;

            // Both add buttons share one handler, which tells them apart by view id.
            v.FindViewById<ImageButton>(Resource.Id.AddSecondaryStatBinding1).Click += AddCharacteristic_Click;
            v.FindViewById<ImageButton>(Resource.Id.AddSecondaryStatBinding2).Click += AddCharacteristic_Click;

            v.FindViewById<TextView>(Resource.Id.TextSecondaryStatTotal1).Click += SecondaryStatTotal1_Click;
            v.FindViewById<TextView>(Resource.Id.TextSecondaryStatTotal2).Click += SecondaryStatTotal2_Click;

            // These three lists feed OnCreateContextMenu and OnContextItemSelected below. A
            // long-press on any other view gets no menu from this fragment.
            RegisterForContextMenu(v.FindViewById<MvxListView>(Resource.Id.ListSecondaryStat1Bindings));
            RegisterForContextMenu(v.FindViewById<MvxListView>(Resource.Id.ListSecondaryStat2Bindings));
            RegisterForContextMenu(v.FindViewById<MvxListView>(Resource.Id.ListAbilityScoreBindings));

            // Only the two secondary-stat lists are made unfocusable; the ability score binding
            // list keeps its default focus behaviour.
            v.FindViewById<MvxListView>(Resource.Id.ListSecondaryStat1Bindings).Focusable = false;
            v.FindViewById<MvxListView>(Resource.Id.ListSecondaryStat2Bindings).Focusable = false;

            return v;
        }

        /// <summary>
        /// Tapping the first total edits the selected group's score at index 0, and the second
        /// total uses index 1. The selected group must therefore hold at least two scores, or the
        /// indexer throws.
        /// </summary>
        private void SecondaryStatTotal1_Click(object sender, System.EventArgs e)
        {
            ViewModelValue.SetAbilityScoreCommand.Execute(ViewModelValue.SelectedAbilityScoreGroup.AbilityScores[0]);
        }

        private void SecondaryStatTotal2_Click(object sender, System.EventArgs e)
        {
            ViewModelValue.SetAbilityScoreCommand.Execute(ViewModelValue.SelectedAbilityScoreGroup.AbilityScores[1]);
        }

        /// <summary>
        /// Only the tapped group's flag is set to true, and the other two flags are not touched
        /// here. A sender whose id matches none of the three cases changes nothing before the
        /// refresh below.
        /// </summary>
        private void ToggleAbilityGroupType_Click(object sender, System.EventArgs e)
        {
            switch (((AbilityGroupButton)sender).Id)
            {
                case Resource.Id.PhysicalGroupButton:
                    ViewModelValue.IsPhysicalAbilityGroupSelected = true;
                    break;
                case Resource.Id.MentalGroupButton:
                    ViewModelValue.IsMentalAbilityGroupSelected = true;
                    break;
                case Resource.Id.SocialGroupButton:
                    ViewModelValue.IsSocialAbilityGroupSelected = true;
                    break;
            }

            // All three flags are read back after the change, so the buttons follow whatever the
            // view model did to the other flags when one was set.
            _physicalButton.AbilityGroupSelected = ViewModelValue.IsPhysicalAbilityGroupSelected;
            _mentalButton.AbilityGroupSelected = ViewModelValue.IsMentalAbilityGroupSelected;
            _socialButton.AbilityGroupSelected = ViewModelValue.IsSocialAbilityGroupSelected;
        }

        /// <summary>
        /// Passes the ability type of the score at the matching index (0 for the first button, 1
        /// for the second) of the selected group, so the new binding is tied to that ability.
        /// </summary>
        private void AddCharacteristic_Click(object sender, System.EventArgs e)
        {
            switch (((ImageButton)sender).Id)
            {
                case Resource.Id.AddSecondaryStatBinding1:
                    ViewModelValue.AddCharacteristicBindingCommand.Execute(ViewModelValue.SelectedAbilityScoreGroup.AbilityScores[0].AbilityType);
                    break;
                case Resource.Id.AddSecondaryStatBinding2:
                    ViewModelValue.AddCharacteristicBindingCommand.Execute(ViewModelValue.SelectedAbilityScoreGroup.AbilityScores[1].AbilityType);
                    break;
            }
        }

        /// <summary>
        /// Builds a one-item delete menu for a long-pressed row. The row is looked up by position
        /// in the list's ItemsSource. A position past the end gives null from ElementAtOrDefault,
        /// and then no item is added. The menu item's group id is the list's view id and its item
        /// id is the binding's Id. Example: long-pressing row 2 of ListSecondaryStat1Bindings adds
        /// an item whose group is ListSecondaryStat1Bindings and whose item id is that binding's
        /// Id.
        /// </summary>
        public override void OnCreateContextMenu(IContextMenu menu, View value, IContextMenuContextMenuInfo menuInfo)
        {
            if (value.Id == Resource.Id.ListAbilityScoreBindings || value.Id == Resource.Id.ListSecondaryStat1Bindings || value.Id == Resource.Id.ListSecondaryStat2Bindings)
            {
                var item = ((value as MvxListView).ItemsSource as System.Collections.Generic.IEnumerable<Core.Models.CharacteristicBinding>).ElementAtOrDefault((menuInfo as AdapterView.AdapterContextMenuInfo).Position);

                if (item != null)
                {
                    // The option text is a resource format string, with the characteristic's name
                    // filling slot 0.
                    menu.Add(value.Id, item.Id, 0, string.Format(GetText(Resource.String.DeleteCharacteristicOption), item.CharacteristicValue.Name));
                }
            }
        }

        /// <summary>
        /// Android offers a context item to each fragment until one returns true. The group id
        /// check therefore keeps this fragment from consuming items created elsewhere. For a match,
        /// the item id is the binding Id that is handed to the delete command.
        /// </summary>
        public override bool OnContextItemSelected(IMenuItem item)
        {
            if (item.GroupId == Resource.Id.ListAbilityScoreBindings || item.GroupId == Resource.Id.ListSecondaryStat1Bindings || item.GroupId == Resource.Id.ListSecondaryStat2Bindings)
            {
                ViewModelValue.DeleteCharacteristicBindingCommand.Execute(item.ItemId);
                return true;
            }
            else
            {
                return base.OnContextItemSelected(item);
            }
        }
    }
}
