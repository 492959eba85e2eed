// Stand-in for the PDFjet.NET package (not served here): the members TeltaVel's template maker
// calls, drawing with PDFsharp. Coordinates are points from the top left of the page.
using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace PDFjet.NET
{
    public static class Compliance
    {
        public const int PDF_A_1B = 1;
    }

    public static class CodePage
    {
        public const int UNICODE = 1;
    }

    public static class Embed
    {
        public const bool YES = true;
    }

    public static class Align
    {
        public const int LEFT = 0;
        public const int CENTER = 1;
        public const int RIGHT = 2;
    }

    public static class Border
    {
        public const int LEFT = 0;
        public const int RIGHT = 1;
        public const int TOP = 2;
        public const int BOTTOM = 3;
    }

    public static class ImageType
    {
        public const int PNG = 0;
        public const int JPG = 1;
        public const int BMP = 2;
    }

    public static class A4
    {
        public static readonly float[] PORTRAIT = { 595f, 842f };
        public static readonly float[] LANDSCAPE = { 842f, 595f };
    }

    /// <summary>
    /// A document written to the stream by Flush. The compliance asked for is not enforced:
    /// PDFsharp's PDF/A mode also demands a tagged structure that this drawing does not make.
    /// </summary>
    public class PDF
    {
        readonly Stream stream;
        internal readonly PdfDocument Document = new PdfDocument();
        internal readonly List<XGraphics> Graphics = new List<XGraphics>();

        public PDF(Stream stream, int compliance)
        {
            this.stream = stream;
        }

        public void Flush()
        {
            foreach (var g in Graphics)
                g.Dispose();
            Graphics.Clear();
            Document.Save(stream, false);
        }
    }

    public class Page
    {
        internal readonly XGraphics Graphics;

        public Page(PDF pdf, float[] size)
        {
            var page = pdf.Document.AddPage();
            page.Width = XUnit.FromPoint(size[0]);
            page.Height = XUnit.FromPoint(size[1]);
            Graphics = XGraphics.FromPdfPage(page);
            pdf.Graphics.Add(Graphics);
        }
    }

    /// <summary>A TrueType font read from a stream, embedded as Unicode; no font resolver is needed.</summary>
    public class Font
    {
        readonly XGlyphTypeface typeface;
        double size = 12;

        public Font(PDF pdf, Stream stream) : this(pdf, stream, CodePage.UNICODE, Embed.YES)
        {
        }

        public Font(PDF pdf, Stream stream, int codePage, bool embed)
        {
            var bytes = new MemoryStream();
            stream.CopyTo(bytes);
            typeface = new XGlyphTypeface(XFontSource.GetOrCreateFrom(bytes.ToArray()));
        }

        public void SetSize(double size)
        {
            this.size = size;
        }

        internal XFont XFont => new XFont(typeface, size, new XPdfFontOptions(PdfFontEncoding.Unicode), null);
    }

    /// <summary>
    /// Text wrapped in its width, one line per line of text at least. Characters of the private
    /// use area (the icons of FontAwesome) are drawn with the fallback font.
    /// </summary>
    public class TextBox
    {
        Font font, fallback;
        readonly string text;
        int color, align = Align.LEFT;
        double spacing = 1, width = 300, x, y, margin;
        readonly bool[] borders = { true, true, true, true };

        public TextBox(Font font, string text)
        {
            this.font = font;
            this.text = text;
        }

        public void SetBrushColor(int rgb) => color = rgb;

        /// <summary>The line height is the font's line height times the spacing.</summary>
        public void SetSpacing(double spacing) => this.spacing = spacing;

        public void SetWidth(double width) => this.width = width;

        public void SetPosition(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public void SetFallbackFont(Font font) => fallback = font;

        public void SetTextAlignment(int align) => this.align = align;

        public void SetFont(Font font) => this.font = font;

        public void SetMargin(double margin) => this.margin = margin;

        public void SetBorder(int border, bool visible) => borders[border] = visible;

        public void DrawOn(Page page)
        {
            var g = page.Graphics;
            var main = font.XFont;
            var other = fallback?.XFont ?? main;
            var brush = new XSolidBrush(ToColor(color));
            double lineHeight = main.GetHeight() * spacing, inner = width - 2 * margin, top = y + margin;
            foreach (var line in Wrap(g, main, other, inner))
            {
                double lineWidth = 0;
                foreach (var run in line)
                    lineWidth += run.Width;
                double left = x + margin + (align == Align.CENTER ? (inner - lineWidth) / 2 : align == Align.RIGHT ? inner - lineWidth : 0);
                foreach (var run in line)
                {
                    g.DrawString(run.Text, run.Font, brush, left, top, XStringFormats.TopLeft);
                    left += run.Width;
                }
                top += lineHeight;
            }
            double bottom = top + margin;
            var pen = new XPen(ToColor(color), 0.5);
            if (borders[Border.LEFT]) g.DrawLine(pen, x, y, x, bottom);
            if (borders[Border.RIGHT]) g.DrawLine(pen, x + width, y, x + width, bottom);
            if (borders[Border.TOP]) g.DrawLine(pen, x, y, x + width, y);
            if (borders[Border.BOTTOM]) g.DrawLine(pen, x, bottom, x + width, bottom);
        }

        class Run
        {
            public string Text;
            public XFont Font;
            public double Width;
        }

        /// <summary>Breaks each line of the text at spaces into lines no wider than the width.</summary>
        List<List<Run>> Wrap(XGraphics g, XFont main, XFont other, double max)
        {
            var lines = new List<List<Run>>();
            foreach (var paragraph in text.Replace("\r\n", "\n").Split('\n'))
            {
                var line = new List<Run>();
                double used = 0;
                foreach (var word in paragraph.Split(' '))
                {
                    var runs = Runs(g, main, other, line.Count > 0 ? " " + word : word);
                    double w = 0;
                    foreach (var r in runs)
                        w += r.Width;
                    if (line.Count > 0 && used + w > max)
                    {
                        lines.Add(line);
                        line = new List<Run>();
                        used = 0;
                        runs = Runs(g, main, other, word);
                        w = 0;
                        foreach (var r in runs)
                            w += r.Width;
                    }
                    line.AddRange(runs);
                    used += w;
                }
                lines.Add(line);
            }
            return lines;
        }

        static List<Run> Runs(XGraphics g, XFont main, XFont other, string s)
        {
            var runs = new List<Run>();
            int start = 0;
            for (int i = 1; i <= s.Length; i++)
            {
                if (i < s.Length && IsIcon(s[i]) == IsIcon(s[start]))
                    continue;
                var f = IsIcon(s[start]) ? other : main;
                var part = s.Substring(start, i - start);
                runs.Add(new Run { Text = part, Font = f, Width = g.MeasureString(part, f).Width });
                start = i;
            }
            return runs;
        }

        /// <summary>
        /// Only private-use characters go to the fallback font here, unlike PDFjet, which switches
        /// to the fallback font for any character the main font lacks.
        /// </summary>
        static bool IsIcon(char c) => c >= '\uE000' && c <= '\uF8FF';

        internal static XColor ToColor(int rgb) => XColor.FromArgb((rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF);
    }

    /// <summary>An image in its pixel size, one pixel a point, until scaled.</summary>
    public class Image
    {
        readonly XImage image;
        double scale = 1, x, y;

        /// <summary>
        /// imageType is ignored and PDFsharp detects the format from the stream's own bytes, unlike
        /// PDFjet, which decodes the stream as the type it is given.
        /// </summary>
        public Image(PDF pdf, Stream stream, int imageType)
        {
            image = XImage.FromStream(stream);
        }

        public float GetWidth() => (float)(image.PixelWidth * scale);

        public float GetHeight() => (float)(image.PixelHeight * scale);

        public void ScaleBy(double factor) => scale *= factor;

        public void SetPosition(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public void DrawOn(Page page) => page.Graphics.DrawImage(image, x, y, GetWidth(), GetHeight());
    }

    /// <summary>A rectangle, filled or outlined.</summary>
    public class Box
    {
        double x, y, width, height, lineWidth = 0.3;
        int color;
        bool fill;

        public void SetPosition(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public void SetSize(double width, double height)
        {
            this.width = width;
            this.height = height;
        }

        public void SetColor(int rgb) => color = rgb;

        public void SetFillShape(bool fill) => this.fill = fill;

        public void SetLineWidth(double width) => lineWidth = width;

        public void DrawOn(Page page)
        {
            if (fill)
                page.Graphics.DrawRectangle(new XSolidBrush(TextBox.ToColor(color)), x, y, width, height);
            else
                page.Graphics.DrawRectangle(new XPen(TextBox.ToColor(color), lineWidth), x, y, width, height);
        }
    }
}
