/*
 * Info tab of the main menu; it only inflates a layout bound to an InfoViewModel.
 */
using Android.OS;
using Android.Views;
using AmbrosiaCharacterSheets.Core.ViewModels.CharacterSheetViewFragments;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V4;

namespace AmbrosiaCharacterSheets.Droid.Views.Fragments
{
    public class InfoFragment : MvxFragment
    {
        public InfoViewModel ViewModelValue => ViewModel as InfoViewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base view is discarded in favour of a binding inflation, so the layout binds to
            // this fragment's view model.
            base.OnCreateView(inflater, container, savedInstanceState);
            return this.BindingInflate(Resource.Layout.InfoFragment, null);
        }
    }
}
