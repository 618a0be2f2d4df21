/*
 * Activity for setting a weapon skill; it inflates its bound layout and installs that layout's
 * toolbar as the action bar, with a localized title.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using MvvmCross.Droid.Support.V7.AppCompat;

namespace AmbrosiaCharacterSheets.Droid.Views
{
    [Activity(Label = "SetWeaponSkillView")]
    public class SetWeaponSkillView : MvxAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.SetWeaponSkillView);
            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.WeaponSkillToolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.Title = GetString(Resource.String.WeaponSkillTitle);
        }
    }
}
