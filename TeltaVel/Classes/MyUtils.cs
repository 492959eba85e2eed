using MailKit.Net.Smtp;
using MailKit.Security;

using MimeKit;

using System;
using System.IO;
using System.Threading.Tasks;

using TeltaVel.Properties;

namespace TeltaVel.Classes
{
    /// <summary>
    /// Helpers shared by the windows, the API and the documents.
    /// </summary>
    public static class MyUtils
    {
        /// <summary>
        /// A file in the program's folder of the user's application data, made on first use; it holds what
        /// must be known before the database is.
        /// </summary>
        public static string GetFileName(string name)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TeltaVel");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }

        /// <summary>
        /// The text of a Properties.Strings key in the current UI culture (which the program's
        /// language setting sets).
        /// </summary>
        public static string GetText(string key)
        {
            return Strings.ResourceManager.GetString(key, Strings.Culture);
        }

        /// <summary>
        /// The localized name of a document type.
        /// </summary>
        public static string GetDocumentType(TypeFacture type)
        {
            switch (type)
            {
                case TypeFacture.NoteDeCredit: return GetText("txtFactureTypeCREDITNOTE");
                case TypeFacture.ProForma: return GetText("txtFactureTypePROFORMA");
                case TypeFacture.Devis: return GetText("txtFactureTypeDEVIS");
                case TypeFacture.Honoraires: return GetText("txtFactureTypeHONORAIRES");
                default: return GetText("txtFactureTypeINVOICE");
            }
        }

        /// <summary>
        /// A PDF's path in the temp folder, named like the document ("Invoice F-1.pdf").
        /// </summary>
        public static string TempFilename(TypeFacture type, string reference)
        {
            return Path.Combine(Path.GetTempPath(), GetDocumentType(type) + " " + reference + ".pdf");
        }

        /// <summary>
        /// Makes the document's PDF in the temp folder and returns its path.
        /// </summary>
        public static async Task<string> GeneratePDF(Facture facture)
        {
            var file = TempFilename(facture.Type, facture.RefFacture);
            await GeneratePDF(facture, file);
            return file;
        }

        public static Task GeneratePDF(Facture facture, string file)
        {
            return new PDFMake { Facture = facture }.GenerateFacture(file);
        }

        /// <summary>
        /// True while no licence validated by the licence server is recorded: the demo banner and
        /// notices show.
        /// </summary>
        public static bool isShowTeaser()
        {
            return MySettings.Instance.IsDemo;
        }

        /// <summary>
        /// At start-up: asks the licence server about the recorded serial and records its answer.
        /// No serial, a refusal or no answer at all leaves the program a demo.
        /// </summary>
        public static async Task LicenceUpdate()
        {
            var serial = MySettings.Instance.Serial;
            bool valid = false;
            if (!string.IsNullOrEmpty(serial))
            {
                try
                {
                    valid = await WebAPI.ValidateSerial(serial, MySettings.getUUID());
                }
                catch (Exception)
                {
                    valid = false;
                }
            }
            if (MySettings.Instance.IsDemo == valid)
            {
                MySettings.Instance.Register(serial, !valid);
            }
        }

        /// <summary>
        /// Sends the document by e-mail with its PDF, through the mail system of the settings.
        /// </summary>
        public static void SendEmail(Facture f, string destination, string subject, string message)
        {
            new SendMailGMAIL().Send(f, destination, subject, message);
        }

        /// <summary>
        /// Sends the document with its PDF attached through the SMTP server of the settings.
        /// Recipients are comma-separated; the carbon copy goes out as Bcc when it is enabled.
        /// </summary>
        public static void SendMail(Facture f, string destination, string subject, string message)
        {
            var settings = MySettings.Instance;
            string file = TempFilename(f.Type, f.RefFacture);
            GeneratePDF(f, file).Wait();

            var html = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "email.html"));
            html = html.Replace("[[MESSAGE]]", System.Net.WebUtility.HtmlEncode(message));

            var mail = new MimeMessage();
            mail.From.Add(new MailboxAddress(settings.MailFrom, settings.MailFrom));
            foreach (var to in destination.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                mail.To.Add(MailboxAddress.Parse(to.Trim()));
            }
            if (settings.MailCarbonCopyEnable)
            {
                foreach (var cc in settings.MailCarbonCopy.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    mail.Bcc.Add(MailboxAddress.Parse(cc.Trim()));
                }
            }
            mail.Subject = subject;
            var body = new BodyBuilder { TextBody = message, HtmlBody = html };
            body.Attachments.Add(file);
            mail.Body = body.ToMessageBody();

            SendSmtp(mail, settings.MailServer, settings.MailServerPort, settings.MailServerSsl,
                settings.MailUsername, settings.MailPassword);
        }

        /// <summary>
        /// Sends through an SMTP server: SSL on lets MailKit pick it, off sends in clear; it logs in
        /// only when a user name is given.
        /// </summary>
        public static void SendSmtp(MimeMessage mail, string server, int port, bool ssl, string user, string password)
        {
            using (var client = new SmtpClient())
            {
                client.Connect(server, port, ssl ? SecureSocketOptions.Auto : SecureSocketOptions.None);
                if (!string.IsNullOrEmpty(user))
                {
                    client.Authenticate(user, password);
                }
                client.Send(mail);
                client.Disconnect(true);
            }
        }
    }
}
