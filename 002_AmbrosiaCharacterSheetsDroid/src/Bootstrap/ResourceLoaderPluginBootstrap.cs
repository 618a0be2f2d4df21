/*
 * Bootstrap action that has MvvmCross load the resource loader plugin through its PluginLoader.
 */
using MvvmCross.Platform.Plugins;
using MvvmCross.Plugins.ResourceLoader;

namespace AmbrosiaCharacterSheets.Droid.Bootstrap
{
    public class ResourceLoaderPluginBootstrap : MvxPluginBootstrapAction<
        PluginLoader>
    {
    }
}
