/*
 * A Button with one extra drawable state, state_ability_group_selected, so state-list drawables
 * can style it differently while it is selected. Setting AbilityGroupSelected to a new value calls
 * RefreshDrawableState. Android then calls OnCreateDrawableState again, and that override adds the
 * custom attribute only while the flag is true.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace AmbrosiaCharacterSheets.Droid.Controls
{
    public class AbilityGroupButton : Button
    {
        private bool _abilityGroupSelected;
        public bool AbilityGroupSelected
        {
            get { return _abilityGroupSelected; }
            set
            {
                // An equal value is skipped, so the drawable is not refreshed for nothing.
                if (_abilityGroupSelected != value)
                {
                    _abilityGroupSelected = value;
                    RefreshDrawableState();
                }
            }
        }

        protected AbilityGroupButton(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public AbilityGroupButton(Context context) : base(context)
        {
        }

        public AbilityGroupButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public AbilityGroupButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public AbilityGroupButton(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        /// <summary>
        /// A single-entry state set that gets merged into the button's drawable states while it is
        /// selected.
        /// </summary>
        static int[] STATE_ABILITYGROUPSELECTED = { Resource.Attribute.state_ability_group_selected };
        protected override int[] OnCreateDrawableState(int extraSpace)
        {
            if (AbilityGroupSelected)
            {
                // The base is asked for one extra slot. That leaves room in the array for
                // MergeDrawableStates to append the custom state; with extraSpace alone the array
                // would have no space for it.
                int[] drawableState = base.OnCreateDrawableState(extraSpace + 1);
                MergeDrawableStates(drawableState, STATE_ABILITYGROUPSELECTED);
                return drawableState;
            }
            else
            {
                return base.OnCreateDrawableState(extraSpace);
            }
        }
    }
}
