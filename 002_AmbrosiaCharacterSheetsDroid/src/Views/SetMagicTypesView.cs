/*
 * Activity for setting magic types; it inflates its bound layout and installs that layout's
 * toolbar as the action bar, with a localized title.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using MvvmCross.Droid.Support.V7.AppCompat;

namespace AmbrosiaCharacterSheets.Droid.Views
{
    [Activity(Label = "SetMagicTypesView")]
    public class SetMagicTypesView : MvxAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.SetMagicTypesView);
            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.MagicTypesToolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.Title = GetString(Resource.String.MagicTypeTitle);
        }
    }
}
