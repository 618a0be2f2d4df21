/*
 * Bootstrap action that has MvvmCross load the visibility plugin through its PluginLoader.
 */
using MvvmCross.Platform.Plugins;
using MvvmCross.Plugins.Visibility;

namespace AmbrosiaCharacterSheets.Droid.Bootstrap
{
    public class VisibilityPluginBootstrap : MvxPluginBootstrapAction<
        PluginLoader>
    {
    }
}
