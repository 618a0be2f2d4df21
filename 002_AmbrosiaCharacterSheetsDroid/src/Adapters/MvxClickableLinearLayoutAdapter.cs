/*
 * Turns a tap on any item view from the MvvmCross adapter into a call to OnItemClick with that
 * item's data context. GetView makes the adapter the click listener of every view it returns, and
 * OnClick reads the DataContext back from the tapped view.
 */
using Android.Content;
using Android.Views;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Platform.Core;

namespace AmbrosiaCharacterSheets.Droid.Adapters
{
    public class MvxClickableLinearLayoutAdapter : MvxAdapterWithChangedEvent, View.IOnClickListener
    {
        public delegate void ItemClickDelegate(object item);
        public ItemClickDelegate OnItemClick;

        public MvxClickableLinearLayoutAdapter(Context context)
            : base(context)
        {
        }

        public void OnClick(View view)
        {
            // A tap on a view that is not a data consumer, or with no OnItemClick set, does
            // nothing.
            var dataConsumer = view as IMvxDataConsumer;
            if (dataConsumer != null)
                if (OnItemClick != null)
                    OnItemClick(dataConsumer.DataContext);
        } 

        protected override View GetView(int position, View convertView, ViewGroup parent, int templateId)
        {
            var newView = base.GetView(position, convertView, parent, templateId);

            newView.SetOnClickListener(this);

            return newView;
        }


    }
}
