// Stand-in for Android.Views: the view tree, clicks, drawable state, context menus and layout
// inflation. Nothing is measured or drawn unless the code asks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 1073741824,
        AtMost = -2147483648
    }

    [Flags]
    public enum SoftInput
    {
        AdjustResize = 16
    }

    public interface IViewParent
    {
    }

    public class View : IDisposable
    {
        private int[] _drawableState = new int[0];
        private IOnClickListener _onClickListener;

        public View(Context context)
        {
            Context = context;
            LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
            var id = attrs?.GetAttributeValue(null, "id");
            if (id != null)
                Id = ResourceTable.Reference(id);
            Enabled = attrs?.GetAttributeValue(null, "enabled") != "false";
            var visibility = attrs?.GetAttributeValue(null, "visibility");
            Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
        }

        protected View(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        public Context Context { get; }
        public int Id { get; set; }
        public IViewParent Parent { get; internal set; }
        public virtual bool Enabled { get; set; } = true;
        public ViewStates Visibility { get; set; }
        public bool Focusable { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        public bool IsAttachedToWindow { get; private set; }

        /// <summary>
        /// The fragment or activity whose context menu a long press on this view opens.
        /// </summary>
        public IContextMenuOwner ContextMenuOwner { get; set; }

        public event EventHandler Click;
        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public void SetOnClickListener(IOnClickListener listener)
        {
            _onClickListener = listener;
        }

        /// <summary>
        /// Always raises a focus gain and returns true, even for a view that is not focusable,
        /// where Android returns false for such a view and moves focus away from the view that held
        /// it.
        /// </summary>
        public bool RequestFocus()
        {
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
            return true;
        }

        /// <summary>
        /// Always returns true, where Android returns true only if an OnClickListener was set and
        /// called.
        /// </summary>
        public virtual bool PerformClick()
        {
            _onClickListener?.OnClick(this);
            Click?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public T FindViewById<T>(int id) where T : View
        {
            return Descendants().FirstOrDefault(v => v.Id == id) as T;
        }

        public IEnumerable<View> Descendants()
        {
            yield return this;
            if (this is ViewGroup group)
                foreach (var child in group.Children.ToList())
                    foreach (var view in child.Descendants())
                        yield return view;
        }

        public void RefreshDrawableState()
        {
            _drawableState = OnCreateDrawableState(0);
        }

        public int[] GetDrawableState()
        {
            return _drawableState;
        }

        /// <summary>
        /// Gives only a zero-filled array of extraSpace entries, where Android gives the view's
        /// current states (enabled, pressed and so on) followed by that many empty slots.
        /// </summary>
        protected virtual int[] OnCreateDrawableState(int extraSpace)
        {
            return new int[extraSpace];
        }

        protected static int[] MergeDrawableStates(int[] baseState, int[] additionalState)
        {
            var start = Array.IndexOf(baseState, 0);
            Array.Copy(additionalState, 0, baseState, start, additionalState.Length);
            return baseState;
        }

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Takes the size from each spec whatever its mode, where Android's default uses the
            // view's suggested minimum size for an unspecified spec.
            SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));
        }

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            MeasuredWidth = measuredWidth;
            MeasuredHeight = measuredHeight;
        }

        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
        }

        public void RequestLayout()
        {
        }

        /// <summary>
        /// Called when the view's tree is shown in an activity's window.
        /// </summary>
        protected virtual void OnAttachedToWindow()
        {
        }

        public void DispatchAttachedToWindow()
        {
            if (IsAttachedToWindow)
                return;
            IsAttachedToWindow = true;
            OnAttachedToWindow();
            if (this is ViewGroup group)
                foreach (var child in group.Children.ToList())
                    child.DispatchAttachedToWindow();
        }

        public virtual void Dispose()
        {
        }

        public interface IOnClickListener
        {
            void OnClick(View view);
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus)
            {
                HasFocus = hasFocus;
            }

            public bool HasFocus { get; }
        }

        public static class MeasureSpec
        {
            public static int GetSize(int measureSpec)
            {
                return measureSpec & 0x3FFFFFFF;
            }

            public static int MakeMeasureSpec(int size, MeasureSpecMode mode)
            {
                return (size & 0x3FFFFFFF) | (int)mode;
            }
        }
    }

    public class ViewGroup : View, IViewParent
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public IReadOnlyList<View> Children => _children;
        public int ChildCount => _children.Count;

        public View GetChildAt(int index)
        {
            return _children[index];
        }

        public virtual void AddView(View child)
        {
            // Accepts a child that already has a parent and adds it again, where Android throws an
            // IllegalStateException; RemoveAllViews here also leaves the removed children's Parent
            // set.
            _children.Add(child);
            child.Parent = this;
            if (IsAttachedToWindow)
                child.DispatchAttachedToWindow();
        }

        public virtual void RemoveAllViews()
        {
            _children.Clear();
        }

        public class LayoutParams
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }
    }

    public interface IMenuItem
    {
        int GroupId { get; }
        int ItemId { get; }
        string TitleFormatted { get; }
    }

    public interface IContextMenuContextMenuInfo
    {
    }

    public interface IContextMenu
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
    }

    /// <summary>
    /// Who builds a view's context menu and takes the choice: a fragment or an activity.
    /// </summary>
    public interface IContextMenuOwner
    {
        void OnCreateContextMenu(IContextMenu menu, View view, IContextMenuContextMenuInfo menuInfo);
    }

    public class ContextMenu : IContextMenu
    {
        private class MenuItem : IMenuItem
        {
            public int GroupId { get; set; }
            public int ItemId { get; set; }
            public string TitleFormatted { get; set; }
        }

        public List<IMenuItem> Items { get; } = new List<IMenuItem>();

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem { GroupId = groupId, ItemId = itemId, TitleFormatted = title };
            Items.Add(item);
            return item;
        }
    }

    public class LayoutInflater
    {
        private readonly Context _context;
        private static Dictionary<string, Type> _viewTypes;

        public LayoutInflater(Context context)
        {
            _context = context;
        }

        public View Inflate(int resource, ViewGroup root)
        {
            return Inflate(resource, root, null);
        }

        /// <summary>
        /// Builds the layout's views through their (Context, IAttributeSet) constructors, telling
        /// the caller of each view with its attributes, and adds the result to root if given.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, Action<View, IAttributeSet> created)
        {
            var view = Create(ResourceTable.Layout(resource), created);
            // Returns the inflated view even when root is given, where Android's inflate returns
            // root itself once it has attached the layout to it.
            root?.AddView(view);
            return view;
        }

        private View Create(XElement element, Action<View, IAttributeSet> created)
        {
            var attrs = new LayoutAttributeSet(element.Attributes().ToDictionary(a => a.Name.LocalName, a => a.Value));
            var view = (View)Activator.CreateInstance(ViewType(element.Name.LocalName), _context, attrs);
            created?.Invoke(view, attrs);
            foreach (var child in element.Elements())
                ((ViewGroup)view).AddView(Create(child, created));
            return view;
        }

        /// <summary>
        /// A tag names a view class of the stand-in or of the app, by full name in any case or by
        /// its class name alone.
        /// </summary>
        private static Type ViewType(string tag)
        {
            if (_viewTypes == null)
            {
                _viewTypes = new[] { typeof(View).Assembly, ResourceTable.AppAssembly }
                    .SelectMany(a => a.GetTypes())
                    .Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract)
                    .SelectMany(t => new[] { t.FullName.ToLowerInvariant(), t.Name.ToLowerInvariant() }.Select(n => (n, t)))
                    .GroupBy(p => p.n)
                    .ToDictionary(g => g.Key, g => g.First().t);
            }
            var name = tag.ToLowerInvariant();
            if (_viewTypes.TryGetValue(name, out var type) || _viewTypes.TryGetValue(name.Substring(name.LastIndexOf('.') + 1), out type))
                return type;
            throw new InvalidOperationException("No view class for <" + tag + ">");
        }
    }
}
