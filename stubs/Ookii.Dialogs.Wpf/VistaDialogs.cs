// Stand-in for the Ookii.Dialogs.Wpf package (not served here): VistaSaveFileDialog and
// VistaFolderBrowserDialog with the members TeltaVel calls, shown through the dialogs .NET has
// (Microsoft.Win32.SaveFileDialog, System.Windows.Forms.FolderBrowserDialog).
namespace Ookii.Dialogs.Wpf
{
    public class VistaSaveFileDialog
    {
        public string FileName { get; set; }
        public string DefaultExt { get; set; }
        public string Filter { get; set; }
        public string InitialDirectory { get; set; }
        public bool OverwritePrompt { get; set; } = true;

        public bool? ShowDialog()
        {
            var dialog = new Microsoft.Win32.SaveFileDialog
            {
                FileName = FileName,
                DefaultExt = DefaultExt,
                Filter = Filter,
                InitialDirectory = InitialDirectory,
                OverwritePrompt = OverwritePrompt
            };
            var result = dialog.ShowDialog();
            if (result == true)
                FileName = dialog.FileName;
            return result;
        }
    }

    public class VistaFolderBrowserDialog
    {
        public string SelectedPath { get; set; }
        public bool ShowNewFolderButton { get; set; } = true;

        public bool? ShowDialog()
        {
            // This shows the WinForms tree browser, unlike Ookii's dialog, which shows the
            // Explorer-style folder picker on Vista and later.
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog
            {
                SelectedPath = SelectedPath,
                ShowNewFolderButton = ShowNewFolderButton
            })
            {
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return false;
                SelectedPath = dialog.SelectedPath;
                return true;
            }
        }
    }
}
