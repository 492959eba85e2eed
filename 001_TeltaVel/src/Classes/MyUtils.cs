using System;
using System.IO;

namespace TeltaVel.Classes
{
    /// <summary>
    /// Helpers shared by the windows, the API and the documents.
    /// </summary>
    public static class MyUtils
    {
        /// <summary>
        /// A file in the program's folder of the user's application data, made on first use; it holds what
        /// must be known before the database is.
        /// </summary>
        public static string GetFileName(string name)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TeltaVel");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }
    }
}
