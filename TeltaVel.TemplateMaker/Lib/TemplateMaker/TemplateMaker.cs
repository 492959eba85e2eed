/*
 * Builds one archive file from a layout. It draws the layout as an A4 PDF with PDFjet, writes the
 * mapped field positions as XML, and renders page one to a PNG through Ghostscript. It then passes
 * the PDF through Ghostscript's pdfwrite device and zips mappings.xml, layout.pdf and layout.png
 * into DestinationPath. MakeEzf runs these steps in order, and the PNG is made from the PDFjet
 * output before that rewrite. Fonts are looked up in FontPath by the layout's family name, and
 * FallbackFont is set as each text box's fallback. The Ghostscript steps load gsdll32.dll from the
 * application base directory and receive their results through a pipe rather than an output file.
 */
using Ghostscript.NET.Processor;
using PDFjet.NET;
using PdfLib;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml.Serialization;


namespace TeltaVel.Lib.TemplateMaker
{
    public class TemplateMaker
    {
        public string DestinationPath { get; set; }

        public string DestinationFilename { get; set; }

        public string FontPath { get; set; }

        public string DefaultFont { get; set; }

        public string FallbackFont { get; set; }


        /// <summary>
        /// Defaults: the system temp directory, and a file name from the current tick count, so
        /// instances created at different moments get different names. The font paths are relative,
        /// so they resolve against the current working directory, not the application directory.
        /// </summary>
        public TemplateMaker()
        {
            DestinationPath = Path.GetTempPath();
            DestinationFilename = DateTime.Now.Ticks + ".ezf";
            FontPath = @"./Templates/Fonts";
            FallbackFont = @"./Templates/Fonts/FontAwesome.ttf";
        }

        /// <summary>
        /// Returns the full path of the written archive; FileMode.Create overwrites any file
        /// already there. The zip is built in memory and copied to disk only after the ZipArchive
        /// is disposed, because disposing writes the archive's central directory. The leaveOpen
        /// value true keeps archiveStream usable for that copy.
        /// </summary>
        public string MakeEzf( FactureTemplate t)
        {
            var pdfBytes = generatePDF(t);
            var xml = generateXML(t);

           // generatePNG copies pdfBytes with WriteTo, which writes the whole buffer whatever its
           // Position, so the same stream can then be passed on for flattening.
           var png = generatePNG(pdfBytes);
            // If the Ghostscript rewrite fails, generatePDFFlat returns its input, so the
            // unflattened PDFjet bytes are stored instead.
            pdfBytes = generatePDFFlat( pdfBytes);
           if (!Directory.Exists(DestinationPath))
           {
               Directory.CreateDirectory(DestinationPath);
           }
            
            var fileName = Path.Combine(DestinationPath, DestinationFilename);
            using (var archiveStream = new MemoryStream())
            {

                using (var archive = new ZipArchive(archiveStream, ZipArchiveMode.Create, true))
                {

                    var xmlEntry = archive.CreateEntry("mappings.xml");

                    // StreamWriter defaults to UTF-8 without a byte order mark, which matches the
                    // utf-8 encoding named in the XML declaration.
                    using (var fs = xmlEntry.Open())
                    {
                        using (var writer = new StreamWriter(fs))
                        {
                            writer.Write(xml);
                        }
                    }

                    var pdfEntry = archive.CreateEntry("layout.pdf");
                    using(var fs = pdfEntry.Open())
                    {
                        pdfBytes.WriteTo(fs);
                    }
                    var pngEntry = archive.CreateEntry("layout.png");
                    using (var fs = pngEntry.Open())
                    {
                        png.WriteTo(fs);
                    }

                }
              
                using (var fileStream = new FileStream(fileName, FileMode.Create))
                {
                    // Building the archive left the position at the end, so it must be rewound or
                    // CopyTo would copy nothing.
                    archiveStream.Seek(0, SeekOrigin.Begin);
                    archiveStream.CopyTo(fileStream);
                }
                
            }

            return fileName;
        }

