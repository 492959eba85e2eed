/*
 * Lets the user pick a folder and write a timestamped zip backup there through Backup.doBackup.
 * The last used folder and backup date are read from the MySettings singleton when the window
 * opens. They are written back and saved only after a backup succeeds, after which the window
 * closes with a true result.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using TeltaVel.Classes;
using TeltaVel.Views;
using Ookii.Dialogs.Wpf;
using MahApps.Metro.Controls;

namespace TeltaVel
{
  /// <summary>
  /// Interaction logic for BackupWindow.xaml
  /// </summary>
  public partial class BackupWindow : MetroWindow
  {
    private BackupWindowVM _view;

    public BackupWindow()
    {
      InitializeComponent();

      _view = this.DataContext as BackupWindowVM;

      _view.FilePath = MySettings.Instance.BackupLastFolder;
      _view.LastBackup = MySettings.Instance.BackupLastDate;
    }


    private void OnCloseExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      this.Close();
    }

    private async void btnBackupClick(object sender, RoutedEventArgs e)
    {
      // A missing folder is created first; if that fails, the error is shown and no backup is
      // attempted.
      if (!Directory.Exists(_view.FilePath))
      {
        try
        {
          Directory.CreateDirectory(_view.FilePath);
        }
        catch (Exception ex)
        {
          MessageBox.Show(MyUtils.GetText("txtErrorInvalidPath"));
          return;
        }
      }

      try
      {
        // The name holds the year, the month without a leading zero, a two-digit day and then
        // 24-hour time to the second, so backups taken a second apart get different names.
        await Backup.doBackup(Path.Combine(_view.FilePath, "teltavel_" + DateTime.Now.ToString("yyyy-M-dd--HH-mm-ss") + ".zip"));
      }
      catch (Exception ex)
      {
        // On failure the settings are left untouched and the window stays open so the user can
        // retry.
        MessageBox.Show(MyUtils.GetText("txtErrorUnknown") + Environment.NewLine + ex.Message);
        return;
      }

      var settings = MySettings.Instance;
      settings.BackupLastDate = _view.LastBackup = DateTime.Now;

      MySettings.Instance.BackupLastFolder = _view.FilePath;
      MySettings.Instance.SaveSettings();

      MessageBox.Show(MyUtils.GetText("txtBackupDone"));

      DialogResult = true;
      Close();
    }

    private void btnBrowseClick(object sender, RoutedEventArgs e)
    {
      var folderDialog = new VistaFolderBrowserDialog();
      // Browsing starts at the saved folder, not at the path currently shown in the view.
      folderDialog.SelectedPath = MySettings.Instance.BackupLastFolder; 

      var result = folderDialog.ShowDialog();

      if (result == null)
        return;

      // Only a confirmed selection replaces the path; cancelling leaves it unchanged.
      if(result.HasValue&&result.Value)
      {
        _view.FilePath = folderDialog.SelectedPath;
      }
    }
  }
}
