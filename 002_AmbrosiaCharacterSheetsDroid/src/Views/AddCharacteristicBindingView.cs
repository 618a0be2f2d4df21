/*
 * Activity for adding a characteristic binding; it only inflates its layout, and MvvmCross binds
 * that layout to the view model.
 */
using Android.App;
using Android.OS;
using MvvmCross.Droid.Support.V7.AppCompat;

namespace AmbrosiaCharacterSheets.Droid.Views
{
    [Activity(Label = "AddCharacteristicBindingView")]
    public class AddCharacteristicBindingView : MvxAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.AddCharacteristicBindingView);
        }
    }
}