        /// <summary>
        /// Renders page 1 of the PDF to a 24-bit colour PNG at 90 dpi on an A4 page size and
        /// returns the image bytes. On any exception the message is printed and the empty stream
        /// created first is returned.
        /// </summary>
        public MemoryStream generatePNG(MemoryStream pdf)
        {
            
            MemoryStream ms = new MemoryStream();
            // The PDF is written to a temp path ending in .png; both temp files go at the end.
            var tempPath = Path.GetTempFileName();
            var inputPdfPath = tempPath + ".png";
            var versionInfo = new Ghostscript.NET.GhostscriptVersionInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"./gsdll32.dll"));
            using (FileStream fileStream = new FileStream(inputPdfPath, FileMode.Create))
            {
                pdf.WriteTo(fileStream);
            }

            using (var processor = new GhostscriptProcessor(versionInfo))
            {
              

                GhostscriptPipedOutput pipedOutput = new Ghostscript.NET.GhostscriptPipedOutput();

                // The pipe is named for Ghostscript as %handle% followed by the client handle in
                // hex: a ClientHandle of "1234" gives "%handle%4D2".
                String outputFile = "%handle%" + int.Parse(pipedOutput.ClientHandle).ToString("X2");

                List<string> switches = new List<string>();
                switches.Add("-empty");
                switches.Add("-dQUIET");
                // -dSAFER restricts file operations started from inside the document. -dBATCH and
                // -dNOPAUSE make Ghostscript exit after the file without waiting between pages.
                switches.Add("-dSAFER");
                switches.Add("-dBATCH");
                switches.Add("-dNOPAUSE");
                switches.Add("-dNOPROMPT");
                // First and last page are both 1, so only the first page of a multi-page PDF
                // becomes the preview.
                switches.Add("-dFirstPage=1");
                switches.Add("-dLastPage=1");
                switches.Add("-sPAPERSIZE=a4");
                switches.Add("-r90");
                switches.Add("-sDEVICE=png16m");
                switches.Add("-sOutputFile=" + outputFile);
                switches.Add(inputPdfPath);
                try
                {
                    processor.Process(switches.ToArray());
                    // Data is read here, before the pipe is disposed in finally.
                    ms = new MemoryStream(pipedOutput.Data);

                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
                finally
                {
                    pipedOutput.Dispose();
                    File.Delete(inputPdfPath);
                    File.Delete(tempPath);
                }
            }
            return ms;
        }


