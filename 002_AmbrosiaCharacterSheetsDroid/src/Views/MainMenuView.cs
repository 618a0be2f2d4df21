/*
 * Main menu activity with two tabs, the character overview and info, each backed by a child view
 * model of the MainMenuViewModel. After the pager and tab indicator are set up, the first creation
 * in the process runs a startup step. It either shows the tutorial or, when there are no character
 * sheets, starts adding one.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Support.V4.View;
using Android.Views;
using ViewPagerIndicator;
using System.Collections.Generic;
using AmbrosiaCharacterSheets.Core.Models;
using AmbrosiaCharacterSheets.Droid.Views.Fragments;
using MvvmCross.Droid.Support.V7.AppCompat;
using AmbrosiaCharacterSheets.Droid.Adapters;
using AmbrosiaCharacterSheets.Core.ViewModels;

namespace AmbrosiaCharacterSheets.Droid.Views
{
    [Activity(Label = "Main Menu")]
    public class MainMenuView : MvxAppCompatActivity
    {
        /// <summary>
        /// The field is static, so it keeps its value across activity recreation and stays false
        /// for the rest of the process. The startup step in OnCreate therefore runs once per
        /// process, not once per activity instance.
        /// </summary>
        private static bool _newInstance = true;

        public MainMenuViewModel ViewModelValue => ViewModel as MainMenuViewModel;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.MainMenuView);
            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.MainMenuToolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.Title = GetString(Resource.String.CharacterSheetTitle);

            ViewPager viewPager = FindViewById<ViewPager>(Resource.Id.main_tabs_pager);
            viewPager.PageSelected += ViewPager_PageSelected;
            // The tab order follows the list: the overview comes first, then info.
            viewPager.Adapter = new MvxViewPagerFragmentAdapter(
                this,
                SupportFragmentManager,
                new List<MvxViewPagerFragmentAdapter.FragmentInfo>
                {
                    new MvxViewPagerFragmentAdapter.FragmentInfo {FragmentType = typeof (CharacterOverviewFragment), Title = GetString(Resource.String.CharacterOverviewTab), ViewModel = ViewModelValue.FragmentCharacterOverview},
                    new MvxViewPagerFragmentAdapter.FragmentInfo {FragmentType = typeof (InfoFragment), Title = GetString(Resource.String.InfoTab), ViewModel = ViewModelValue.FragmentInfo},
                });

            TabPageIndicator indicator = FindViewById<TabPageIndicator>(Resource.Id.main_tabs);
            indicator.SetViewPager(viewPager);

            // The tutorial takes priority, and the empty-list check only runs when the tutorial is
            // not shown. Example: with no sheets and DoShowToturial true, only the tutorial opens.
            if (_newInstance)
            {
                _newInstance = false;
                if (ViewModelValue.DoShowToturial)
                {
                    ViewModelValue.ShowTutorial.Execute();
                }
                else if (ViewModelValue.FragmentCharacterOverview.CharacterSheets.Count == 0)
                {
                    ViewModelValue.FragmentCharacterOverview.AddCharacterSheetCommand.Execute();
                }
            }
        }

        private void ViewPager_PageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
        }
    }
}
