/*
 * Launcher activity that shows the SplashScreen layout while MvvmCross starts up; NoHistory keeps
 * it off the back stack, and it is locked to portrait.
 */
using Android.App;
using Android.Content.PM;
using MvvmCross.Droid.Views;

namespace AmbrosiaCharacterSheets.Droid
{
    [Activity(Label = "Ambrosia Character Sheets", MainLauncher = true, Icon = "@drawable/icon", Theme = "@style/DefaultTheme.Splash", NoHistory = true, ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashScreen : MvxSplashScreenActivity
    {
        public SplashScreen() : base(Resource.Layout.SplashScreen)
        {
        }
    }
}
