using System;
using Android.Content;
using Android.Util;
using MvvmCross.Binding.Droid.Views;

namespace AmbrosiaCharacterSheets.Droid.Controls
{
    /// <summary>
    /// Shows the SpellViewModel in its DataContext through its own layout; SpellListCreated is
    /// raised once SpellList exists, so a fragment can register it for its context menu.
    /// </summary>
    public class MagicHolder : MvxFrameControl
    {
        public event Action SpellListCreated;

        public NonScrollableMvxListView SpellList { get; private set; }

        public MagicHolder(Context context, IAttributeSet attrs)
            : base(Resource.Layout.MagicHolder, context, attrs)
        {
        }

        protected override void OnContentSet()
        {
            base.OnContentSet();
            SpellList = FindViewById<NonScrollableMvxListView>(Resource.Id.SpellList);
            SpellListCreated?.Invoke();
        }
    }
}
