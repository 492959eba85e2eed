// PdfLib: the template maker's own PDF library, not served, so written here for TeltaVel.
using System.IO;
using System.Xml.Serialization;

namespace PdfLib
{
    /// <summary>
    /// The field map of a template (mappings.xml): the font and one rectangle per mapped field.
    /// </summary>
    public class PDFTemplateSettings
    {
        public string Font { get; set; }

        public SerializableDictionary<string, Rectangle> Positions { get; set; }

        public string TimeStamp { get; set; }

        public int LineSpacing { get; set; }

        public static PDFTemplateSettings Load(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                return (PDFTemplateSettings)new XmlSerializer(typeof(PDFTemplateSettings)).Deserialize(stream);
            }
        }
    }
}
