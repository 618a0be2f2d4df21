/*
 * An MvxListView that measures itself tall enough to show its rows instead of limiting itself to
 * the height its parent offers. When its width is match_parent, it takes the parent's measured
 * width.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using MvvmCross.Binding.Droid.Views;

namespace AmbrosiaCharacterSheets.Droid.Controls
{
    public class NonScrollableMvxListView : MvxListView
    {
        public NonScrollableMvxListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public NonScrollableMvxListView(Context context, IAttributeSet attrs, IMvxAdapter adapter) : base(context, attrs, adapter)
        {
        }

        protected NonScrollableMvxListView(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var width = MeasureSpec.GetSize(widthMeasureSpec);

            // An AT_MOST spec with a very large size lets the list report the height of its rows.
            // Shifting int.MaxValue right by two keeps the size inside the bits a measure spec
            // reserves for size, because the top two bits hold the mode.
            base.OnMeasure(widthMeasureSpec, MeasureSpec.MakeMeasureSpec(int.MaxValue >> 2, MeasureSpecMode.AtMost));

            // For match_parent, the parent's measured width replaces the width the base measured.
            if (LayoutParameters.Width == ViewGroup.LayoutParams.MatchParent)
            {
                SetMeasuredDimension((Parent as View).MeasuredWidth, MeasuredHeight);
            }
        }
    }
}
