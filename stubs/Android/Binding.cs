// Stand-in for MvvmCross 5's binding engine: "Target Path, Converter=Name, ConverterParameter=Value"
// clauses from local:MvxBind, kept up to date from property and collection change notices, with
// two-way targets writing back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Android.Content;
using Android.Views;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Platform.Converters
{
    public interface IMvxValueConverterRegistry
    {
        void AddOrOverwrite(string name, IMvxValueConverter converter);
    }

    public class MvxValueConverterRegistry : IMvxValueConverterRegistry
    {
        private readonly Dictionary<string, IMvxValueConverter> _converters = new Dictionary<string, IMvxValueConverter>();

        public void AddOrOverwrite(string name, IMvxValueConverter converter)
        {
            _converters[name] = converter;
        }

        public IMvxValueConverter Find(string name)
        {
            if (!_converters.TryGetValue(name, out var converter))
                throw new InvalidOperationException("No value converter named " + name);
            return converter;
        }
    }
}

namespace MvvmCross.Binding.Bindings.Target
{
    /// <summary>
    /// One end of a binding on a view: takes values, and tells of values the user changed.
    /// </summary>
    public interface IMvxTargetBinding : IDisposable
    {
        Type TargetType { get; }
        void SetValue(object value);
        event EventHandler<object> ValueChanged;
    }

    public class MvxPropertyTargetBinding : IMvxTargetBinding
    {
        private readonly object _target;
        private readonly PropertyInfo _property;
        private readonly Action _unsubscribe;

        /// <param name="subscribe">Hooks the view's change event to the callback and gives back the unhook; null for one way.</param>
        public MvxPropertyTargetBinding(object target, string name, Func<Action, Action> subscribe = null)
        {
            _target = target;
            _property = target.GetType().GetProperty(name) ?? throw new InvalidOperationException(target.GetType().Name + " has no bindable " + name);
            _unsubscribe = subscribe?.Invoke(() => ValueChanged?.Invoke(this, _property.GetValue(_target)));
        }

        public Type TargetType => _property.PropertyType;

        public event EventHandler<object> ValueChanged;

        public void SetValue(object value)
        {
            _property.SetValue(_target, value);
        }

        public void Dispose()
        {
            _unsubscribe?.Invoke();
        }
    }

    /// <summary>
    /// Executes the bound command, with a null parameter, when the view's event fires.
    /// </summary>
    public class MvxCommandTargetBinding : IMvxTargetBinding
    {
        private readonly Action _unsubscribe;
        private ICommand _command;

        public MvxCommandTargetBinding(Func<Action, Action> subscribe)
        {
            _unsubscribe = subscribe(() =>
            {
                if (_command != null && _command.CanExecute(null))
                    _command.Execute(null);
            });
        }

        public Type TargetType => typeof(ICommand);

        public event EventHandler<object> ValueChanged
        {
            add { }
            remove { }
        }

        public void SetValue(object value)
        {
            _command = value as ICommand;
        }

        public void Dispose()
        {
            _unsubscribe();
        }
    }
}

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    using MvvmCross.Binding.Bindings.Target;

    public interface IMvxTargetBindingFactoryRegistry
    {
        void RegisterCustomBindingFactory<TView>(string targetName, Func<TView, IMvxTargetBinding> factory) where TView : class;
    }

    /// <summary>
    /// Targets registered for a view type or its bases; any other target is the view's property.
    /// </summary>
    public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
    {
        private readonly Dictionary<(Type, string), Func<object, IMvxTargetBinding>> _factories = new Dictionary<(Type, string), Func<object, IMvxTargetBinding>>();

        public void RegisterCustomBindingFactory<TView>(string targetName, Func<TView, IMvxTargetBinding> factory) where TView : class
        {
            _factories[(typeof(TView), targetName)] = view => factory((TView)view);
        }

        public IMvxTargetBinding Create(object view, string targetName)
        {
            for (var type = view.GetType(); type != null; type = type.BaseType)
                if (_factories.TryGetValue((type, targetName), out var factory))
                    return factory(view);
            return new MvxPropertyTargetBinding(view, targetName);
        }
    }
}

namespace MvvmCross.Binding.BindingContext
{
    using MvvmCross.Binding.Bindings.Target;

    public interface IMvxBindingContext
    {
        object DataContext { get; set; }
        void ClearAllBindings();
    }

    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    /// <summary>
    /// One clause of local:MvxBind, kept in step with its data context.
    /// </summary>
    public class MvxBinding : IDisposable
    {
        private readonly IMvxTargetBinding _target;
        private readonly string[] _path;
        private readonly IMvxValueConverter _converter;
        private readonly object _converterParameter;
        private readonly List<Action> _unsubscribe = new List<Action>();
        private object _source;
        private bool _updatingTarget;

        public MvxBinding(object view, string clause)
        {
            var parts = clause.Trim().Split(new[] { ' ' }, 2);
            var settings = (parts.Length > 1 ? parts[1] : "").Split(',').Select(s => s.Trim()).ToList();
            _target = Mvx.Resolve<MvxTargetBindingFactoryRegistry>().Create(view, parts[0]);
            _path = settings[0].Length == 0 ? new string[0] : settings[0].Split('.');
            foreach (var setting in settings.Skip(1).Select(s => s.Split(new[] { '=' }, 2)))
            {
                if (setting[0] == "Converter")
                    _converter = Mvx.Resolve<MvxValueConverterRegistry>().Find(setting[1]);
                else if (setting[0] == "ConverterParameter")
                    _converterParameter = setting[1].Trim('\'');
            }
            _target.ValueChanged += OnTargetValueChanged;
        }

