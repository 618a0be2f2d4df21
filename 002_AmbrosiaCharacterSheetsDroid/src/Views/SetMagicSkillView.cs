/*
 * Activity for setting a magic skill. It inflates its bound layout and installs the toolbar with a
 * localized title. It also makes the name field select its whole text whenever it gains focus.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Widget;
using MvvmCross.Droid.Support.V7.AppCompat;
using Android.Views;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace AmbrosiaCharacterSheets.Droid.Views
{
    [Activity(Label = "SetMagicSkillView")]
    public class SetMagicSkillView : MvxAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.SetMagicSkillView);
            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.MagicSkillToolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.Title = GetString(Resource.String.MagicSkillTitle);
            (FindViewById<EditText>(Resource.Id.EditTextMagicSkillName)).FocusChange += SelectAllOnFocus;
        }

        /// <summary>
        /// This handler runs both when the field gains focus and when it loses it. Only on gaining
        /// focus does it select all the text, so typing replaces the existing name.
        /// </summary>
        private void SelectAllOnFocus(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                (sender as EditText).SelectAll();
            }
        }
    }
}
