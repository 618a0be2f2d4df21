/*
 * A RadioButton that a tap can uncheck again. A standard RadioButton's Toggle only ever checks it.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace AmbrosiaCharacterSheets.Droid.Controls
{
    public class UncheckableRadioButton : RadioButton
    {
        public UncheckableRadioButton(Context context) : base(context)
        {
        }

        public UncheckableRadioButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public UncheckableRadioButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public UncheckableRadioButton(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected UncheckableRadioButton(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Toggle flips Checked in both directions. A tap reaches this override through the
        /// button's click handling, so tapping a checked button clears it.
        /// </summary>
        public override void Toggle()
        {
            if (Checked)
                Checked = false;
            else
                Checked = true;
        }
    }
}
