// Stand-in for Android.Widget, the support libraries' Toolbar, ViewPager and PercentRelativeLayout,
// and ViewPagerIndicator's TabPageIndicator: state and events, nothing drawn.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs
    {
    }
}

namespace Android.Widget
{
    using Android.Text;

    public class TextView : View
    {
        private string _text;

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _text = ResourceTable.Text(attrs?.GetAttributeValue(null, "text"));
        }

        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Text
        {
            get { return _text; }
            set
            {
                // Setting the same text again raises nothing, where Android's setText calls its
                // text watchers on every call.
                if (_text == value)
                    return;
                _text = value;
                TextChanged?.Invoke(this, new TextChangedEventArgs());
            }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// Does nothing, where Android selects the whole text of the field.
        /// </summary>
        public void SelectAll()
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        public Button(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs)
        {
        }

        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class CompoundButton : Button
    {
        private bool _checked;

        public CompoundButton(Context context) : base(context)
        {
        }

        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _checked = attrs?.GetAttributeValue(null, "checked") == "true";
        }

        protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked == value)
                    return;
                _checked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs());
            }
        }

        public virtual void Toggle()
        {
            Checked = !Checked;
        }

        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }

        public class CheckedChangeEventArgs : EventArgs
        {
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    /// <summary>
    /// A tap only checks it; once checked it stays so.
    /// </summary>
    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context)
        {
        }

        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RadioButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        public RadioButton(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs)
        {
        }

        protected RadioButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override void Toggle()
        {
            if (!Checked)
                Checked = true;
        }
    }

    public class ImageView : View
    {
        private int _resourceId;

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var source = attrs?.GetAttributeValue(null, "src");
            if (source != null)
                _resourceId = ResourceTable.Reference(source);
        }

        /// <summary>
        /// The name of the drawable it shows.
        /// </summary>
        public string DrawableName
        {
            get { return ResourceTable.Name("Drawable", _resourceId); }
            set { _resourceId = string.IsNullOrEmpty(value) ? 0 : ResourceTable.Id("Drawable", value); }
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs)
        {
        }

        protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public enum ChoiceMode
    {
        None = 0,
        Single = 1,
        Multiple = 2
    }

    /// <summary>
    /// A view whose children are the rows of its items.
    /// </summary>
    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public class AdapterContextMenuInfo : IContextMenuContextMenuInfo
        {
            public AdapterContextMenuInfo(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }
    }

    public abstract class ListView : AdapterView
    {
        protected ListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ChoiceMode ChoiceMode { get; set; }
    }

    public abstract class Spinner : AdapterView
    {
        protected Spinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace Android.Support.Percent
{
    public class PercentRelativeLayout : Android.Widget.RelativeLayout
    {
        public PercentRelativeLayout(Context context) : base(context)
        {
        }

        public PercentRelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public PercentRelativeLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected PercentRelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public string Title { get; set; }
    }
}

namespace Android.Support.V4.View
{
    using View = Android.Views.View;

    public abstract class PagerAdapter
    {
        public abstract int Count { get; }

        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
            return null;
        }

        public string GetPageTitle(int position)
        {
            return GetPageTitleFormatted(position)?.ToString();
        }

        /// <summary>
        /// Makes page position and adds its view to the container.
        /// </summary>
        public abstract object InstantiateItem(ViewGroup container, int position);
    }

    /// <summary>
    /// Shows one page of its adapter; the pages are made when it is first shown.
    /// </summary>
    public class ViewPager : ViewGroup
    {
        private PagerAdapter _adapter;
        private int _currentItem;

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<PageSelectedEventArgs> PageSelected;

        public PagerAdapter Adapter
        {
            get { return _adapter; }
            set
            {
                _adapter = value;
                RemoveAllViews();
                if (IsAttachedToWindow)
                    Populate();
            }
        }

        public int CurrentItem
        {
            get { return _currentItem; }
            set
            {
                // Raises PageSelected on every set, even for the current page, and keeps any
                // number, where Android clamps the item to the adapter's range and reports only a
                // change of page.
                _currentItem = value;
                PageSelected?.Invoke(this, new PageSelectedEventArgs(value));
            }
        }

        /// <summary>
        /// The view of the current page.
        /// </summary>
        public View CurrentPage => _currentItem < ChildCount ? GetChildAt(_currentItem) : null;

        protected override void OnAttachedToWindow()
        {
            Populate();
        }

        private void Populate()
        {
            // Makes a page for every item of the adapter, where Android's ViewPager makes only the
            // current page and those within its offscreen limit, one on each side by default.
            for (int i = ChildCount; _adapter != null && i < _adapter.Count; i++)
                _adapter.InstantiateItem(this, i);
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }
    }
}

namespace ViewPagerIndicator
{
    using Android.Support.V4.View;

    public class TabPageIndicator : View
    {
        public TabPageIndicator(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ViewPager Pager { get; private set; }

        public void SetViewPager(ViewPager view)
        {
            // Only keeps the pager, where the library throws if the pager has no adapter, builds
            // one tab per page and listens for page changes.
            Pager = view;
        }
    }
}
