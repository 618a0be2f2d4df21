// Stand-in for the MvvmCross plugins the app loads: ResourceLoader (assets beside the program),
// Sqlite (the app's files folder), Visibility (converters), Json and JsonLocalization (nothing
// that the app calls).
using System;
using System.Globalization;
using System.IO;
using Android.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Platform;
using MvvmCross.Platform.Plugins;
using SQLite;

namespace MvvmCross.Plugins.ResourceLoader
{
    /// <summary>
    /// Reads the app's assets, which the build copies to the Assets folder beside the program.
    /// </summary>
    public class MvxAndroidResourceLoader : IMvxResourceLoader
    {
        public string GetTextResource(string resourcePath)
        {
            // Reads a plain file beside the program, where Android's resource loader opens the
            // app's packaged assets through the asset manager.
            return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", resourcePath));
        }
    }

    public class PluginLoader : IMvxPluginLoader
    {
        public void EnsureLoaded()
        {
            Mvx.RegisterSingleton<IMvxResourceLoader>(new MvxAndroidResourceLoader());
        }
    }
}

namespace MvvmCross.Plugins.Sqlite
{
    public class MvxAndroidSqliteConnectionFactory : IMvxSqliteConnectionFactory
    {
        public SQLiteConnection GetConnection(string databaseName, bool prefixPlatformPath = true)
        {
            return new SQLiteConnection(prefixPlatformPath ? Path.Combine(Android.App.Application.FilesPath, databaseName) : databaseName);
        }
    }

    public class PluginLoader : IMvxPluginLoader
    {
        public void EnsureLoaded()
        {
            Mvx.RegisterSingleton<IMvxSqliteConnectionFactory>(new MvxAndroidSqliteConnectionFactory());
        }
    }
}

namespace MvvmCross.Plugins.Visibility
{
    /// <summary>
    /// True shows the view; false or nothing hides it.
    /// </summary>
    public class MvxVisibilityValueConverter : MvxValueConverter<bool, ViewStates>
    {
        protected override ViewStates Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? ViewStates.Visible : ViewStates.Gone;
        }
    }

    public class MvxInvertedVisibilityValueConverter : MvxValueConverter<bool, ViewStates>
    {
        protected override ViewStates Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? ViewStates.Gone : ViewStates.Visible;
        }
    }

    public class PluginLoader : IMvxPluginLoader
    {
        public void EnsureLoaded()
        {
            var registry = Mvx.Resolve<IMvxValueConverterRegistry>();
            registry.AddOrOverwrite("Visibility", new MvxVisibilityValueConverter());
            registry.AddOrOverwrite("InvertedVisibility", new MvxInvertedVisibilityValueConverter());
        }
    }
}

namespace MvvmCross.Plugins.Json
{
    public class PluginLoader : IMvxPluginLoader
    {
        /// <summary>
        /// Registers nothing, unlike the library's Json plugin, which registers its JSON converter
        /// and text serializer.
        /// </summary>
        public void EnsureLoaded()
        {
        }
    }
}

namespace MvvmCross.Plugins.JsonLocalization
{
    public class PluginLoader : IMvxPluginLoader
    {
        public void EnsureLoaded()
        {
        }
    }
}
