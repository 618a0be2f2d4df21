/*
 * Starts the core inside the test process over its platform plugins. It keeps the database service
 * and every view-model request handed to the dispatcher, so tests can drive view models and check
 * navigation without a screen. Start leaves the database empty, and Installed also loads the data.
 * The assembly attribute runs tests one at a time, because Start changes process-wide state: an
 * environment variable and the Mvx registrations.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AmbrosiaCharacterSheets.Core;
using AmbrosiaCharacterSheets.Core.Services.DataStore;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AmbrosiaCharacterSheets.Tests
{
    /// <summary>
    /// The core as App.Initialize joins it, over the platform's ResourceLoader and Sqlite plugins
    /// (the database in a fresh files folder) and a dispatcher that records what is asked of it.
    /// </summary>
    public class CoreFixture : IMvxViewDispatcher
    {
        public readonly string Folder = Directory.CreateTempSubdirectory("ambrosia").FullName;
        public readonly List<MvxViewModelRequest> Shown = new List<MvxViewModelRequest>();
        public IAmbrosiaDatabaseService Database;

        public static CoreFixture Start()
        {
            var fixture = new CoreFixture();
            // This is set before the plugins load and the app initializes, so the database file
            // lands in Folder, where DatabaseTests opens it.
            Environment.SetEnvironmentVariable("ANDROID_FILES_DIR", fixture.Folder);
            new MvvmCross.Plugins.ResourceLoader.PluginLoader().EnsureLoaded();
            new MvvmCross.Plugins.Sqlite.PluginLoader().EnsureLoaded();
            // This is registered before the app initializes, so navigation requested from then on
            // is recorded in Shown.
            Mvx.RegisterSingleton<IMvxViewDispatcher>(fixture);
            new App().Initialize();
            fixture.Database = Mvx.Resolve<IAmbrosiaDatabaseService>();
            return fixture;
        }

        public static CoreFixture Installed()
        {
            var fixture = Start();
            fixture.Database.InstallDatabaseDataAsync().Wait();
            return fixture;
        }

        public bool ShowViewModel(MvxViewModelRequest request)
        {
            Shown.Add(request);
            return true;
        }

        public bool ChangePresentation(MvxPresentationHint hint)
        {
            return true;
        }
    }
}