        /// <summary>
        /// Rewrites the PDF through Ghostscript's pdfwrite device with prepress settings.
        /// -dNoOutputFonts makes text into drawn outlines, so the result needs no embedded fonts.
        /// It uses the same temp-file and pipe scheme as generatePNG, and on failure it returns the
        /// original stream unchanged.
        /// </summary>
        private MemoryStream generatePDFFlat(MemoryStream pdf)
        {

            var tempPath = Path.GetTempFileName();
            var inputPdfPath = tempPath + ".pdf";
            var versionInfo = new Ghostscript.NET.GhostscriptVersionInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"./gsdll32.dll"));
            using (FileStream fileStream = new FileStream(inputPdfPath, FileMode.Create))
            {
                pdf.WriteTo(fileStream);
            }

            using (var processor = new GhostscriptProcessor(versionInfo))
            {
                GhostscriptPipedOutput pipedOutput = new Ghostscript.NET.GhostscriptPipedOutput();

                String outputFile = "%handle%" + int.Parse(pipedOutput.ClientHandle).ToString("X2");

                List<string> switches = new List<string>();
                switches.Add("-empty");
                switches.Add("-dQUIET");
                switches.Add("-dSAFER");
                switches.Add("-dBATCH");
                switches.Add("-dNOPAUSE");
                switches.Add("-dNoOutputFonts");
                switches.Add("-dNOPROMPT");
                switches.Add("-dPDFSETTINGS=/prepress");
                switches.Add("-sDEVICE=pdfwrite");
                switches.Add("-sOutputFile=" + outputFile);
                switches.Add(inputPdfPath);
                try
                {
                    processor.Process(switches.ToArray());
                    // Only the local parameter is replaced; the caller's stream object is left as
                    // it was.
                    pdf = new MemoryStream(pipedOutput.Data);

                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
                finally
                {
                    pipedOutput.Dispose();
                    File.Delete(inputPdfPath);
                    File.Delete(tempPath);
                }
            }
            return pdf;
        }


        /// <summary>
        /// Does the same pdfwrite rewrite by starting a "gs" executable found on the search path,
        /// waiting for it to exit and reading its output file back into memory. Process.Start can
        /// return null, which skips the wait.
        /// </summary>
        private MemoryStream generatePDFFlatGS(MemoryStream pdf)
        {

            var inputPdfPath = Path.GetTempFileName() + ".pdf";
            var outPath = Path.GetTempFileName() + ".png";
            using (FileStream fileStream = new FileStream(inputPdfPath, FileMode.Create))
            {
                pdf.WriteTo(fileStream);
            }


            // -o sets the output file and also implies -dBATCH and -dNOPAUSE.
            var command = string.Format("-o \"{0}\" -sDEVICE=pdfwrite -dNoOutputFonts -dPDFSETTINGS=/prepress \"{1}\"", outPath, inputPdfPath);
            var proc = Process.Start("gs", command);
            proc?.WaitForExit();


            MemoryStream png = new MemoryStream();
            using (FileStream fs = File.OpenRead(outPath))
            {
                fs.CopyTo(png);
            }

            File.Delete(outPath);
            File.Delete(inputPdfPath);
            return png;
        }


        /// <summary>
        /// Collects into PDFTemplateSettings, keyed by mapping name, the box, alignment, font size
        /// and weight of each element whose mapping is not empty, then serializes the settings to
        /// XML. Elements without a mapping are left out. t.layout must not be null, and each mapped
        /// element needs a textAlign, because getAlignFromString calls Equals on it.
        /// </summary>
        public string generateXML(FactureTemplate t)
        {
            PDFTemplateSettings settings = new PDFTemplateSettings();
            settings.Font = t.fontFamily;
            settings.Positions = new SerializableDictionary<string, Rectangle>();
            // K writes "Z" for a UTC time, giving an ISO 8601 timestamp to the second.
            settings.TimeStamp = DateTime.UtcNow.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss''K");
            foreach (FactureTemplateElementDesign d in t.layout)
            {
                 if (!string.IsNullOrEmpty(d.mapping))
                {
                    var p = new Rectangle()
                    {
                            Height = d.height ?? 0,
                            Width = d.width ?? 0,
                            X = d.left ?? 0,
                            Y = d.top ?? 0,
                            TextAlign = getAlignFromString(d.textAlign)

                    };
                    settings.Positions.Add(d.mapping,p);

                    // A font size is recorded only when the layout has a page-level size; the
                    // element's own size then wins. With a page size of 10, an element with no
                    // size gets 10 and one with 14 gets 14. With no page size, nothing is
                    // recorded.
                    if (t.fontSize != null)
                    {
                        p.fontSize = d.fontSize ?? t.fontSize.GetValueOrDefault();
                        
                    }
                    p.fontWeight = d.fontWeight;

                }
            }
           
            var stringwriter = new Utf8StringWriter();
            XmlSerializer serializer = new XmlSerializer(settings.GetType());

            serializer.Serialize(stringwriter, settings);
           
              return stringwriter.ToString();

        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "Center" gives Left; any value other than
        /// "center" or "right" gives Left.
        /// </summary>
        private Rectangle.Align getAlignFromString(string s)
        {
            if (s.Equals("center"))
                return Rectangle.Align.Center;
            else
                if (s.Equals("right"))
                return Rectangle.Align.Right;
            return Rectangle.Align.Left;
        }

        /// <summary>
        /// Resolves a font name to an absolute path of &lt;name&gt;.ttf inside FontPath. It throws
        /// ArgumentException if that path lands outside the folder, for example a name like "../x".
        /// A separator is appended before the prefix test, so a sibling folder such as Fonts2 does
        /// not count as inside Fonts. The comparison ignores case.
        /// </summary>
        private string getFont(string font)
        {
            // An empty or null FontPath means the current directory.
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(FontPath) ? "." : FontPath);
            var fullPath = Path.GetFullPath(Path.Combine(basePath, font + ".ttf"));
            var baseWithSeparator = basePath.EndsWith(Path.DirectorySeparatorChar.ToString())
                ? basePath
                : basePath + Path.DirectorySeparatorChar;
            if (!fullPath.StartsWith(baseWithSeparator, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("The font must be located in the font folder.", "font");
            return fullPath;
        }

        /// <summary>
        /// Case-insensitive counterpart of getAlignFromString that returns PDFjet alignment
        /// constants; any other word gives LEFT.
        /// </summary>
        private int getAlignment(string s)
        {
            if (s.Equals("center", StringComparison.InvariantCultureIgnoreCase))
                return PDFjet.NET.Align.CENTER;
            if (s.Equals("right", StringComparison.InvariantCultureIgnoreCase))
                return PDFjet.NET.Align.RIGHT;
            return PDFjet.NET.Align.LEFT;

        }



        /// <summary>
        /// Draws each layout element, in array order, onto one A4 page of a PDF/A-1b document, so
        /// later elements paint over earlier ones. It returns the stream that holds the finished
        /// PDF, with its position left at the end. The page is landscape only for the exact string
        /// "landscape", and orientation must not be null.
        /// </summary>
        public MemoryStream generatePDF(FactureTemplate t)
        {
            // PDFsharp takes its font resolver only before its first font, so it is set here too
            // for the program's own PDFs drawn later in the same process.
            FontResolver.Register();
            var ms = new MemoryStream();
            PDF pdf = new PDF(ms, PDFjet.NET.Compliance.PDF_A_1B);
            PDFjet.NET.Page page = t.orientation.Equals("landscape") ? new PDFjet.NET.Page(
                            pdf,
                            PDFjet.NET.A4.LANDSCAPE) :
                       new PDFjet.NET.Page(
                            pdf,
                            PDFjet.NET.A4.PORTRAIT);

            // The fonts read their files whole, so each file is read into memory once and closed.
            var fontFile = File.ReadAllBytes(getFont(t.fontFamily));
            var stream = new MemoryStream(fontFile);
             var font = new PDFjet.NET.Font(pdf, stream, PDFjet.NET.CodePage.UNICODE, PDFjet.NET.Embed.YES);
             var fallBackfont = new PDFjet.NET.Font(pdf,
             new MemoryStream(File.ReadAllBytes(FallbackFont)));
             stream = new MemoryStream(fontFile);
             // The "bold" font is a second instance built from the same file bytes, not a separate
             // bold face.
             var fontBold = new PDFjet.NET.Font(pdf, stream, PDFjet.NET.CodePage.UNICODE, PDFjet.NET.Embed.YES);

            // 12 pt and single line spacing apply when the layout gives none.
            float fontSize = t.fontSize ?? 12;
            double lineSpacing = t.lineSpacing ?? 1;
            font.SetSize(fontSize);
            fontBold.SetSize(fontSize);

            foreach (FactureTemplateElementDesign d in t.layout)
            {
                // backgroundImage is either raw base64 or a data URL such as
                // "data:image/jpg;base64,AAAA". There pos points just past the comma, and pos2 to
                // pos3 spans the subtype with its semicolon, so imgType is "jpg;" and the type
                // becomes JPG. Any other subtype, including "jpeg;", keeps PNG. With no comma, pos
                // is 0 and the whole string is decoded as PNG.
                if (d.backgroundImage.Length > 0)
                {
                    int pos = d.backgroundImage.IndexOf(",", StringComparison.InvariantCulture) + 1;
                    int pos2 = d.backgroundImage.IndexOf("/", StringComparison.InvariantCulture) + 1;
                    int pos3 = d.backgroundImage.IndexOf(";", StringComparison.InvariantCulture) + 1;
                    int pos4 = d.backgroundImage.Length;
                    if (pos < 0 || pos2 < 0 || pos3 < 0 || pos4 < 0)
                        continue;
                    var content = d.backgroundImage;
                    int type = PDFjet.NET.ImageType.PNG;
                    if (pos > 0)
                    {
                        content = d.backgroundImage.Substring(pos, pos4-pos);
                        var imgType = d.backgroundImage.Substring(pos2, pos3 - pos2);
                        if (imgType.Equals("jpg;"))
                            type = PDFjet.NET.ImageType.JPG;
                        if (imgType.Equals("bmp;"))
                            type = PDFjet.NET.ImageType.BMP;
                    }
                    try
                    {
                        var msImage = new MemoryStream(Convert.FromBase64String(content));


                        var image = new PDFjet.NET.Image(pdf, msImage, type);
                        var w = image.GetWidth();
                        var h = image.GetHeight();
                        // The image is scaled evenly by the smaller ratio so it fits inside the
                        // box. A 200x100 image in a 100x100 box gives ratios 0.5 and 1, so it is
                        // scaled by 0.5. A missing width or height counts as 0 in the minimum.
                        float? scaleX =d.width!=null?(float?)d.width.GetValueOrDefault()/w: null;
                        float? scaleY = d.height != null ? (float?)d.height.GetValueOrDefault() / h : null;
                        var min = Math.Min(scaleX.GetValueOrDefault(), scaleY.GetValueOrDefault());
                        image.ScaleBy(min);
                        image.SetPosition(d.left.GetValueOrDefault(), d.top.GetValueOrDefault());
                        image.DrawOn(page);
                    }
                    catch (Exception e)
                    {
                        // An invalid base64 string or image is printed and skipped, and the
                        // element's text or boxes are still handled below.
                        Console.WriteLine(e);
                    }
                }
                // Text is drawn only for elements with no mapping; a mapped element with content
                // draws nothing here and appears only in generateXML's output. The box branch
                // below runs only when content is empty, so an element with text gets no fill or
                // border.
                if (!string.IsNullOrEmpty(d.content))
                {
                    if (string.IsNullOrWhiteSpace(d.mapping))
                    {
                        // Only "<br>" and "&nbsp;" are converted; any other markup is drawn as
                        // literal text.
                        var html = d.getContent.Replace("&nbsp;", " ");
                        var textBox = new PDFjet.NET.TextBox(font, html);
                        // This sets the size on the shared fonts, so it carries to later elements
                        // that use the same font objects.
                        font.SetSize(d.fontSize ?? fontSize);
                        fontBold.SetSize(d.fontSize ?? fontSize);
                        textBox.SetBrushColor(d.getFontColor);

                        textBox.SetSpacing(lineSpacing);
                        // A missing width or position becomes 0; no height is set on the text box.
                        textBox.SetWidth(d.width.GetValueOrDefault());
                        textBox.SetPosition(d.left.GetValueOrDefault(), d.top.GetValueOrDefault());
                        textBox.SetFallbackFont(fallBackfont);
                        textBox.SetTextAlignment(getAlignment(d.textAlign));
                        if (d.fontWeight != null && d.fontWeight.Equals("bold", StringComparison.InvariantCultureIgnoreCase))
                        {
                            textBox.SetFont(fontBold);
                        }
                        // Zero margin and no borders make the text start exactly at the element's
                        // left and top, with no frame.
                        textBox.SetMargin(0);
                        textBox.SetBorder(Border.LEFT, false);
                        textBox.SetBorder(Border.RIGHT, false);
                        textBox.SetBorder(Border.TOP, false);
                        textBox.SetBorder(Border.BOTTOM, false);

                        textBox.DrawOn(page);

                    }
                }
                else
                {

                    // Each colour getter parses the string again on every read. The fill is drawn
                    // before the border, so the outline stays on top.
                    if (d.getBackgroundColor > -1)
                    {
                        var box = new Box();
                        box.SetPosition(d.left.GetValueOrDefault(), d.top.GetValueOrDefault());
                        box.SetSize(d.width.GetValueOrDefault(), d.height.GetValueOrDefault());
                        box.SetColor(d.getBackgroundColor);
                        box.SetFillShape(true);
                        box.DrawOn(page);
                    }
                    if (d.getBorderColor > -1)
                    {
                        var box = new Box();
                        box.SetPosition(d.left.GetValueOrDefault(), d.top.GetValueOrDefault());
                        box.SetSize(d.width.GetValueOrDefault(), d.height.GetValueOrDefault());
                        // A missing borderWidth gives a line width of 0.
                        box.SetLineWidth(d.borderWidth.GetValueOrDefault());
                        box.SetColor(d.getBorderColor);
                        box.SetFillShape(false);
                        box.DrawOn(page);
                    }
                }
                
            }
            
            // Flush completes the PDF into ms; nothing is written to disk here.
            pdf.Flush();
            ms.Flush();
          
            return ms;
        }
    }

    /// <summary>
    /// Reports UTF-8 as its encoding, so XmlSerializer writes encoding="utf-8" in the declaration
    /// instead of StringWriter's default utf-16.
    /// </summary>
    public class Utf8StringWriter: StringWriter
  {
   public override Encoding Encoding
    {
    get { return Encoding.UTF8; }
    }
  }
}
