/*
 * Bootstrap action that has MvvmCross load the JSON localization plugin through its PluginLoader.
 */
using MvvmCross.Platform.Plugins;
using MvvmCross.Plugins.JsonLocalization;

namespace AmbrosiaCharacterSheets.Droid.Bootstrap
{
    public class JsonLocalizationPluginBootstrap : MvxPluginBootstrapAction<
        PluginLoader>
    {
    }
}
