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
    }
}
