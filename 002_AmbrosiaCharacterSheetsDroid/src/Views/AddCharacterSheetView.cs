/*
 * Activity for adding a character sheet: it inflates its bound layout and installs that layout's
 * toolbar as the action bar, with a localized title.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using MvvmCross.Droid.Support.V7.AppCompat;

namespace AmbrosiaCharacterSheets.Droid.Views
{
    /// <summary>
    /// AdjustResize shrinks the window when the soft keyboard opens.
    /// </summary>
    [Activity(Label = "AddCharacterSheetView", WindowSoftInputMode = SoftInput.AdjustResize)]
    public class AddCharacterSheetView : MvxAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.AddCharacterSheetView);
            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.AddCharacterSheetToolbar);
            SetSupportActionBar(toolbar);
            // SupportActionBar is only available after SetSupportActionBar has run, so the title
            // must be set after it.
            SupportActionBar.Title = GetString(Resource.String.AddCharacterSheetTitle);
        }
    }
}
