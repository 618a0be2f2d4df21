/*
 * Activity for setting a magic binding; it inflates its bound layout and installs that layout's
 * toolbar as the action bar, with a localized title above the bound fields.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Droid.Support.V7.AppCompat;

namespace AmbrosiaCharacterSheets.Droid.Views
{
    [Activity(Label = "SetMagicBindingView")]
    public class SetMagicBindingView : MvxAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.SetMagicBindingView);
            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.MagicBindingToolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.Title = GetString(Resource.String.MagicBindingTitle);
        }
    }
}
