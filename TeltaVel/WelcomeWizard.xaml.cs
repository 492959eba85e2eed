/*
 * Runs the first-run setup window. The constructor loads settings and, when the configured
 * database reports a version, prefills the view model and pages. Picking a folder that already
 * holds facturation.db does the same. Serial validation goes through WebAPI and moves to the next
 * page. On finish, the window copies a blank database if needed, then builds and installs the
 * invoice template, starting over after each failure. Finally it writes all collected settings and
 * closes with DialogResult true, the result MyApp checks.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using TeltaVel.Classes;
using System.IO;
using Ookii.Dialogs.Wpf;
using WPFLocalizeExtension.Engine;
using Xceed.Wpf.Toolkit;
using TeltaVel.Views;
using TeltaVel.Lib.TemplateMaker;
using TeltaVel.Server.TemplateMaker;
using System.Windows.Media;
using TeltaVel.UserControls;


namespace TeltaVel
{
    /// <summary>
    /// Interaction logic for WelcomeWizard.xaml
    /// </summary>
    public partial class WelcomeWizard
    {
        /// <summary>
        /// Set to false once an existing database in the chosen folder has loaded, and set back to
        /// true if loading it throws.
        /// </summary>
        private bool ActionInstallNewDB = true;
        private WelcomeWizardVM _view;

        public WelcomeWizard()
        {
            InitializeComponent();
            // The view model comes from the DataContext declared in XAML, so InitializeComponent
            // must run first.
            _view = this.DataContext as WelcomeWizardVM;
            MySettings.LoadSettings();
            _view.Lang = MySettings.Instance.Language;
            initSettingsFromDB();
        }

        private void initSettingsFromDB()
        {
            MySettings.Instance.LoadFromDB();
            // A DBVersion above 0 is treated as an existing database whose values prefill every
            // page.
            if (MySettings.Instance.DBVersion > 0)
            {
                _view.DBPath = MySettings.Instance.DataFolder;
                _view.DefaultPDFPath = MySettings.Instance.DefaultSaveFolder;
                _view.Serial = MySettings.Instance.Serial;
                _view.TauxTVA = MySettings.Instance.TauxTVA;
                InfoUserControl.ViewModel.Load(MySettings.Instance.MyCompany);
                EmailConfigUserControl.getViewModel().Load(MySettings.Instance);
                // With a saved template, the email page links straight to the last page, skipping
                // the pages between them.
                if (!string.IsNullOrEmpty(MySettings.Instance.MyTemplateJSON))
                {
                    var emailPage = this.Wizard.Items.OfType<WizardPage>().FirstOrDefault(a => a.Name.Equals("SendEmails"));
                    var last = this.Wizard.Items.OfType<WizardPage>().FirstOrDefault(a => a.Name.Equals("LastPage"));
                    emailPage.NextPage = last;
                    last.PreviousPage = emailPage;
                }
            }
        }

        private void btnBrowseDBClick(object sender, RoutedEventArgs e)
        {
            var dialog = new VistaFolderBrowserDialog { ShowNewFolderButton = true };
            if (dialog.ShowDialog() == true)
            {
                _view.DBPath = dialog.SelectedPath;
                // A load is attempted only for a folder that already holds facturation.db.
                if (File.Exists(Path.Combine(_view.DBPath, "facturation.db")))
                {
                    try
                    {
                        // DataFolder is set before initSettingsFromDB, the same order
                        // Wizard_OnFinish uses before LoadFromDB.
                        MySettings.Instance.DataFolder = _view.DBPath;
                        initSettingsFromDB();
                        ActionInstallNewDB = false;
                    }
                    catch (Exception)
                    {
                        ActionInstallNewDB = true;
                    }

                    
                }
            }
        }

        private void btnNavigateWebsite(object sender, RoutedEventArgs e)
        {
            Process.Start("http://www.invoicing.example");
        }

        /// <summary>
        /// Each pass of the loop repeats the whole setup. A template installation error shows a
        /// message and starts again from reloading settings, and only a successful installation
        /// leaves the loop. The finish button stays hidden meanwhile so it cannot be pressed again.
        /// </summary>
        private async void Wizard_OnFinish(object sender, RoutedEventArgs e)
        {
            FactureTemplate template;
            MyCompanyInfoModel CompanyInfo;

            while (true)
            {
                Wizard.FinishButtonVisibility = Visibility.Hidden;

                _view.LastPageStatus = MyUtils.GetText("wizardStatusLoadingSettings");
                // The short delays give the status line time to show each step.
                await Task.Delay(500);

                MySettings.LoadSettings();
                if (!Directory.Exists(_view.DBPath))
                    Directory.CreateDirectory(_view.DBPath);

                var NewDBPath = Path.Combine(_view.DBPath, "facturation.db");

                MySettings.Instance.DataFolder = _view.DBPath;
                MySettings.Instance.LoadFromDB();

                // The bundled blank database is copied only when none exists, so an existing one
                // is never replaced.
                if (!File.Exists(NewDBPath))
                {
                    File.Copy(
                        Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "facturation.db"),
                        NewDBPath);

                    _view.LastPageStatus = MyUtils.GetText("wizardStatusInstallingDB");
                    await Task.Delay(500);
                }



                _view.LastPageStatus = MyUtils.GetText("wizardStatusDownloadTemplate");
                await Task.Delay(500);

                var maker = new TemplateMaker();
                maker.FontPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "./Templates/Fonts/");
                maker.FallbackFont = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "./Templates/Fonts/FontAwesome.ttf");

                template = new FactureTemplate();

                // Company info is read on each pass and reused after the loop when the settings
                // are saved.
                CompanyInfo = InfoUserControl.ViewModel.Save();

                // Without a saved template, the one selected in the wizard is translated and
                // filled with the company info. Otherwise the saved JSON is used as it is.
                if (string.IsNullOrEmpty(MySettings.Instance.MyTemplateJSON))
                {
                    var json = Templater.Translate(TemplateSelectorUserControl.ViewModel.SelectedTemplate.JSON);
                    template = FactoryTemplate.ApplyCompanyInfo(json, CompanyInfo);
                }
                else
                {
                    template = FactureTemplate.ReadJson(MySettings.Instance.MyTemplateJSON);
                }

                try
                {
                    // MakeEzf builds the template file from the template and InstallTemplate
                    // installs it. A failure in either one sends control back to the top of the
                    // loop.
                    TemplateManager.InstallTemplate(maker.MakeEzf(template));
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(MyUtils.GetText("errorDownloadTemplate") + "\n" + ex.Message);
                    continue;
                }

                break;
            }

            _view.LastPageStatus = MyUtils.GetText("wizardStatusSavingSettings");
            await Task.Delay(500);


            // Settings are reloaded from the database first, so the wizard's values assigned next
            // are the ones saved.
            MySettings.Instance.LoadFromDB();
            MySettings.Instance.TauxTVA = _view.TauxTVA;
            MySettings.Instance.DefaultSaveFolder = _view.DefaultPDFPath;
            MySettings.Instance.MailMessage = MyUtils.GetText("txtVotreFacture");
            MySettings.Instance.MailSubject = MyUtils.GetText("txtVotreFactureSujet");
            MySettings.Instance.MyCompany = CompanyInfo;
            MySettings.Instance.MyTemplateJSON = template.WriteJson();

            EmailConfigUserControl.getViewModel().Save(MySettings.Instance);

            // Register receives the serial together with the demo flag decided during validation.
            MySettings.Instance.Register(_view.Serial, _view.SerialIsDemo);

            MySettings.Instance.Language = _view.Lang;

            MySettings.Instance.SaveSettings();
            // After saving, the settings are reloaded so the in-memory instance matches what was
            // written.
            MySettings.Instance.LoadFromDB();

            _view.LastPageStatus = MyUtils.GetText("wizardStatusDone");
            // Setting DialogResult to true makes ShowDialog in MyApp return true. The brief delay
            // lets the final status show before the window closes.
            DialogResult = true;
            await Task.Delay(100);
            Close();
        }

        private void btnBrowsePDFClick(object sender, RoutedEventArgs e)
        {
            VistaFolderBrowserDialog dialog = new VistaFolderBrowserDialog();
            dialog.ShowNewFolderButton = true;
            if (dialog.ShowDialog() == true)
            {
                _view.DefaultPDFPath = dialog.SelectedPath;
            }
        }

        private async void btnSerialValidate(object sender, RoutedEventArgs e)
        {
            string ser = _view.Serial;
            try
            {
                // A true answer means a full licence and false means demo, and both count as
                // accepted and advance the wizard. Only a LicenceErrorException marks the serial
                // invalid.
                var valid = await WebAPI.ValidateSerial(ser, MySettings.getUUID());
                _view.SerialValid = true;
                _view.SerialIsDemo = !valid;
                WizardCommands.NextPage.Execute(null, Wizard);
            }
            catch (LicenceErrorException err)
            {
                _view.SerialValid = false;
            }
        }
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection events that add no item, such as a pure deselection, are ignored.
            if (e.AddedItems.Count < 1) return;
            var item = e.AddedItems[0] as ComboBoxItem;
            // The item's Tag holds a culture name, which is applied to the localized UI at once
            // and kept in Lang for saving.
            LocalizeDictionary.Instance.Culture = CultureInfo.GetCultureInfo(item.Tag.ToString());
            _view.Lang = item.Tag.ToString();
        }


        private void Wizard_OnPageChanged(object sender, RoutedEventArgs e)
        {
        }
        
    }

}
