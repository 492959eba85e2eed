/*
 * Tests of the data layer, each starting on a new data folder: invoices with their lines and
 * totals through save and reload, cloning, a failed save being undone, reference numbering,
 * customers, settings, and the migration of an older database. Invoice builds the shared test
 * invoice for customer C1, and Schema turns a database file into a sorted list of columns so two
 * files can be compared. The "DB" collection keeps these tests from running in parallel with
 * ApiTests, as both switch the data folder and MySettings.Instance.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using NMoneys;
using TeltaVel.Classes;
using TeltaVel.dbUpdates;
using TeltaVel.Server.TemplateMaker;
using Xunit;

namespace TeltaVel.Tests
{
    [Collection("DB")]
    public class DataLayerTests
    {
        /// <summary>
        /// Dated 5 March 2024, with the customer's name, address and VAT number copied in by
        /// SetFromClient; no currency is set here, and the reload test expects EUR.
        /// </summary>
        static Facture Invoice(string reference, TypeFacture type = TypeFacture.Facture)
        {
            var f = new Facture { RefFacture = reference, Type = type, Date = new DateTime(2024, 3, 5) };
            f.SetFromClient(new Client { refClient = "C1", Name = "Acme", Address = "1 Main St", AddressCountry = "BE", Tva = new TVA("BE0123456789") });
            return f;
        }

        [Fact]
        public void InvoiceLinesAndTotalsSurviveSaveAndDeletedLineGoes()
        {
            TestData.UseNewDataFolder();
            // Kept for the finally block, so later tests on this thread do not run under de-DE.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // dates with '.', decimals with ','
            try
            {
                var f = Invoice("F-1");
                f.Produits.Add(new Produit { Name = "Widget", Qty = 2, Price = 10m, TauxTVA = 21 });
                f.Produits.Add(new Produit { Name = "Service", Qty = 1, Price = 100m, TauxTVA = 6, Discount = 10 });
                f.Produits.Add(new Produit { Name = "Bolt", Qty = 3, Price = 5.5m, TauxTVA = 21 });
                DB.saveFacture(f);
                // Ids past 32767 are read whole, so the lines saved again are updated, not added.
                DB.exec("UPDATE Factures SET id = 40000; UPDATE Produits SET id = id + 40000, idFacture = 40000");

                var read = DB.GetFactureByRef("F-1");
                // Discount is a percentage off the line: Service 1 × 100 less 10 gives 90 in the
                // totals below, and its 6% VAT is 5.4.
                Assert.Equal(new[] { ("Widget", 2m, 10m, 21m, 0), ("Service", 1m, 100m, 6m, 10), ("Bolt", 3m, 5.5m, 21m, 0) },
                    read.Produits.Select(p => (p.Name, p.Qty, p.Price, p.TauxTVA, p.Discount)));
                Assert.Equal(new DateTime(2024, 3, 5), read.Date);
                Assert.Equal("Acme", read.Name);
                Assert.Equal("BE0123456789", read.NumTva.ToString());
                Assert.Equal("EUR", read.Currency.AlphabeticCode);
                Assert.Equal(126.5m, read.TotalHTVA);     // 20 + 90 + 16.5
                Assert.Equal(13.065m, read.TotalTVA);     // 4.2 + 5.4 + 3.465
                // 126.5 excluding VAT plus 13.065 VAT.
                Assert.Equal(139.565m, read.Total);

                // A line marked Deleted drops out of the totals before any save: 126.5 − 90 =
                // 36.5, and the save below removes it from the file.
                read.Produits[1].Deleted = true;
                Assert.Equal(36.5m, read.TotalHTVA);
                DB.saveFacture(read);
                // 40000 is the invoice id set by the UPDATE above.
                var again = DB.GetFacture(40000);
                Assert.Equal(new[] { "Widget", "Bolt" }, again.Produits.Select(p => p.Name));
                // 36.5 + 4.2 + 3.465 (the VAT of Widget and Bolt) = 44.165.
                Assert.Equal(44.165m, again.Total);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void CloneIsSavedAsNewInvoiceLeavingTheSourceAlone()
        {
            TestData.UseNewDataFolder();
            var f = Invoice("F-1");
            f.Produits.Add(new Produit { Name = "Widget", Qty = 2, Price = 10m, TauxTVA = 21 });
            DB.saveFacture(f);

            // The copy gets the next reference, "F-2" after "F-1"; raising the clone's quantity to
            // 5 must leave F-1's line at 2, so the clone's lines are saved as new rows.
            var clone = new Facture(DB.GetFactureByRef("F-1")) { RefFacture = DB.GetNextFactureRef(TypeFacture.Facture) };
            clone.Produits[0].Qty = 5;
            DB.saveFacture(clone);

            Assert.Equal(2, DB.GetFactures().Count);
            Assert.Equal(2, DB.GetFactureByRef("F-1").Produits.Single().Qty);
            Assert.Equal(5, DB.GetFactureByRef("F-2").Produits.Single().Qty);
            Assert.Equal("Acme", DB.GetFactureByRef("F-2").Name);
        }

        [Fact]
        public void FailedSaveIsRolledBackAndReported()
        {
            TestData.UseNewDataFolder();
            var f = Invoice("F-1");
            f.Produits.Add(new Produit { Name = "Widget", Qty = 2, Price = 10m, TauxTVA = 21 });
            // With the Produits table renamed, writing the lines fails; after renaming it back, no
            // invoice may remain, so the whole save has been undone.
            DB.exec("ALTER TABLE Produits RENAME TO Lines");
            Assert.ThrowsAny<Exception>(() => DB.saveFacture(f));
            DB.exec("ALTER TABLE Lines RENAME TO Produits");
            Assert.Empty(DB.GetFactures());

            // The ids of the rolled-back rows are not kept, so saving again writes the invoice.
            DB.saveFacture(f);
            Assert.Equal("Widget", DB.GetFactureByRef("F-1").Produits.Single().Name);
        }

        [Fact]
        public void NumberingSequences()
        {
            TestData.UseNewDataFolder();
            // With nothing saved, numbering starts at "1".
            Assert.Equal("1", DB.GetNextFactureRef(TypeFacture.Facture));
            DB.saveFacture(Invoice("F-9"));
            DB.saveFacture(Invoice("NC-10", TypeFacture.NoteDeCredit));
            DB.saveFacture(Invoice("D-7", TypeFacture.Devis));

            // Invoices, credit notes and fee notes go on from the newest of them.
            Assert.Equal("NC-11", DB.GetNextFactureRef(TypeFacture.Facture));
            // Quotes number on their own, keeping their prefix: D-7 gives D-8.
            Assert.Equal("D-8", DB.GetNextFactureRef(TypeFacture.Devis));
            // No pro forma is saved, so its numbering starts at "1".
            Assert.Equal("1", DB.GetNextFactureRef(TypeFacture.ProForma));
        }

        [Fact]
        public void CustomerFoundByReferenceAndName()
        {
            TestData.UseNewDataFolder();
            Assert.Equal("1", DB.GetNextClientRef());
            DB.SaveClient(new Client { refClient = "C12", Name = "Acme", Email = "a@acme.test", TauxTVA = 6, Currency = Currency.Get("USD"), Tva = new TVA("BE0123456789") });
            DB.SaveClient(new Client { refClient = "C9", Name = "Bolt & Co" });

            var c = DB.GetClientByRef("C12");
            Assert.Equal("Acme", c.Name);
            Assert.Equal("a@acme.test", c.Email);
            Assert.Equal(6, c.TauxTVA);
            Assert.Equal("USD", c.Currency.AlphabeticCode);
            Assert.Equal("BE0123456789", c.Tva.NumTVA);
            Assert.Equal(c.Id, DB.GetClientByName("Acme").Id);
            // An unknown name gives null, not an exception.
            Assert.Null(DB.GetClientByName("Nobody"));
            // C13, not C10: the later-saved C9 does not set the next number.
            Assert.Equal("C13", DB.GetNextClientRef());
        }

        [Fact]
        public void SettingsSavedAndLoadedBack()
        {
            var folder = TestData.UseNewDataFolder();
            var s = MySettings.Instance;
            // A new data folder is already at the newest schema version.
            s.LoadFromDB();
            Assert.Equal(dbMigration.LatestVersion, s.DBVersion);
            s.TauxTVA = 5.5;
            s.MailServerPort = 2525;
            s.MailCarbonCopyEnable = true;
            s.MailOAuth2System = MySettings.OAuth2System.Gmail;
            s.BackupLastDate = new DateTime(2024, 3, 5, 10, 30, 0);
            s.UseAPI = true;
            s.APIPort = 9123;
            s.MyTemplateJSON = "{\"a\":1}";
            s.CurrenciesToShow = new List<string> { "EUR", "USD" };
            s.MyCompany = new MyCompanyInfoModel { Name = "Acme", IBAN = "BE68539007547034", Image = new byte[] { 1, 2, 3 } };
            s.SaveSettings();

            // s still holds the object that was saved; everything read back through Instance is
            // compared against the values set above.
            MySettings.LoadSettings();
            var l = MySettings.Instance;
            // The data folder itself comes back as the one this test created.
            Assert.Equal(folder, l.DataFolder);
            Assert.Equal(5.5, l.TauxTVA);
            Assert.Equal(2525, l.MailServerPort);
            Assert.True(l.MailCarbonCopyEnable);
            Assert.Equal(MySettings.OAuth2System.Gmail, l.MailOAuth2System);
            Assert.Equal(s.BackupLastDate, l.BackupLastDate);
            Assert.True(l.UseAPI);
            Assert.Equal(9123, l.APIPort);
            Assert.Equal("{\"a\":1}", l.MyTemplateJSON);
            Assert.Equal(new[] { "EUR", "USD" }, l.CurrenciesToShow);
            Assert.Equal("Acme", l.MyCompany.Name);
            Assert.Equal("BE68539007547034", l.MyCompany.IBAN);
            Assert.Equal(new byte[] { 1, 2, 3 }, l.MyCompany.Image);
            Assert.Equal(dbMigration.LatestVersion, l.DBVersion);
        }

        /// <summary>
        /// One line per column as "table.column type pk", sorted by table and column name, so two
        /// files match only with the same tables, column names, declared types and primary-key
        /// positions; column order within a table is not compared.
        /// </summary>
        static string Schema(string file)
        {
            using (var connection = new SQLiteConnection("Data Source=" + file))
            {
                connection.Open();
                var reader = new SQLiteCommand("SELECT m.name, p.name, p.type, p.pk FROM sqlite_master m, pragma_table_info(m.name) p WHERE m.type = 'table' ORDER BY 1, 2", connection).ExecuteReader();
                var columns = new List<string>();
                while (reader.Read())
                {
                    columns.Add($"{reader[0]}.{reader[1]} {reader[2]} {reader[3]}");
                }
                return string.Join("\n", columns);
            }
        }

        [Fact]
        public void MigrationBringsAnOlderDatabaseToTheShippedSchema()
        {
            // The database shipped beside the test binaries serves both as the reference schema
            // and as the starting point of the old copy.
            var shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "facturation.db");
            TestData.UseNewDataFolder();
            // A new data folder needs no migration.
            Assert.False(dbMigration.CheckIfMigrationNeeded());

            var old = TestData.NewFolder();
            File.Copy(shipped, Path.Combine(old, "facturation.db"));
            using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(old, "facturation.db")))
            {
                connection.Open();
                // Makes the copy look older: the clients table and the Factures.idClient column
                // are removed and the stored version is set to 0.
                new SQLiteCommand("DROP TABLE clients; ALTER TABLE Factures DROP COLUMN idClient; UPDATE Settings SET Value = '0' WHERE Name = 'Version'", connection).ExecuteNonQuery();
            }
            // dbMigration reads the database of the current data folder, so pointing it at the
            // copy makes that copy the one checked and migrated.
            MySettings.Instance.DataFolder = old;
            Assert.True(dbMigration.CheckIfMigrationNeeded());

            // As DatabaseUpdateWindow runs them.
            for (int i = dbMigration.GetCurrentDbVersion(); i < dbMigration.LatestVersion; i++)
            {
                dbMigration.MigrateDatabase(i + 1);
            }
            Assert.False(dbMigration.CheckIfMigrationNeeded());
            Assert.Equal(dbMigration.LatestVersion, DB.GetDbVersion());
            // After migrating, the copy must have exactly the shipped columns again, including the
            // ones dropped above.
            Assert.Equal(Schema(shipped), Schema(Path.Combine(old, "facturation.db")));
            DB.resetCustomers(); // uses the table and the column that were missing
        }
    }
}