        public void SetSource(object source)
        {
            _source = source;
            Refresh();
        }

        private void Refresh()
        {
            Unsubscribe();
            object value;
            try
            {
                value = Evaluate(true, out _, out _);
            }
            catch (Exception e)
            {
                Mvx.Trace(MvxTraceLevel.Warning, "Binding {0} failed: {1}", string.Join(".", _path), e.InnerException?.Message ?? e.Message);
                return;
            }
            try
            {
                _updatingTarget = true;
                _target.SetValue(_converter != null
                    ? _converter.Convert(value, _target.TargetType, _converterParameter, CultureInfo.CurrentCulture)
                    : MvxValueConverter.ChangeType(value, _target.TargetType, CultureInfo.CurrentCulture));
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                Mvx.Trace(MvxTraceLevel.Warning, "Binding {0} could not convert {1}", string.Join(".", _path), value);
            }
            finally
            {
                _updatingTarget = false;
            }
        }

        private void OnTargetValueChanged(object sender, object value)
        {
            if (_updatingTarget)
                return;
            Evaluate(false, out var owner, out var property);
            if (owner == null || property == null || !property.CanWrite)
                return;
            try
            {
                property.SetValue(owner, _converter != null
                    ? _converter.ConvertBack(value, property.PropertyType, _converterParameter, CultureInfo.CurrentCulture)
                    : MvxValueConverter.ChangeType(value, property.PropertyType, CultureInfo.CurrentCulture));
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                Mvx.Trace(MvxTraceLevel.Warning, "Binding {0} could not take {1}", string.Join(".", _path), value);
            }
        }

        /// <summary>
        /// Walks the path from the source; the last property and its owner are given out for
        /// writing back. With subscribe, every step listens for the change of the next.
        /// </summary>
        private object Evaluate(bool subscribe, out object owner, out PropertyInfo property)
        {
            object current = _source;
            owner = null;
            property = null;
            foreach (var segment in _path)
            {
                var bracket = segment.IndexOf('[');
                var name = bracket < 0 ? segment : segment.Substring(0, bracket);
                if (current == null)
                    return null;
                if (subscribe)
                    Listen(current, name);
                owner = current;
                property = current.GetType().GetProperty(name);
                current = property.GetValue(current);
                if (bracket >= 0 && current != null)
                {
                    if (subscribe)
                        Listen(current, null);
                    var index = int.Parse(segment.Substring(bracket + 1).TrimEnd(']'));
                    current = ((IEnumerable)current).Cast<object>().ElementAtOrDefault(index);
                    owner = null;
                }
            }
            return current;
        }

        private void Listen(object source, string propertyName)
        {
            if (propertyName != null && source is INotifyPropertyChanged notifier)
            {
                PropertyChangedEventHandler handler = (s, e) =>
                {
                    if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == propertyName)
                        Refresh();
                };
                notifier.PropertyChanged += handler;
                _unsubscribe.Add(() => notifier.PropertyChanged -= handler);
            }
            else if (propertyName == null && source is INotifyCollectionChanged collection)
            {
                NotifyCollectionChangedEventHandler handler = (s, e) => Refresh();
                collection.CollectionChanged += handler;
                _unsubscribe.Add(() => collection.CollectionChanged -= handler);
            }
        }

        private void Unsubscribe()
        {
            _unsubscribe.ForEach(u => u());
            _unsubscribe.Clear();
        }

        public void Dispose()
        {
            Unsubscribe();
            _target.ValueChanged -= OnTargetValueChanged;
            _target.Dispose();
        }
    }
}

namespace MvvmCross.Binding.Droid.BindingContext
{
    using MvvmCross.Binding.BindingContext;

    public interface IMvxAndroidBindingContext : IMvxBindingContext
    {
        View BindingInflate(int resourceId, ViewGroup viewGroup);
    }

    public class MvxAndroidBindingContext : IMvxAndroidBindingContext
    {
        private readonly Context _context;
        private readonly List<MvxBinding> _bindings = new List<MvxBinding>();
        private object _dataContext;

        public MvxAndroidBindingContext(Context context, object dataContext = null)
        {
            _context = context;
            _dataContext = dataContext;
        }

        public object DataContext
        {
            get { return _dataContext; }
            set
            {
                _dataContext = value;
                foreach (var binding in _bindings.ToList())
                    binding.SetSource(value);
            }
        }

        /// <summary>
        /// Inflates the layout, then binds every view's local:MvxBind clauses to the data context.
        /// </summary>
        public View BindingInflate(int resourceId, ViewGroup viewGroup)
        {
            var created = new List<MvxBinding>();
            var view = _context.LayoutInflater.Inflate(resourceId, viewGroup, (v, attrs) =>
            {
                var description = attrs.GetAttributeValue(null, "MvxBind");
                if (description != null)
                    created.AddRange(description.Split(';').Where(c => c.Trim().Length > 0).Select(c => new MvxBinding(v, c)));
            });
            _bindings.AddRange(created);
            foreach (var binding in created)
                binding.SetSource(_dataContext);
            return view;
        }

        public void ClearAllBindings()
        {
            _bindings.ForEach(b => b.Dispose());
            _bindings.Clear();
        }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup)
        {
            return ((IMvxAndroidBindingContext)owner.BindingContext).BindingInflate(resourceId, viewGroup);
        }
    }
}
