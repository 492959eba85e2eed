/*
 * Checks the template maker against the shipped catalogue. The first test applies company details
 * to the first layout, renders it to PDF and reads the text back with the external pdftotext tool.
 * It then packs the layout with MakeEzf and opens the resulting zip to compare its mappings, PDF
 * and PNG with the layout. A second test saves the catalogue and fetches it again to check that
 * nothing is lost.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using PdfLib;
using Xunit;

namespace TemplateMaker.Tests
{
    using TeltaVel.Lib.TemplateMaker;
    using TeltaVel.Server.TemplateMaker;

    public class TemplateMakerTests
    {
        static readonly string Base = AppDomain.CurrentDomain.BaseDirectory;

        static string Catalogue => File.ReadAllText(Path.Combine(Base, "Templates", "Templates.xml"));

        /// <summary>
        /// pdftotext reads only files, so the bytes go to a temporary file that is deleted after
        /// the run; options such as -bbox turn the output into word boxes.
        /// </summary>
        static string PdfText(byte[] pdf, string options = "")
        {
            var path = Path.GetTempFileName();
            File.WriteAllBytes(path, pdf);
            var p = Process.Start(new ProcessStartInfo("pdftotext", options + " \"" + path + "\" -") { UseShellExecute = false, RedirectStandardOutput = true });
            var text = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            File.Delete(path);
            return text;
        }

        [Fact]
        public void MakeEzf_PacksTheShippedLayoutWithTheCompanyInfo()
        {
            var json = FactoryTemplateLoader.Fetch(Catalogue).First().JSON;
            var company = new MyCompanyInfoModel
            {
                Name = "Acme Widgets", Address = "Rue Haute 1, 1000 Bruxelles", TVA = "BE0123456789",
                Image = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAABCAIAAAB7QOjdAAAADUlEQVR4nGP4zwAE/wEHAAH/4iOeWQAAAABJRU5ErkJggg==")
            };
            var template = FactoryTemplate.ApplyCompanyInfo(json, company);
            var maker = new TemplateMaker
            {
                DestinationPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()),
                FontPath = Path.Combine(Base, "Templates", "Fonts"),
                FallbackFont = Path.Combine(Base, "Templates", "Fonts", "FontAwesome.ttf")
            };

            // Rendering alone must already place the company name as extractable text.
            Assert.Contains("Acme Widgets", PdfText(maker.generatePDF(template).ToArray()));

            // The name is bold at its own size (14, the layout's is 10): as high as when regular.
            var name = template.layout.Single(d => d.content == "Acme Widgets");
            // Renders again and measures the name's second word as yMax minus yMin from its -bbox
            // box.
            Func<double> height = () =>
            {
                var box = Regex.Match(PdfText(maker.generatePDF(template).ToArray(), "-bbox"), "yMin=\"([0-9.]+)\" xMax=\"[0-9.]+\" yMax=\"([0-9.]+)\">Widgets<");
                return double.Parse(box.Groups[2].Value, CultureInfo.InvariantCulture) - double.Parse(box.Groups[1].Value, CultureInfo.InvariantCulture);
            };
            var bold = height();
            name.fontWeight = "normal";
            // The heights must agree to one decimal place.
            Assert.Equal(height(), bold, 1);
            // The weight is put back so that the packed file below uses the layout as it was
            // applied.
            name.fontWeight = "bold";

            using (var zip = ZipFile.OpenRead(maker.MakeEzf(template)))
            {
                var xml = Path.GetTempFileName();
                zip.GetEntry("mappings.xml").ExtractToFile(xml, true);
                var settings = PDFTemplateSettings.Load(xml);
                File.Delete(xml);
                // Only elements with a non-empty mapping become positions in mappings.xml.
                var mapped = template.layout.Where(d => d.mapping != "").ToList();
                Assert.Equal("DejaVuSans", settings.Font);
                // The keys must come in layout order, not merely as the same set.
                Assert.Equal(mapped.Select(d => d.mapping), settings.Positions.Keys);
                foreach (var d in mapped)
                {
                    var r = settings.Positions[d.mapping];
                    Assert.Equal(new double[] { d.left.Value, d.top.Value, d.width.Value, d.height.Value }, new[] { r.X, r.Y, r.Width, r.Height });
                    // A right alignment maps to 2, and every other value must map to 0.
                    Assert.Equal(d.textAlign == "right" ? 2 : 0, (int)r.TextAlign);
                }

                // Flattening turns the text into outlines, so the packed PDF holds none to extract.
                var pdf = ReadAll(zip, "layout.pdf");
                Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(pdf, 0, 4));
                Assert.DoesNotContain("Acme Widgets", PdfText(pdf));
                // The first four bytes of the PNG signature.
                Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, ReadAll(zip, "layout.png").Take(4));
            }
            // Removes the output folder and everything made in it during the test.
            Directory.Delete(maker.DestinationPath, true);
        }

        /// <summary>
        /// Reads one zip entry into memory; for a missing entry GetEntry returns null and the call
        /// fails.
        /// </summary>
        static byte[] ReadAll(ZipArchive zip, string name)
        {
            using (var s = zip.GetEntry(name).Open())
            using (var ms = new MemoryStream())
            {
                s.CopyTo(ms);
                return ms.ToArray();
            }
        }

        [Fact]
        public void SaveAndFetch_RoundTripTheCatalogueWithItsPreviews()
        {
            var templates = FactoryTemplateLoader.Fetch(Catalogue).ToList();
            // Each preview must start with the PNG signature.
            Assert.All(templates, t => Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, t.PreviewImage.Take(4)));
            var again = FactoryTemplateLoader.Fetch(FactoryTemplateLoader.Save(templates));
            // Joins every field of a template into one string, so a single comparison covers name,
            // layout, keywords and preview, in catalogue order.
            Func<FactoryTemplate, string> whole = t => t.Name + t.JSON + string.Join(",", t.Keywords) + Convert.ToBase64String(t.PreviewImage);
            Assert.Equal(templates.Select(whole), again.Select(whole));
        }
    }
}
