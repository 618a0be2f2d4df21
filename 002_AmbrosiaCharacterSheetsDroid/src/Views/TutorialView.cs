/*
 * Activity that shows the tutorial. It keeps a reference to the tutorial image view so the view
 * can be disposed when the activity is destroyed.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Widget;
using MvvmCross.Droid.Support.V7.AppCompat;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace AmbrosiaCharacterSheets.Droid.Views
{
    [Activity(Label = "TutorialView")]
    public class TutorialView : MvxAppCompatActivity
    {
        private ImageView _tutorialImage;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.TutorialView);
            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.TutorialToolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.Title = GetString(Resource.String.TutorialTitle);
            _tutorialImage = FindViewById<ImageView>(Resource.Id.TutorialImage);
        }

        protected override void OnDestroy()
        {
            // Disposes the image view's managed wrapper and then forces a garbage collection, even
            // if disposal throws. The empty catch swallows any error, such as a null field, so
            // base.OnDestroy is still reached.
            try
            {
                _tutorialImage.Dispose();
            }
            catch
            {
            }
            finally
            {
                System.GC.Collect();
            }
            base.OnDestroy();
        }
    }
}
