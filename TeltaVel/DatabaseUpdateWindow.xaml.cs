/*
 * Backs up the database and then applies each pending migration on a background task, reporting
 * status and step counts through the DatabaseUpdateVM from the DataContext. The constructor starts
 * the work. The window closes itself through the dispatcher once the work ends, whether it failed
 * or not.
 */
using TeltaVel.Classes;
using TeltaVel.dbUpdates;
using TeltaVel.Views;
using MahApps.Metro.Controls;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;

namespace TeltaVel
{
    /// <summary>
    /// Logique d'interaction pour DatabaseUpdateWindow.xaml
    /// </summary>
    public partial class DatabaseUpdateWindow : MetroWindow
    {
        private readonly DatabaseUpdateVM _view;

        public DatabaseUpdateWindow()
        {
            InitializeComponent();
            _view = DataContext as DatabaseUpdateVM;
            _view.Status = "Loading ...";

            Task.Factory.StartNew(DoWork); 
        }

        public async void DoWork()
        {
            // A failed backup or migration step is shown, and the window still closes.
            try
            {
                _view.CurrentStep = 0;
                _view.TotalSteps = 1;
                int migrationCount = dbMigration.GetNumberOfMigrations();
                _view.TotalSteps = migrationCount + 1; // add 1 step for the data bkp
                string destdir = MySettings.Instance.BackupLastFolder;
                if (!Directory.Exists(destdir))
                {
                    Directory.CreateDirectory(destdir);
                }

                //bkp before migrating
                destdir = Path.Combine(destdir, "autoback_dbmigration_" + dbMigration.GetCurrentDbVersion() + ".zip");
                Task.Delay(5000).Wait();
                _view.Status = "Migrating database";
                //backup
                _view.Status = "Backing up database";
                await Backup.doBackup(destdir);
                _view.CurrentStep = 1;
                // Migrations run in order from the current version up to LatestVersion, each pass
                // applying version i + 1; with current version 2 and latest 4, versions 3 and then
                // 4 are applied.
                for (int i = dbMigration.GetCurrentDbVersion(); i < dbMigration.LatestVersion; i++)
                {
                    // With current version 2 and latest 4, this shows "Migration step 3 of 5" and
                    // then "4 of 5".
                    _view.Status = string.Format("Migration step {0} of {1}", i + 1, dbMigration.LatestVersion + 1);
                    Task.Delay(1000).Wait();
                    dbMigration.MigrateDatabase(i + 1);
                    _view.CurrentStep++;
                }

                _view.Status = "Complete";
                Task.Delay(1000).Wait();
            }
            catch (Exception ex)
            {
                MessageBox.Show(MyUtils.GetText("txtErrorUnknown") + Environment.NewLine + ex.Message);
            }
            // Close must run on the UI thread, so the background task passes it through the
            // dispatcher.
            this.Dispatcher.Invoke(() =>
            {
                Close();
            });
        }
    }
}
