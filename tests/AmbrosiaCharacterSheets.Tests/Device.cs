using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SQLite;
using Xunit;

namespace AmbrosiaCharacterSheets.Tests
{
    /// <summary>
    /// Runs the app on the terminal device in a process of its own, as a user would, with a files
    /// folder of its own.
    /// </summary>
    public class Device
    {
        public readonly string Folder = Directory.CreateTempSubdirectory("ambrosia-device").FullName;

        /// <summary>
        /// The screens printed: the first one, then one after each action.
        /// </summary>
        /// <param name="whileOpen">Runs after the actions are typed, before the app is closed.</param>
        public string[] Run(string actions, string language = "en_US.UTF-8", Action whileOpen = null)
        {
            var configuration = Path.GetDirectoryName(AppContext.BaseDirectory.TrimEnd('/'));
            var root = configuration;
            while (!File.Exists(Path.Combine(root, "AmbrosiaCharacterSheets.sln")))
                root = Path.GetDirectoryName(root);
            var host = Path.Combine(root, "stubs", "AndroidHost", "bin", Path.GetFileName(configuration), "net10.0", "AndroidHost.dll");
            var start = new ProcessStartInfo("dotnet", "\"" + host + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            start.Environment["ANDROID_FILES_DIR"] = Folder;
            start.Environment["LANG"] = language;
            start.Environment.Remove("LC_ALL");
            using (var process = Process.Start(start))
            {
                var reading = process.StandardOutput.ReadToEndAsync();
                process.StandardInput.Write(actions.Replace(";", "\n") + "\n");
                process.StandardInput.Flush();
                whileOpen?.Invoke();
                process.StandardInput.Close();
                var printed = reading.Result;
                Assert.True(process.WaitForExit(120000), printed);
                Assert.True(process.ExitCode == 0, printed);
                return printed.Split("\n> ");
            }
        }

        public SQLiteConnection Database()
        {
            return new SQLiteConnection(Path.Combine(Folder, "AmbrosiaDatabase.db3"));
        }

        public int Count(string table)
        {
            using (var database = Database())
                return database.ExecuteScalar<int>("SELECT COUNT(*) FROM " + table);
        }
    }
}
