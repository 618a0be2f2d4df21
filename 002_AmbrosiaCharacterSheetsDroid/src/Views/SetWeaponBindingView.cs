/*
 * Activity for setting a weapon binding; it inflates its bound layout and installs the toolbar
 * with id detailToolbar as the action bar, with a localized title.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using MvvmCross.Droid.Support.V7.AppCompat;

namespace AmbrosiaCharacterSheets.Droid.Views
{
    [Activity(Label = "SetWeaponBindingView")]
    public class SetWeaponBindingView : MvxAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.SetWeaponBindingView);
            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.detailToolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.Title = GetString(Resource.String.WeaponBindingTitle);
        }
    }
}
