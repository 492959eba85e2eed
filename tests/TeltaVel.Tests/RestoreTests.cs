using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using TeltaVel.Classes;
using Xunit;

namespace TeltaVel.Tests
{
    [Collection("DB")]
    public class RestoreTests
    {
        /// <summary>
        /// RestoreWindow's rule: a zip from Backup.doBackup puts the database back, under the
        /// connection the program holds open; a zip without a database is refused, changing nothing.
        /// </summary>
        [Fact]
        public async Task BackupPutBackAndZipWithoutDatabaseRefused()
        {
            TestData.UseNewDataFolder();
            DB.SaveClient(new Client { refClient = "C1", Name = "Acme" });
            var backup = Path.Combine(TestData.NewFolder(), "backup.zip");
            await Backup.doBackup(backup);
            DB.resetCustomers();

            var other = Path.Combine(TestData.NewFolder(), "other.zip");
            using (var zip = new ZipArchive(File.Create(other), ZipArchiveMode.Create))
            {
                zip.CreateEntry("notes.txt");
            }
            Assert.False(Backup.doRestore(other));
            Assert.Empty(DB.GetClients());

            Assert.True(Backup.doRestore(backup));
            Assert.Equal("Acme", DB.GetClientByRef("C1").Name);
        }
    }
}
