/*
 * Activity for setting equipment; it inflates its bound layout and installs that layout's toolbar
 * as the action bar, with a localized title above the bound fields.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using MvvmCross.Droid.Support.V7.AppCompat;

namespace AmbrosiaCharacterSheets.Droid.Views
{
    [Activity(Label = "SetEquipmentView")]
    public class SetEquipmentView : MvxAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.SetEquipmentView);
            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.EquipmentToolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.Title = GetString(Resource.String.EquipmentTitle);
        }
    }
}
