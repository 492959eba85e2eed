/*
 * Serves as the WPF application's entry point and runs its startup sequence. Main takes a file
 * lock so that a second copy exits at once, then runs the app. App_Startup sets the culture, crash
 * logging, install-event shortcuts and assembly redirects. On first launch it runs the welcome
 * wizard and template editor to make sure a data folder exists. It then updates the licence,
 * starts an update check and opens the main window. CancelLaunch is shared with UpdateFoundWindow
 * and the wizard path, and it lets startup end before the main window opens.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using TeltaVel.API;
using TeltaVel.Classes;
using Squirrel;
using WPFLocalizeExtension.Engine;
using TeltaVel.dbUpdates;

namespace TeltaVel
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class MyApp
    {

        /// <summary>
        /// The wizard-cancel branch and an applied update set this flag, and App_Startup reads it
        /// after starting the update check.
        /// </summary>
        internal static bool CancelLaunch = false;
        /// <summary>
        /// This is created in App_Startup before the unhandled-exception handler is hooked, so the
        /// handler always has a logger.
        /// </summary>
        private static ErrorLog Logger;

        /// <summary>
        /// This is the release feed used by every UpdateManager here and in UpdateFoundWindow.
        /// </summary>
        internal static readonly string UpdateChannel = "https://files.invoicing.example/releases/stable/";

        [STAThread]
        public static void Main()
        {
            // The lock is held for the whole Run call and released when the using block ends,
            // after the app exits.
            using (SingleInstanceApplicationLock singleInstanceLock = new SingleInstanceApplicationLock())
            {
                // A second instance finds the lock file held and returns without showing anything.
                if (!singleInstanceLock.TryAcquireExclusiveLock())
                    return;
                var app = new MyApp();
                app.InitializeComponent();
                app.Run();
            }
        }



        private async void App_Startup(object sender, StartupEventArgs e)
        {

            // Makes WPF elements format dates and numbers with the current culture instead of the
            // default XAML language.
            System.Windows.FrameworkElement.LanguageProperty.OverrideMetadata(typeof(System.Windows.FrameworkElement), new System.Windows.FrameworkPropertyMetadata(System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag)));

            Logger = new ErrorLog();
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            // Creates the app shortcut when the installer reports an install or update, and
            // removes it on uninstall.
            using (var mgr = new UpdateManager(UpdateChannel))
            {
                SquirrelAwareApp.HandleEvents(
                    onInitialInstall: v =>
                    {
                        mgr.CreateShortcutForThisExe();
                    },
                    onAppUpdate: v =>
                    {
                        mgr.CreateShortcutForThisExe();
                    },
                    onAppUninstall: v => { mgr.RemoveShortcutForThisExe(); });
            }
            // If a request for either of these assemblies fails to resolve, it is served with the
            // named version and key token.
            RedirectAssembly("Newtonsoft.Json", Version.Parse("11.0.0.0"), "30ad4fe6b2a6aeed");
            RedirectAssembly("DeltaCompressionDotNet.MsDelta", System.Version.Parse("1.1.0.0"), "46b2138a390abf55");

            // With explicit shutdown, closing the wizard or other dialogs before the main window
            // does not end the app, so each exit path below calls Shutdown itself.
            Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            MySettings.LoadSettings();
            LocalizeDictionary.Instance.Culture = CultureInfo.GetCultureInfo(MySettings.Instance.Language);
            // A missing or deleted data folder triggers first-run setup.
            if (string.IsNullOrEmpty(MySettings.Instance.DataFolder) ||
                !Directory.Exists(MySettings.Instance.DataFolder))
            {

                var win = new WelcomeWizard();
                if (win.ShowDialog() == false)
                {
                    CancelLaunch = true;

                }
                else
                {
                    // Settings are reloaded to pick up what the wizard saved. An empty data folder
                    // here still means setup did not finish.
                    MySettings.LoadSettings();
                    if (string.IsNullOrEmpty(MySettings.Instance.DataFolder))
                    {
                        Current.Shutdown();
                        return;
                    }
                    var editTemplateWindow = new EditTemplateWindow();
                    editTemplateWindow.templater.load(MySettings.Instance.MyTemplateJSON);
                    if (editTemplateWindow.ShowDialog() == true)
                    {
                        MySettings.Instance.MyTemplateJSON = editTemplateWindow.templater.save();
                        MySettings.Instance.SaveSettings();
                        // The template export runs off the UI thread, and it runs only when the
                        // template editor was confirmed.
                        await Task.Run(() =>
                        {
                            editTemplateWindow.templater.export();
                        });
                    }

                }
            }

            await MyUtils.LicenceUpdate();

            // checkForUpdate is started without being awaited, so startup continues while the
            // release feed is queried.
            checkForUpdate();

            if (CancelLaunch)
            {
                Current.Shutdown();
                return;
            }
            // The database update dialog is shown modally before any main window appears.
            if (dbMigration.CheckIfMigrationNeeded())
                new DatabaseUpdateWindow().ShowDialog();

            if (MySettings.Instance.UseAPI)
            {
                TeltaVelAPI api = new TeltaVelAPI();
                api.start();
            }
            new MainWindowDataGrid().Show();
            await TemplateManager.Init();
        }

        /// <summary>
        /// Any failure while querying the feed is swallowed and leaves doUpdate false. The update
        /// window opens only when at least one release is waiting to be applied.
        /// </summary>
        private async static void checkForUpdate()
        {
            Boolean doUpdate = false;

            // An unreachable release feed means no update this time.
            try
            {
                using (var mgr = new UpdateManager(UpdateChannel))
                {
                    var updateInfo = await mgr.CheckForUpdate();
                    if (updateInfo.ReleasesToApply.Count > 0)
                    {
                        doUpdate = true;
                    }

                }
            }
            catch (Exception)
            {
            }
            if (doUpdate)
            {
                var win = new UpdateFoundWindow();
                win.ShowDialog();
            }


        }

        public static void RedirectAssembly(string shortName, Version targetVersion, string publicKeyToken)
        {
            ResolveEventHandler handler = null;

            // The handler is declared before it is assigned so the lambda can refer to itself and
            // unhook later.
            handler = (sender, args) =>
            {
                AssemblyName requestedAssembly = new AssemblyName(args.Name);
                if (requestedAssembly.Name != shortName)
                {
                    // Returning null for other names lets other resolvers and the default lookup
                    // handle them.
                    return null;
                }
                // An already loaded copy with the same short name is reused, whatever its version.
                var alreadyLoadedAssembly =
                    AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == requestedAssembly.Name);
                if (alreadyLoadedAssembly != null)
                {
                    return alreadyLoadedAssembly;
                }


                // Rewrites the request to the fixed version, public key token and neutral culture
                // before loading it.
                requestedAssembly.Version = targetVersion;
                requestedAssembly.SetPublicKeyToken(
                    new AssemblyName("x, PublicKeyToken=" + publicKeyToken).GetPublicKeyToken());
                requestedAssembly.CultureInfo = CultureInfo.InvariantCulture;

                // Unhooked first, so a failed load does not come back here for the same name.
                AppDomain.CurrentDomain.AssemblyResolve -= handler;
                return Assembly.Load(requestedAssembly);
            };
            AppDomain.CurrentDomain.AssemblyResolve += handler;
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                Exception ex = (Exception)e.ExceptionObject;

                // The returned report text is passed below as the bug reporter's command-line
                // argument.
                string logLine = Logger.LogError(ex);

                // The user sees the localized crash text plus the exception message.
                MessageBox.Show(MyUtils.GetText("txtCrash") + "\n\nError:\n" + ex.Message, "Fatal Error", MessageBoxButton.OK, MessageBoxImage.Error);

                Process.Start(new ProcessStartInfo
                {
                    FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CallatorBugReporter.exe"),
                    Arguments = logLine
                });
                
            }
            finally
            {
                // Shutdown must run on the UI thread, whichever thread the exception came from.
                Current.Dispatcher.Invoke(() => Current.Shutdown());
            }
        }
    }
}
