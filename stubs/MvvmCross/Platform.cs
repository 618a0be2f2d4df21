// Stand-in for MvvmCross 5's platform interfaces, plugin bootstrap and value converters, written
// from the project's calls.
using System;
using System.Globalization;
using SQLite;

namespace MvvmCross.Platform.Platform
{
    public interface IMvxResourceLoader
    {
        string GetTextResource(string resourcePath);
    }

    public enum MvxTraceLevel
    {
        Diagnostic,
        Warning,
        Error
    }

    public interface IMvxTrace
    {
        void Trace(MvxTraceLevel level, string tag, Func<string> message);
        void Trace(MvxTraceLevel level, string tag, string message);
        void Trace(MvxTraceLevel level, string tag, string message, params object[] args);
    }
}

namespace MvvmCross.Platform.Core
{
    public interface IMvxDataConsumer
    {
        object DataContext { get; set; }
    }
}

namespace MvvmCross.Platform.Plugins
{
    public interface IMvxPluginLoader
    {
        void EnsureLoaded();
    }

    public interface IMvxBootstrapAction
    {
        void Run();
    }

    /// <summary>
    /// Loads plugin TPlugin when the platform runs the app's bootstrap actions.
    /// </summary>
    public class MvxPluginBootstrapAction<TPlugin> : IMvxBootstrapAction where TPlugin : IMvxPluginLoader, new()
    {
        /// <summary>
        /// Calls the plugin loader's EnsureLoaded directly, while MvvmCross asks its plugin manager
        /// to load the plugin once that manager is registered.
        /// </summary>
        public virtual void Run()
        {
            new TPlugin().EnsureLoaded();
        }
    }
}

namespace MvvmCross.Plugins.Sqlite
{
    public interface IMvxSqliteConnectionFactory
    {
        SQLiteConnection GetConnection(string databaseName, bool prefixPlatformPath = true);
    }
}

namespace MvvmCross.Platform.Converters
{
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class MvxValueConverter : IMvxValueConverter
    {
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        public abstract object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);

        /// <summary>
        /// Brings a value to the type: as it is, by enum name or number, or by plain conversion.
        /// </summary>
        public static object ChangeType(object value, Type type, CultureInfo culture)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value == null && type.IsValueType ? Activator.CreateInstance(type) : value;
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsEnum)
                return value is string name ? Enum.Parse(type, name) : Enum.ToObject(type, value);
            return System.Convert.ChangeType(value, type, culture);
        }

        protected static T ChangeType<T>(object value)
        {
            return (T)ChangeType(value, typeof(T), CultureInfo.CurrentCulture);
        }
    }

    public abstract class MvxValueConverter<TFrom, TTo> : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(ChangeType<TFrom>(value), targetType, parameter, culture);
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ConvertBack(ChangeType<TTo>(value), targetType, parameter, culture);
        }

        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
