/*
 * Shows the injuries page with three AbilityGroupButtons, physical, mental and social, whose
 * selected look mirrors the view model's flags. OnCreateView keeps the buttons, attaches one
 * shared click handler and copies the current flags. Each tap sets the matching flag to true and
 * then rereads all three, so any flag the view model changes as a side effect also shows on the
 * buttons.
 */
using Android.OS;
using Android.Views;
using AmbrosiaCharacterSheets.Core.ViewModels.CharacterSheetViewFragments;
using AmbrosiaCharacterSheets.Droid.Controls;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V4;
using System;

namespace AmbrosiaCharacterSheets.Droid.Views.Fragments
{
    public class InjuriesFragment : MvxFragment
    {
        /// <summary>
        /// Kept as fields so the click handler can update all three buttons.
        /// </summary>
        private AbilityGroupButton _physicalButton;
        private AbilityGroupButton _mentalButton;
        private AbilityGroupButton _socialButton;

        public InjuryViewModel ViewModelValue { get { return ViewModel as InjuryViewModel; } }

        public InjuriesFragment()
        {
            
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.Fragment_Injuries, null);

            _physicalButton = view.FindViewById<AbilityGroupButton>(Resource.Id.Button_PhysicalInjuries);
            _mentalButton = view.FindViewById<AbilityGroupButton>(Resource.Id.Button_MentalInjuries);
            _socialButton = view.FindViewById<AbilityGroupButton>(Resource.Id.Button_SocialInjuries);
            
            _physicalButton.Click += ToggleAbilityGroupType_Click;
            _mentalButton.Click += ToggleAbilityGroupType_Click;
            _socialButton.Click += ToggleAbilityGroupType_Click;

            // The initial state comes from the view model when the view is inflated. After that,
            // the buttons change only through the click handler.
            _physicalButton.AbilityGroupSelected = ViewModelValue.IsPhysicalAbilityGroupSelected;
            _mentalButton.AbilityGroupSelected = ViewModelValue.IsMentalAbilityGroupSelected;
            _socialButton.AbilityGroupSelected = ViewModelValue.IsSocialAbilityGroupSelected;

            return view;
        }

        private void ToggleAbilityGroupType_Click(object sender, EventArgs e)
        {
            // Buttons are told apart by view id. Any other id changes no flag, but all three
            // buttons are still refreshed.
            switch (((AbilityGroupButton)sender).Id)
            {
                case Resource.Id.Button_PhysicalInjuries:
                    // The handler only ever sets a flag to true; nothing here clears one.
                    ViewModelValue.IsPhysicalAbilityGroupSelected = true;
                    break;
                case Resource.Id.Button_MentalInjuries:
                    ViewModelValue.IsMentalAbilityGroupSelected = true;
                    break;
                case Resource.Id.Button_SocialInjuries:
                    ViewModelValue.IsSocialAbilityGroupSelected = true;
                    break;
            }

            // Rereading all three flags picks up any the view model cleared when this one was set.
            _physicalButton.AbilityGroupSelected = ViewModelValue.IsPhysicalAbilityGroupSelected;
            _mentalButton.AbilityGroupSelected = ViewModelValue.IsMentalAbilityGroupSelected;
            _socialButton.AbilityGroupSelected= ViewModelValue.IsSocialAbilityGroupSelected;
            
        }
    }
}
