/*
 * Fragment for the general page of a character sheet. OnCreateView inflates Fragment_General with
 * MvvmCross binding and adds no behavior of its own beyond that.
 */
using Android.OS;
using Android.Views;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V4;

namespace AmbrosiaCharacterSheets.Droid.Views.Fragments
{
    public class GeneralFragment : MvxFragment
    {

        public GeneralFragment()
        {
            
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.Fragment_General, null);

            return view;
        }

    }
}
