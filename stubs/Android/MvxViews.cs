// Stand-in for MvvmCross 5's Android list views, adapters and frame control: rows are the item
// template inflated and bound with the row's item as data context.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Platform.Core;

namespace MvvmCross.Binding.Droid.Views
{
    public interface IMvxAdapter
    {
        IEnumerable ItemsSource { get; set; }
        int ItemTemplateId { get; set; }
        int Count { get; }
        object GetRawItem(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        event EventHandler<NotifyCollectionChangedEventArgs> DataSetChanged;
    }

    public interface IMvxAdapterWithChangedEvent : IMvxAdapter
    {
    }

    public class MvxAdapter : IMvxAdapter
    {
        private IEnumerable _itemsSource;

        public MvxAdapter(Context context)
        {
            Context = context;
        }

        protected Context Context { get; }
        public int ItemTemplateId { get; set; }
        public event EventHandler<NotifyCollectionChangedEventArgs> DataSetChanged;

        public IEnumerable ItemsSource
        {
            get { return _itemsSource; }
            set
            {
                if (_itemsSource is INotifyCollectionChanged old)
                    old.CollectionChanged -= OnItemsSourceCollectionChanged;
                _itemsSource = value;
                if (_itemsSource is INotifyCollectionChanged notifying)
                    notifying.CollectionChanged += OnItemsSourceCollectionChanged;
                OnItemsSourceCollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        public int Count => _itemsSource?.Cast<object>().Count() ?? 0;

        public object GetRawItem(int position)
        {
            return _itemsSource?.Cast<object>().ElementAtOrDefault(position);
        }

        public View GetView(int position, View convertView, ViewGroup parent)
        {
            return GetView(position, convertView, parent, ItemTemplateId);
        }

        /// <summary>
        /// Every call builds a new row view and ignores convertView, unlike the library's
        /// MvxAdapter, which reuses a convertView built from the same template and only rebinds it
        /// to the new item.
        /// </summary>
        protected virtual View GetView(int position, View convertView, ViewGroup parent, int templateId)
        {
            return new MvxListItemView(Context, templateId, GetRawItem(position));
        }

        private void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            DataSetChanged?.Invoke(this, e);
        }
    }

    public class MvxAdapterWithChangedEvent : MvxAdapter, IMvxAdapterWithChangedEvent
    {
        public MvxAdapterWithChangedEvent(Context context) : base(context)
        {
        }
    }

    /// <summary>
    /// One row: the template bound to the row's item.
    /// </summary>
    public class MvxListItemView : FrameLayout, IMvxBindingContextOwner, IMvxDataConsumer
    {
        public MvxListItemView(Context context, int templateId, object dataContext) : base(context)
        {
            BindingContext = new MvxAndroidBindingContext(context, dataContext);
            this.BindingInflate(templateId, this);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get { return BindingContext.DataContext; }
            set { BindingContext.DataContext = value; }
        }

        public override void Dispose()
        {
            BindingContext.ClearAllBindings();
        }
    }

    internal static class MvxRows
    {
        public static int TemplateId(IAttributeSet attrs)
        {
            var template = attrs?.GetAttributeValue(null, "MvxItemTemplate");
            return template == null ? 0 : ResourceTable.Reference(template);
        }

        /// <summary>
        /// Makes the group's children anew from the adapter, one row per item.
        /// </summary>
        public static void Fill(ViewGroup group, IMvxAdapter adapter)
        {
            foreach (var row in group.Children)
                row.Dispose();
            group.RemoveAllViews();
            // Each change to the items removes every row and builds one row per item at once,
            // unlike Android's ListView and Spinner, which ask the adapter only for the rows they
            // show and recycle old ones.
            for (int i = 0; i < adapter.Count; i++)
                group.AddView(adapter.GetView(i, null, group));
        }
    }

    public class MvxListView : ListView
    {
        private IMvxAdapter _adapter;

        public MvxListView(Context context, IAttributeSet attrs) : this(context, attrs, new MvxAdapter(context))
        {
        }

        public MvxListView(Context context, IAttributeSet attrs, IMvxAdapter adapter) : base(context, attrs)
        {
            adapter.ItemTemplateId = MvxRows.TemplateId(attrs);
            Adapter = adapter;
        }

        protected MvxListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public IMvxAdapter Adapter
        {
            get { return _adapter; }
            set
            {
                _adapter = value;
                _adapter.DataSetChanged += (s, e) => MvxRows.Fill(this, _adapter);
            }
        }

        public IEnumerable ItemsSource
        {
            get { return _adapter.ItemsSource; }
            set { _adapter.ItemsSource = value; }
        }

        public ICommand ItemClick { get; set; }

        /// <summary>
        /// A tap on row position runs ItemClick with the row's item.
        /// </summary>
        public void PerformItemClick(int position)
        {
            var item = _adapter.GetRawItem(position);
            if (ItemClick != null && ItemClick.CanExecute(item))
                ItemClick.Execute(item);
        }
    }

    public class MvxLinearLayout : LinearLayout
    {
        public MvxLinearLayout(Context context, IAttributeSet attrs) : this(context, attrs, new MvxAdapterWithChangedEvent(context))
        {
        }

        public MvxLinearLayout(Context context, IAttributeSet attrs, IMvxAdapterWithChangedEvent adapter) : base(context, attrs)
        {
            adapter.ItemTemplateId = MvxRows.TemplateId(attrs);
            Adapter = adapter;
            Adapter.DataSetChanged += (s, e) => MvxRows.Fill(this, Adapter);
        }

        protected MvxLinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public IMvxAdapterWithChangedEvent Adapter { get; }

        public IEnumerable ItemsSource
        {
            get { return Adapter.ItemsSource; }
            set { Adapter.ItemsSource = value; }
        }
    }

    public class MvxSpinner : Spinner
    {
        public MvxSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Adapter = new MvxAdapter(context) { ItemTemplateId = MvxRows.TemplateId(attrs) };
            Adapter.DataSetChanged += (s, e) => MvxRows.Fill(this, Adapter);
        }

        public IMvxAdapter Adapter { get; }

        public event EventHandler ItemSelected;

        public IEnumerable ItemsSource
        {
            get { return Adapter.ItemsSource; }
            set { Adapter.ItemsSource = value; }
        }

        public object SelectedItem { get; set; }

        /// <summary>
        /// The user picks the item at position.
        /// </summary>
        public void PerformItemSelect(int position)
        {
            SelectedItem = Adapter.GetRawItem(position);
            ItemSelected?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Shows its template bound to its own data context, made when it is first shown.
    /// </summary>
    public class MvxFrameControl : FrameLayout, IMvxBindingContextOwner, IMvxDataConsumer
    {
        private readonly int _templateId;
        private bool _contentSet;

        public MvxFrameControl(int templateId, Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _templateId = templateId;
            BindingContext = new MvxAndroidBindingContext(context);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get { return BindingContext.DataContext; }
            set { BindingContext.DataContext = value; }
        }

        protected override void OnAttachedToWindow()
        {
            if (_contentSet)
                return;
            _contentSet = true;
            this.BindingInflate(_templateId, this);
            OnContentSet();
        }

        protected virtual void OnContentSet()
        {
        }
    }
}
