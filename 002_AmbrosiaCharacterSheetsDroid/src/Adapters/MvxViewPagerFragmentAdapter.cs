using System;
using System.Collections.Generic;
using Android.Content;
using Android.Support.V4.App;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Support.V4;

namespace AmbrosiaCharacterSheets.Droid.Adapters
{
    /// <summary>
    /// Pager adapter whose page i is a new fragment of FragmentType bound to ViewModel, titled
    /// Title.
    /// </summary>
    public class MvxViewPagerFragmentAdapter : FragmentPagerAdapter
    {
        public class FragmentInfo
        {
            public Type FragmentType { get; set; }
            public string Title { get; set; }
            public IMvxViewModel ViewModel { get; set; }
        }

        private readonly List<FragmentInfo> _fragments;

        public MvxViewPagerFragmentAdapter(Context context, FragmentManager fragmentManager, List<FragmentInfo> fragments)
            : base(fragmentManager)
        {
            _fragments = fragments;
        }

        public override int Count => _fragments.Count;

        public override Fragment GetItem(int position)
        {
            var fragmentInfo = _fragments[position];
            var fragment = (MvxFragment)Activator.CreateInstance(fragmentInfo.FragmentType);
            fragment.ViewModel = fragmentInfo.ViewModel;
            return fragment;
        }

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
            return new Java.Lang.String(_fragments[position].Title);
        }
    }
}
