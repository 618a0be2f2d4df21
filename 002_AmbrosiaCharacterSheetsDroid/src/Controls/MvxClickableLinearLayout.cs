/*
 * An MvxLinearLayout whose item taps run the bound ItemClick command with the tapped item's data
 * context. When the adapter is an MvxClickableLinearLayoutAdapter, the constructors hook
 * OnItemClick into it, and the adapter calls it from its own click listener.
 */
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using AmbrosiaCharacterSheets.Droid.Adapters;
using MvvmCross.Binding.Droid.Views;

namespace AmbrosiaCharacterSheets.Droid.Controls
{
    public class MvxClickableLinearLayout : MvxLinearLayout
    {
        public ICommand ItemClick { get; set; }

        public MvxClickableLinearLayout(Context context, IAttributeSet attrs)
            : base(context, attrs, new MvxClickableLinearLayoutAdapter(context))
        {
            if (Adapter is MvxClickableLinearLayoutAdapter)
                ((MvxClickableLinearLayoutAdapter)Adapter).OnItemClick = OnItemClick;
        }

        /// <summary>
        /// With an adapter of any other type, item taps are not forwarded to ItemClick.
        /// </summary>
        public MvxClickableLinearLayout(Context context, IAttributeSet attrs, IMvxAdapterWithChangedEvent adapter)
            : base(context, attrs, adapter)
        {
            if (Adapter is MvxClickableLinearLayoutAdapter)
                ((MvxClickableLinearLayoutAdapter)Adapter).OnItemClick = OnItemClick;
        }

        /// <summary>
        /// This constructor does not hook OnItemClick into the adapter.
        /// </summary>
        protected MvxClickableLinearLayout(System.IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }


        public void OnItemClick(object item)
        {
            // The command runs only if it is set and CanExecute accepts the item.
            if (ItemClick != null)
                if (ItemClick.CanExecute(item))
                    ItemClick.Execute(item);
        }
    }
}
