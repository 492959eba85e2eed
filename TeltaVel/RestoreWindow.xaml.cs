using System;
using System.IO;
using System.Windows;
using Microsoft.Win32;
using TeltaVel.Classes;
using TeltaVel.dbUpdates;
using TeltaVel.Views;
using MahApps.Metro.Controls;

namespace TeltaVel
{
    /// <summary>
    /// Interaction logic for RestoreWindow.xaml: puts back the database from a backup zip.
    /// </summary>
    public partial class RestoreWindow : MetroWindow
    {
        private readonly RestoreWindowVM _view;

        public RestoreWindow()
        {
            InitializeComponent();
            _view = DataContext as RestoreWindowVM;
            _view.Status = MyUtils.GetText("txtRestoreInitMessage");
        }

        private void btnBrowseClick(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = "Backup (*.zip)|*.zip", InitialDirectory = MySettings.Instance.BackupLastFolder };
            if (dialog.ShowDialog() == true)
            {
                _view.FilePath = dialog.FileName;
            }
        }

        /// <summary>
        /// A zip without a database, or a file that can't be read as a backup, is refused and
        /// the data stays as it was. After a restore the settings, the installed template and the
        /// main list are read again from the restored database.
        /// </summary>
        private async void btnRestoreClick(object sender, RoutedEventArgs e)
        {
            bool restored;
            try
            {
                restored = Backup.doRestore(_view.FilePath);
            }
            catch (Exception)
            {
                restored = false;
            }
            if (!restored)
            {
                _view.Status = MyUtils.GetText("txtRestoreErrorBackup");
                return;
            }

            // A backup from an older version is brought up to date, as at start-up.
            if (dbMigration.CheckIfMigrationNeeded())
                new DatabaseUpdateWindow().ShowDialog();
            MySettings.Instance.LoadFromDB();
            // The restored layout is installed in place of the old one, as at start-up.
            if (File.Exists(TemplateManager.Instance.PathXML))
                File.Delete(TemplateManager.Instance.PathXML);
            await TemplateManager.Init();
            MainWindowDataGrid.ViewModel?.LoadFactures();
            MessageBox.Show(MyUtils.GetText("txtRestoreSuccess"));
            Close();
        }
    }
}
