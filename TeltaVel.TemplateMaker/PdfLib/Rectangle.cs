// PdfLib: the template maker's own PDF library, not served, so written here for TeltaVel.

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
        /// Left, Center, Right as 0, 1, 2: the order of XStringAlignment (Near, Center, Far) and of
        /// XParagraphAlignment after its Default.
        /// </summary>
        public enum Align
        {
            Left,
            Center,
            Right
        }
    }
}
