/*
 * Activity for setting an armor binding; it inflates its bound layout and installs the toolbar
 * with id detailToolbar as the action bar, with a localized title.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using MvvmCross.Droid.Support.V7.AppCompat;

namespace AmbrosiaCharacterSheets.Droid.Views
{
    [Activity(Label = "SetArmorBindingView")]
    public class SetArmorBindingView : MvxAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.SetArmorBindingView);
            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.detailToolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.Title = GetString(Resource.String.ArmorBindingTitle);
        }
    }
}
