/*
 * Activity for setting an ability score; it inflates its bound layout and installs that layout's
 * toolbar as the action bar, with a localized title.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using MvvmCross.Droid.Support.V7.AppCompat;

namespace AmbrosiaCharacterSheets.Droid.Views
{
    [Activity(Label = "SetAbilityScoreView")]
    public class SetAbilityScoreView : MvxAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.SetAbilityScoreView);
            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.AbilityScoreToolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.Title = GetString(Resource.String.AbilityScoreTitle);
        }
    }
}
