using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TeltaVel.Server.TemplateMaker;

namespace TeltaVel.Classes
{
    /// <summary>
    /// The program's settings. What is needed before the database can be opened (DataFolder,
    /// Language) and the licence's Serial live in a small file in the user's application data;
    /// IsDemo is only what the licence server answered in this run. The rest lives in the
    /// database's Settings table, written by DB.SaveSettings.
    /// </summary>
    public class MySettings
    {
        public enum OAuth2System
        {
            None,
            Gmail
        }

        public static MySettings Instance { get; private set; } = new MySettings();

        static string LocalFile => MyUtils.GetFileName("settings.txt");

        string _dataFolder;

        /// <summary>
        /// The folder of facturation.db and the installed template. DB opens the database there.
        /// </summary>
        public string DataFolder
        {
            get => _dataFolder;
            set
            {
                _dataFolder = value;
                DB.DBFolder = value;
            }
        }

        public string Language { get; set; } = "en";

        /// <summary>
        /// The licence as Register last recorded it; with none recorded the program is a demo.
        /// </summary>
        public string Serial { get; private set; }
        public bool IsDemo { get; private set; } = true;

        public int DBVersion { get; set; }
        public string DefaultSaveFolder { get; set; }
        public double TauxTVA { get; set; }
        public bool UseAutoComplete { get; set; } = true;
        public List<string> CurrenciesToShow { get; set; } = new List<string> { "EUR" };
        public MyCompanyInfoModel MyCompany { get; set; }
        public string MyTemplateJSON { get; set; }

        public string MailServer { get; set; }
        public int MailServerPort { get; set; } = 587;
        public bool MailServerSsl { get; set; }
        public string MailUsername { get; set; }
        public string MailPassword { get; set; }
        public string MailFrom { get; set; }
        public bool MailUseExternalApp { get; set; }
        public string MailSubject { get; set; }
        public string MailMessage { get; set; }
        public string MailCarbonCopy { get; set; } = "";
        public bool MailCarbonCopyEnable { get; set; }
        public OAuth2System MailOAuth2System { get; set; }
        public string MailOAuth2AccessToken { get; set; }
        public string MailOAuth2RefreshToken { get; set; }
        public DateTime MailOAuth2RefreshTokenExpiry { get; set; }

        public string BackupLastFolder { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "TeltaVel Backups");
        public DateTime BackupLastDate { get; set; }

        public bool UseAPI { get; set; }
        public int APIPort { get; set; } = 9000;

