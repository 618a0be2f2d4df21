/*
 * Activity that shows characteristic information; it only inflates its layout, and MvvmCross binds
 * that layout to the view model.
 */
using Android.App;
using Android.OS;
using MvvmCross.Droid.Support.V7.AppCompat;

namespace AmbrosiaCharacterSheets.Droid.Views
{
    [Activity(Label = "CharacteristicInfo")]
    public class CharacteristicInfo : MvxAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.CharacteristicInfo);
        }
    }
}
