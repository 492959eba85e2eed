using System;
using System.IO;
using TeltaVel.Classes;

namespace TeltaVel.Tests
{
    /// <summary>
    /// DB keeps one static connection that follows DB.DBFolder, so every test that touches the
    /// database is in the collection "DB" (run one at a time) and starts from its own data folder.
    /// The settings file of the application data goes to a temporary folder too.
    /// </summary>
    static class TestData
    {
        static TestData()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", NewFolder());
        }

        internal static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "teltavel-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// A new data folder holding a copy of the shipped empty database, as the wizard makes it, and
        /// the settings pointed at it.
        /// </summary>
        internal static string UseNewDataFolder()
        {
            var folder = NewFolder();
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "facturation.db"), Path.Combine(folder, "facturation.db"));
            MySettings.Instance.DataFolder = folder;
            return folder;
        }
    }
}
