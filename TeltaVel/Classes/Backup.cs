using System.Data.SQLite;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;

namespace TeltaVel.Classes
{
    public static class Backup
    {
        /// <summary>
        /// Writes a zip at zipPath holding a copy of the database as facturation.db.
        /// </summary>
        public static Task doBackup(string zipPath)
        {
            return Task.Run(() =>
            {
                var copy = Path.GetTempFileName();
                try
                {
                    DB.BackupDatabase(copy);
                    using (var zip = new ZipArchive(File.Create(zipPath), ZipArchiveMode.Create))
                    using (var entry = zip.CreateEntry("facturation.db").Open())
                    using (var database = File.OpenRead(copy))
                    {
                        database.CopyTo(entry);
                    }
                }
                finally
                {
                    File.Delete(copy);
                }
            });
        }

        /// <summary>
        /// Puts back the database from a zip that doBackup made, copying it into the database in
        /// use through SQLite's online backup. Returns false, changing nothing, when the zip holds
        /// no facturation.db.
        /// </summary>
        public static bool doRestore(string zipPath)
        {
            using (var zip = new ZipArchive(File.OpenRead(zipPath), ZipArchiveMode.Read))
            {
                var entry = zip.GetEntry("facturation.db");
                if (entry == null)
                    return false;
                var copy = Path.GetTempFileName();
                try
                {
                    using (var database = entry.Open())
                    using (var file = File.Create(copy))
                    {
                        database.CopyTo(file);
                    }
                    using (var source = SQLiteDatabase.Open(copy))
                    using (var target = SQLiteDatabase.Open(Path.Combine(DB.DBFolder, "facturation.db")))
                    {
                        source.BackupDatabase(target, "main", "main", -1, null, 0);
                    }
                }
                finally
                {
                    File.Delete(copy);
                }
            }
            return true;
        }
    }
}
