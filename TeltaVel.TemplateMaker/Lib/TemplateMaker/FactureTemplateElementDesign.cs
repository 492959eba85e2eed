/*
 * Describes one element of a layout: nullable position and size, colours written as "R,G,B" text,
 * font settings, content text and an optional mapping name. The get* properties turn these strings
 * into values the PDF drawing code uses. Colours become packed 0xRRGGBB integers, and content has
 * each <br> turned into a line break. The *CM properties read the nullable sizes through .Value,
 * so they throw when the matching size is unset.
 */
using System;

namespace TeltaVel.Lib.TemplateMaker
{
    public class FactureTemplateElementDesign
    {

        /// <summary>
        /// With factor 1 and 0 decimals, each *CM value is the pixel value as a double: width 120
        /// gives WidthCM 120.
        /// </summary>
        private const double cm2px = 1;
        private const int rounding = 0;
       

     public int? height { get; set; }

    public int? left { get; set; }

    public int? top { get; set; }

    public int? width { get; set; }

        public double HeightCM  { get  { return Math.Round(height.Value*cm2px, rounding); } }
        public double WidthCM { get { return Math.Round(width.Value * cm2px, rounding); } }
        public double LeftCM { get { return Math.Round(left.Value * cm2px, rounding); } }
        public double TopCM { get { return Math.Round(top.Value * cm2px, rounding); } }

        public string backgroundColor { get; set; }

        public string mapping { get; set; }

    public string backgroundImage { get; set; }
    public string borderColor { get; set; }

    public  int? borderWidth { get; set; }

    public string textAlign { get; set; }

    public float? fontSize { get; set; }

    public string fontWeight { get; set; }

    public string fontColor { get; set; }

    public string content { get; set; }
    public string fontFamily { get; set; }
        /// <summary>
        /// Sets mapping and backgroundImage to empty strings, so they are empty rather than null
        /// when the input leaves them out; the drawing code reads backgroundImage.Length directly.
        /// </summary>
        public FactureTemplateElementDesign()
    {
        mapping = "";
            backgroundImage = "";
    }


        /// <summary>
        /// Red goes in bits 16-23, green in bits 8-15 and blue in bits 0-7. For example, "255, 128,
        /// 0" gives 0 + (128&lt;&lt;8) + (255&lt;&lt;16) = 16744448 (0xFF8000). Null, or fewer than
        /// three comma parts, gives -1, which the drawing code treats as no fill. A part that is
        /// not an integer makes int.Parse throw.
        /// </summary>
        public int getBackgroundColor
        {
            get
            {
                if (backgroundColor == null)
                    return -1;
               string[] p = backgroundColor.Split(',');
                if (p.Length < 3)
                    return -1;
                int R = int.Parse(p[0].Trim());
                int G = int.Parse(p[1].Trim());
                int B = int.Parse(p[2].Trim());
                return B + (G << 8) + (R << 16 );
            }
        }

        /// <summary>
        /// Same packing and -1 rule as getBackgroundColor; -1 means no border box is drawn.
        /// </summary>
        public int getBorderColor
        {
            get
            {
                if (borderColor == null)
                    return -1;
                string[] p = this.borderColor.Split(',');
                if (p.Length<3)
                    return -1;
                int R = int.Parse(p[0].Trim());
               int G = int.Parse(p[1].Trim());
               int B = int.Parse(p[2].Trim());
               return B + (G << 8) + (R << 16);
            }
        }

        /// <summary>
        /// Each literal "&lt;br&gt;" becomes the platform newline; null content stays null.
        /// </summary>
        public string getContent
        {
            get
            {
                if (content == null)
                    return null;
                return content.Replace("<br>", System.Environment.NewLine);

            }
        }

        /// <summary>
        /// Unlike the other colours, a missing or short value gives 0, which packs to black, so
        /// text always gets a colour.
        /// </summary>
        public int getFontColor
        {
            get
            {
                if (fontColor == null)
                    return 0;
                string[] p = fontColor.Split(',');
                if (p.Length < 3)
                    return 0;
                int R = int.Parse(p[0].Trim());
                int G = int.Parse(p[1].Trim());
                int B = int.Parse(p[2].Trim());
                return B + (G << 8) + (R << 16);
            }
        }
    }
}
