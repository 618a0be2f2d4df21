/*
 * Bootstrap action that has MvvmCross load the JSON plugin through its PluginLoader.
 */
using MvvmCross.Platform.Plugins;
using MvvmCross.Plugins.Json;

namespace AmbrosiaCharacterSheets.Droid.Bootstrap
{
    public class JsonPluginBootstrap : MvxPluginBootstrapAction<
        PluginLoader>
    {
    }
}
