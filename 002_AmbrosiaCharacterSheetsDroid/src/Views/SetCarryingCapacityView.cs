/*
 * Activity for setting carrying capacity; it inflates its bound layout and installs that layout's
 * toolbar as the action bar, with a localized title.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using MvvmCross.Droid.Support.V7.AppCompat;

namespace AmbrosiaCharacterSheets.Droid.Views
{
    [Activity(Label = "SetCarryingCapacityView")]
    public class SetCarryingCapacityView : MvxAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.SetCarryingCapacityView);
            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.CarryingCapacityToolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.Title = GetString(Resource.String.CarryingCapacityTitle);
        }
    }
}
