/*
 * Builds an invoice layout once, installs it into a fresh data folder for each test and saves a
 * two-line invoice, then checks three paths through the program. The PDF test renders the saved
 * invoice and reads the text back with the external pdftotext tool. The mail test points the mail
 * settings at a one-shot SMTP listener on loopback and parses what arrives with MimeKit. The
 * licence test starts a local licence server and swaps WebAPI's URL for it. MySettings.Instance
 * and DB are shared static state, which is why the class joins the "DB" collection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using MimeKit;
using NMoneys;
using TeltaVel.Classes;
using TeltaVel.Lib.TemplateMaker;
using TeltaVel.Server.TemplateMaker;
using Xunit;

namespace TeltaVel.Tests
{
    /// <summary>
    /// The invoice's PDF from the installed template, its sending by e-mail, and the licence check.
    /// </summary>
    [Collection("DB")]
    public class DocumentTests
    {
        /// <summary>
        /// Folder of the test assembly, from which the Templates folder and its fonts are read.
        /// </summary>
        static readonly string Base = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// The first layout of the shipped catalogue made into an .ezf as the wizard does it (once).
        /// </summary>
        internal static readonly Lazy<string> Ezf = new Lazy<string>(() =>
        {
            // Takes the first catalogue entry's JSON layout; an empty catalogue would make First
            // throw.
            var json = FactoryTemplateLoader.Fetch(File.ReadAllText(Path.Combine(Base, "Templates", "Templates.xml"))).First().JSON;
            // Only the company name is set, so the rendered layout carries it and the other
            // company fields stay unset.
            var template = FactoryTemplate.ApplyCompanyInfo(json, new MyCompanyInfoModel { Name = "Acme Widgets" });
            var maker = new TemplateMaker
            {
                DestinationPath = TestData.NewFolder(),
                FontPath = Path.Combine(Base, "Templates", "Fonts"),
                FallbackFont = Path.Combine(Base, "Templates", "Fonts", "FontAwesome.ttf")
            };
            // Returns the path of the packed file; Lazy runs this once per test run, so every test
            // installs the same file.
            return maker.MakeEzf(template);
        });

        /// <summary>
        /// A new data folder with the template installed and a saved invoice of two lines at 21% and 6%.
        /// </summary>
        static Facture SavedInvoice(string reference)
        {
            TestData.UseNewDataFolder();
            // Installs into the folder UseNewDataFolder has just made, so these two calls must
            // stay in this order.
            TemplateManager.InstallTemplate(Ezf.Value);
            var f = new Facture { RefFacture = reference, Type = TypeFacture.Facture, Date = new DateTime(2024, 3, 5) };
            f.SetFromClient(new Client { refClient = "C7", Name = "Globex Corporation", Address = "2 High Street", AddressCountry = "BE", Tva = new TVA("BE0999999999") });
            // Two lines at different rates make the PDF show one VAT line per rate: 2 × 500 = 1000
            // at 21%, and 3 × 20 = 60 at 6%.
            f.Produits.Add(new Produit { Name = "Consulting day", Qty = 2, Price = 500m, TauxTVA = 21 });
            f.Produits.Add(new Produit { Name = "Printed manual", Qty = 3, Price = 20m, TauxTVA = 6 });
            DB.saveFacture(f);
            // Reads the invoice back by reference, so the tests work on what the database stored
            // rather than on the object built here.
            return DB.GetFactureByRef(reference);
        }

        static string PdfText(string path)
        {
            // -layout keeps the page's columns, and "-" sends the text to standard output, which
            // is redirected here.
            var p = Process.Start(new ProcessStartInfo("pdftotext", "-layout \"" + path + "\" -") { UseShellExecute = false, RedirectStandardOutput = true });
            // Reading all output before WaitForExit keeps the child process from blocking on a
            // full pipe.
            var text = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return text;
        }

        /// <summary>
        /// Formats with the euro currency, so each expected string carries its symbol and
        /// separators, not a bare number.
        /// </summary>
        static string Eur(decimal amount) => new Money(amount, Currency.Get("EUR")).ToString();

        [Fact]
        public async Task InvoicePdfShowsCustomerLinesVatPerRateAndTotal()
        {
            var f = SavedInvoice("F-7");
            var path = await MyUtils.GeneratePDF(f);

            // GetTempPath ends in a separator while GetDirectoryName drops it, hence the appended
            // character; the PDF must land directly in the temp folder.
            Assert.Equal(Path.GetTempPath(), Path.GetDirectoryName(path) + Path.DirectorySeparatorChar);
            var text = PdfText(path);
            // Totals traced from SavedInvoice: net 1000 + 60 = 1060, VAT 210 (21% of 1000) and 3.6
            // (6% of 60), VAT total 213.6, gross 1060 + 213.6 = 1273.6.
            foreach (var expected in new[]
            {
                "Globex Corporation", "F-7", "INVOICE", "DEMO VERSION",
                "Consulting day", Eur(500), Eur(1000), "Printed manual", Eur(20), Eur(60),
                "21%", Eur(210), "6%", Eur(3.6m), Eur(1060), Eur(213.6m), Eur(1273.6m)
            })
            {
                Assert.Contains(expected, text);
            }
        }

        [Fact]
        public async Task InvoiceSentBySmtpArrivesWithSubjectRecipientsAndPdf()
        {
            var f = SavedInvoice("F-8");
            // Port 0 lets the system pick a free port, which is read back below for the mail
            // settings.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The listener runs on another task because SendEmail is called synchronously and
            // waits for the server's replies.
            var received = Task.Run(() => ReceiveOne(listener));
            var s = MySettings.Instance;
            s.MailOAuth2System = MySettings.OAuth2System.None;
            s.MailServer = "127.0.0.1";
            s.MailServerPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            s.MailServerSsl = false;
            s.MailUsername = "";
            s.MailFrom = "shop@acme.test";
            s.MailCarbonCopy = "archive@acme.test";
            s.MailCarbonCopyEnable = true;

            // Two recipients in one comma-separated string, and a body with &, < and > to check
            // how each part escapes it.
            MyUtils.SendEmail(f, "boss@globex.test,accounts@globex.test", "Invoice F-8", "Please find our R&D <brewing> invoice.");

            var (recipients, data) = await received;
            listener.Stop();
            var message = MimeMessage.Load(new MemoryStream(data));
            Assert.Equal("Invoice F-8", message.Subject);
            Assert.Equal("shop@acme.test", message.From.Mailboxes.Single().Address);
            // The To header holds only the two given addresses; the carbon copy shows up only
            // among the envelope recipients checked next, in that order.
            Assert.Equal(new[] { "boss@globex.test", "accounts@globex.test" }, message.To.Mailboxes.Select(m => m.Address));
            Assert.Equal(new[] { "boss@globex.test", "accounts@globex.test", "archive@acme.test" }, recipients);
            // The HTML part escapes the body, while the plain-text part keeps it as written.
            Assert.Contains("Please find our R&amp;D &lt;brewing&gt; invoice.", message.HtmlBody);
            Assert.Equal("Please find our R&D <brewing> invoice.", message.TextBody);
            var pdf = (MimePart)message.Attachments.Single();
            Assert.Equal("Invoice F-8.pdf", pdf.FileName);
            var bytes = new MemoryStream();
            // DecodeTo undoes the transfer encoding, so the bytes are the PDF itself and start
            // with its signature.
            pdf.Content.DecodeTo(bytes);
            Assert.Equal("%PDF", Encoding.ASCII.GetString(bytes.ToArray(), 0, 4));
        }

        /// <summary>
        /// A minimal SMTP server for one message: the RCPT TO addresses and the DATA it received.
        /// </summary>
        static (List<string>, byte[]) ReceiveOne(TcpListener listener)
        {
            // Serves exactly one connection and closes it when done.
            using (var client = listener.AcceptTcpClient())
            {
                var stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.ASCII);
                // SMTP lines end in CRLF, and AutoFlush sends each reply at once so the client is
                // not left waiting.
                var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                var recipients = new List<string>();
                var data = new StringBuilder();
                writer.WriteLine("220 test");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Commands are matched upper-cased, but the address is cut from the original
                    // line to keep its case; Substring(8) skips "RCPT TO:" and Trim drops spaces
                    // and angle brackets.
                    var command = line.ToUpperInvariant();
                    if (command.StartsWith("RCPT TO:"))
                        recipients.Add(line.Substring(8).Trim(' ', '<', '>'));
                    if (command == "DATA")
                    {
                        writer.WriteLine("354 go on");
                        // The body ends at a line holding only a dot; a line starting with two
                        // dots loses one, undoing the client's dot-stuffing.
                        while ((line = reader.ReadLine()) != ".")
                            data.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
                    }
                    if (command == "QUIT")
                    {
                        writer.WriteLine("221 bye");
                        break;
                    }
                    // Every other command, and the end of DATA, gets a plain success reply.
                    writer.WriteLine("250 ok");
                }
                // The joined body lines become the raw message bytes for MimeMessage.Load.
                return (recipients, Encoding.ASCII.GetBytes(data.ToString()));
            }
        }

        [Fact]
        public async Task SerialRefusedByTheLicenceServerLeavesTheDemo()
        {
            var folder = TestData.UseNewDataFolder();
            // Binds port 0 only to learn a free port, then frees it so the licence server can
            // listen there.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            listener.Stop();
            var server = LicenceServer.Program.Start(url);
            // Saved here and restored in finally, because the URL is static and would otherwise
            // stay pointed at this test's server.
            var shipped = WebAPI.LicenceServerUrl;
            WebAPI.LicenceServerUrl = url;
            try
            {
                // The local server refuses this serial, so validation throws.
                await Assert.ThrowsAsync<LicenceErrorException>(() => WebAPI.ValidateSerial("ABCD-1234", MySettings.getUUID()));

                // The wizard records a serial it never checked as not demo; the start-up check takes that back.
                MySettings.Instance.Register("ABCD-1234", false);
                // LicenceUpdate checks the recorded serial against the server again, so the teaser
                // comes back.
                await MyUtils.LicenceUpdate();
                Assert.True(MyUtils.isShowTeaser());

                // A hand-edited settings file, reloaded by "reset settings", doesn't end the demo either.
                File.WriteAllLines(MyUtils.GetFileName("settings.txt"), new[] { "DataFolder=" + folder, "Language=en", "Serial=ABCD-1234", "IsDemo=False" });
                MySettings.LoadSettings();
                Assert.True(MyUtils.isShowTeaser());
            }
            finally
            {
                WebAPI.LicenceServerUrl = shipped;
                server.Stop();
            }
        }
    }
}
