/*
 * Hosts one character sheet as seven swipeable tabs. OnCreate builds a view pager whose adapter
 * pairs each fragment type with a tab title and one of the child view models exposed by the
 * CharacterSheetViewModel. It then attaches a tab indicator to the pager. When the activity is
 * destroyed, it asks that view model to save the sheet.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Support.V4.View;
using Android.Views;
using ViewPagerIndicator;
using AmbrosiaCharacterSheets.Core.ViewModels;
using AmbrosiaCharacterSheets.Droid.Views.Fragments;
using MvvmCross.Droid.Support.V7.AppCompat;
using AmbrosiaCharacterSheets.Droid.Adapters;

namespace AmbrosiaCharacterSheets.Droid.Views
{
    /// <summary>
    /// Because the activity handles orientation and screen size changes itself, Android does not
    /// recreate it on rotation. Rotation therefore neither rebuilds the pager nor runs OnDestroy
    /// and its save.
    /// </summary>
    [Activity(Label = "CharacterSheetView", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class CharacterSheetView : MvxAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.CharacterSheetView);
            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.CharacterSheetToolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.Title = GetString(Resource.String.CharacterSheetTitle);
            
            ViewPager viewPager = FindViewById<ViewPager>(Resource.Id.viewPager);
            viewPager.PageSelected += ViewPager_PageSelected;
            // The list order sets the tab order, from General to Notes. Each entry's view model is
            // read from a property of the CharacterSheetViewModel, so a ViewModel of any other
            // type makes the as-cast null and the property access throw.
            viewPager.Adapter = new MvxViewPagerFragmentAdapter(this,
                SupportFragmentManager,
                new List<MvxViewPagerFragmentAdapter.FragmentInfo>
                {
                    new MvxViewPagerFragmentAdapter.FragmentInfo {FragmentType = typeof (GeneralFragment), Title = GetString(Resource.String.GeneralTab), ViewModel = (ViewModel as CharacterSheetViewModel).FragmentGeneral},
                    new MvxViewPagerFragmentAdapter.FragmentInfo {FragmentType = typeof (AbilityScoreFragment), Title = GetString(Resource.String.AbilityScoresTab), ViewModel = (ViewModel as CharacterSheetViewModel).FragmentAbilityScores},
                    new MvxViewPagerFragmentAdapter.FragmentInfo {FragmentType = typeof (InjuriesFragment), Title = GetString(Resource.String.InjuriesTab), ViewModel = (ViewModel as CharacterSheetViewModel).FragmentInjuries},
                    new MvxViewPagerFragmentAdapter.FragmentInfo {FragmentType = typeof (CombatFragment), Title = GetString(Resource.String.CombatTab), ViewModel = (ViewModel as CharacterSheetViewModel).FragmentCombat},
                    new MvxViewPagerFragmentAdapter.FragmentInfo {FragmentType = typeof (MagicFragment), Title = GetString(Resource.String.MagicTab), ViewModel = (ViewModel as CharacterSheetViewModel).FragmentMagic},
                    new MvxViewPagerFragmentAdapter.FragmentInfo {FragmentType = typeof (EquipmentFragment), Title = GetString(Resource.String.EquipmentTab), ViewModel = (ViewModel as CharacterSheetViewModel).FragmentEquipment},
                    new MvxViewPagerFragmentAdapter.FragmentInfo {FragmentType = typeof(NotesFragment), Title = GetString(Resource.String.NotesTab), ViewModel = (ViewModel as CharacterSheetViewModel).FragmentNotes},
                });

            // The indicator takes its tabs and titles from the pager's adapter, so the adapter has
            // to be set before SetViewPager is called.
            TabPageIndicator indicator = FindViewById<TabPageIndicator>(Resource.Id.indicator);
            indicator.SetViewPager(viewPager);
        }

        /// <summary>
        /// Saves the sheet on every destruction of this activity, before the base teardown runs.
        /// </summary>
        protected override void OnDestroy()
        {
            (ViewModel as CharacterSheetViewModel).SaveCharacterSheet();
            base.OnDestroy();
        }

        private void ViewPager_PageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {

        }
    }
}
