using System;
using System.Collections.Generic;
using System.IO;
using AmbrosiaCharacterSheets.Core;
using AmbrosiaCharacterSheets.Core.Services.DataStore;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Platform;
using MvvmCross.Plugins.Sqlite;
using SQLite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AmbrosiaCharacterSheets.Tests
{
    /// <summary>
    /// Plays the platform's part the way the plugins do: assets from the Droid project's Assets
    /// folder, the database in a fresh folder, and a dispatcher that records what is asked of it.
    /// </summary>
    public class CoreFixture : IMvxResourceLoader, IMvxSqliteConnectionFactory, IMvxViewDispatcher
    {
        public readonly string Folder = Directory.CreateTempSubdirectory("ambrosia").FullName;
        public readonly List<MvxViewModelRequest> Shown = new List<MvxViewModelRequest>();
        public readonly List<IMvxViewModel> Closed = new List<IMvxViewModel>();
        public IAmbrosiaDatabaseService Database;

        public static CoreFixture Start()
        {
            var fixture = new CoreFixture();
            Mvx.RegisterSingleton<IMvxResourceLoader>(fixture);
            Mvx.RegisterSingleton<IMvxSqliteConnectionFactory>(fixture);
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

        public string GetTextResource(string resourcePath)
        {
            return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", resourcePath));
        }

        public SQLiteConnection GetConnection(string databaseName, bool prefixPlatformPath = true)
        {
            return new SQLiteConnection(Path.Combine(Folder, databaseName));
        }

        public bool ShowViewModel(MvxViewModelRequest request)
        {
            Shown.Add(request);
            return true;
        }

        public bool ChangePresentation(MvxPresentationHint hint)
        {
            Closed.Add(((MvxClosePresentationHint)hint).ViewModelToClose);
            return true;
        }
    }
}
