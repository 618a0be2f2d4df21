/*
 * Bootstrap action that has MvvmCross load the SQLite plugin through its PluginLoader.
 */
using MvvmCross.Platform.Plugins;
using MvvmCross.Plugins.Sqlite;

namespace AmbrosiaCharacterSheets.Droid.Bootstrap
{
    public class SqlitePluginBootstrap : MvxPluginBootstrapAction<
        PluginLoader>
    {
    }
}
