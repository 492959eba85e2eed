/*
 * Shows a dialog offering to install an available update. "Later" simply closes the window.
 * "Update now" hides the buttons, shows a progress bar and runs CheckForUpdatesAsync. That method
 * applies the update while reporting progress, sets MyApp.CancelLaunch, tells the user and shuts
 * the app down.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using TeltaVel.Classes;
using Squirrel;

namespace TeltaVel
{
    /// <summary>
    /// Interaction logic for UpdateFoundWindow.xaml
    /// </summary>
    public partial class UpdateFoundWindow : MahApps.Metro.Controls.MetroWindow
    {
        public UpdateFoundWindow()
        {
            InitializeComponent();
        }

        private void btnLaterClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public async Task CheckForUpdatesAsync()
        {
            var progress = new Progress<int>();
            IProgress<int> iProgress = progress;
            // Progress<T> raises ProgressChanged on the context it was created on, here the UI
            // thread, so the bar can be set directly.
            progress.ProgressChanged += (sender, i) => { ProgressBar.Value = i; };
            using (var mgr = new UpdateManager(MyApp.UpdateChannel))
            {
                // UpdateApp reports its progress as an integer through iProgress.Report, which
                // moves the bar.
                await mgr.UpdateApp(iProgress.Report);
            }
            // This is set before shutdown so that App_Startup, if it is still running, stops
            // before opening the main window.
            MyApp.CancelLaunch = true;
            MessageBox.Show(MyUtils.GetText("txtUpdatedMessage"),
                MyUtils.GetText("txtUpdatedTitle"));

            Application.Current.Shutdown();
        }

        /// <summary>
        /// Disabling the button and hiding both buttons prevents a second update run from starting.
        /// A failed update is shown and gives the buttons back.
        /// </summary>
        private async void btnUpdateNowClick(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;

            stack.Visibility = Visibility.Hidden;
            ProgressBar.Visibility = Visibility.Visible;

            try
            {
                await CheckForUpdatesAsync();
            }
            catch (Exception ex)
            {
                // After a failure the message is shown, and the button, button panel and progress
                // bar return to their state before the click.
                MessageBox.Show(MyUtils.GetText("txtErrorUnknown") + Environment.NewLine + ex.Message);
                (sender as Button).IsEnabled = true;
                stack.Visibility = Visibility.Visible;
                ProgressBar.Visibility = Visibility.Hidden;
            }
        }
    }
}