        /// <summary>
        /// Makes a new Instance from the file in the application data, then from the database when
        /// the data folder holds one. IsDemo is kept from the running Instance.
        /// </summary>
        public static void LoadSettings()
        {
            var settings = new MySettings { IsDemo = Instance.IsDemo };
            if (File.Exists(LocalFile))
            {
                var values = File.ReadAllLines(LocalFile).Where(l => l.Contains("="))
                    .ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1));
                settings.DataFolder = values["DataFolder"];
                settings.Language = values["Language"];
                settings.Serial = values["Serial"];
            }
            Instance = settings;
            settings.LoadFromDB();
        }

        void SaveLocal()
        {
            File.WriteAllLines(LocalFile, new[]
            {
                "DataFolder=" + DataFolder,
                "Language=" + Language,
                "Serial=" + Serial
            });
        }

        /// <summary>
        /// Reads back every key that DB.SaveSettings writes. A key that is missing or null keeps the
        /// current value. Without a database in DataFolder nothing changes, and DBVersion stays 0.
        /// </summary>
        public void LoadFromDB()
        {
            if (string.IsNullOrEmpty(DataFolder) || !File.Exists(Path.Combine(DataFolder, "facturation.db")))
            {
                return;
            }
            Dictionary<string, string> s = DB.GetSettings();
            string Text(string key, string current) => s.TryGetValue(key, out var v) && v != null ? v : current;
            int Int(string key, int current) => int.Parse(Text(key, current.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
            bool Bool(string key, bool current) => bool.Parse(Text(key, current.ToString()));
            DateTime Date(string key, DateTime current) => DateTime.Parse(Text(key, current.ToString("o")), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);

            DBVersion = Int("Version", DBVersion);
            DefaultSaveFolder = Text("SaveFolder", DefaultSaveFolder);
            TauxTVA = double.Parse(Text("TauxTVA", TauxTVA.ToString("R", CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
            UseAutoComplete = Bool("UseAutoComplete", UseAutoComplete);
            MailPassword = Text("MailPassword", MailPassword);
            MailServer = Text("MailServer", MailServer);
            MailUsername = Text("MailUsername", MailUsername);
            MailUseExternalApp = Bool("MailUseExternalApp", MailUseExternalApp);
            MailServerPort = Int("MailServerPort", MailServerPort);
            MailServerSsl = Bool("MailServerSsl", MailServerSsl);
            MailFrom = Text("MailFrom", MailFrom);
            MailSubject = Text("MailSubject", MailSubject);
            MailMessage = Text("MailMessage", MailMessage);
            Language = Text("Language", Language);
            BackupLastFolder = Text("BackupLastFolder", BackupLastFolder);
            BackupLastDate = Date("BackupLastDate", BackupLastDate);
            UseAPI = Bool("useAPI", UseAPI);
            APIPort = Int("APIPort", APIPort);
            MailOAuth2AccessToken = Text("MailOAuth2AccessToken", MailOAuth2AccessToken);
            MailOAuth2RefreshToken = Text("MailOAuth2RefreshToken", MailOAuth2RefreshToken);
            MailOAuth2RefreshTokenExpiry = Date("MailOAuth2RefreshTokenExpiry", MailOAuth2RefreshTokenExpiry);
            MailOAuth2System = (OAuth2System)Int("MailOAuth2System", (int)MailOAuth2System);
            MailCarbonCopy = Text("MailCarbonCopy", MailCarbonCopy);
            MailCarbonCopyEnable = Bool("MailCarbonCopyEnable", MailCarbonCopyEnable);
            if (s.ContainsKey("MyCompanyName"))
            {
                var image = Text("MyCompanyImage", null);
                MyCompany = new MyCompanyInfoModel
                {
                    Name = s["MyCompanyName"],
                    TVA = s["MyCompanyTVA"],
                    Address = s["MyCompanyAddress"],
                    Telephone = s["MyCompanyTelephone"],
                    Fax = s["MyCompanyFax"],
                    Email = s["MyCompanyEmail"],
                    Website = s["MyCompanyWebsite"],
                    IBAN = s["MyCompanyIBAN"],
                    BIC = s["MyCompanyBIC"],
                    Image = image == null ? null : Convert.FromBase64String(image)
                };
            }
            MyTemplateJSON = Text("MyTemplateJSON", MyTemplateJSON);
            CurrenciesToShow = Text("Currencies", null)?.Split(';').ToList() ?? CurrenciesToShow;
        }

        /// <summary>
        /// Writes the database settings and the file in the application data.
        /// </summary>
        public void SaveSettings()
        {
            DB.SaveSettings(this);
            SaveLocal();
        }

        /// <summary>
        /// Records the licence that the caller has been given, as it is: nothing here checks it.
        /// </summary>
        public void Register(string serial, bool isDemo)
        {
            Serial = serial;
            IsDemo = isDemo;
            SaveLocal();
        }

        /// <summary>
        /// This installation's identifier for the licence server, made once and kept in the
        /// application data.
        /// </summary>
        public static string getUUID()
        {
            var file = MyUtils.GetFileName("uuid.txt");
            if (!File.Exists(file))
            {
                File.WriteAllText(file, Guid.NewGuid().ToString());
            }
            return File.ReadAllText(file);
        }
    }
}
