// PdfLib: the template maker's own PDF library, not served, so written here for TeltaVel.
using System.Xml.Serialization;
using PdfSharp.Drawing;

namespace PdfLib
{
    /// <summary>
    /// Where and how one field is drawn, in points from the top left of the page.
    /// </summary>
    public class Rectangle
    {
        public double X { get; set; }

        public double Y { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public Align TextAlign { get; set; }

        public double fontSize { get; set; }

        public string fontWeight { get; set; }

        public string fontColor { get; set; }

        /// <summary>
        /// Left, Center, Right as 0, 1, 2: the order of XStringAlignment (Near, Center, Far), to
        /// which it converts, and of XParagraphAlignment after its Default.
        /// </summary>
        public struct Align
        {
            public static readonly Align Left = new Align { Value = 0 };
            public static readonly Align Center = new Align { Value = 1 };
            public static readonly Align Right = new Align { Value = 2 };

            [XmlText]
            public int Value { get; set; }

            public static explicit operator int(Align a) => a.Value;

            public static implicit operator XStringAlignment(Align a) => (XStringAlignment)a.Value;

            public static bool operator ==(Align a, Align b) => a.Value == b.Value;

            public static bool operator !=(Align a, Align b) => a.Value != b.Value;

            public override bool Equals(object o) => o is Align a && a.Value == Value;

            public override int GetHashCode() => Value;
        }
    }
}
