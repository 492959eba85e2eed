/*
 * Converts between an XML string and a list of FactoryTemplate objects with XmlSerializer, in both
 * directions. Fetch turns the text into UTF-8 bytes and reads them through an XmlReader. Save
 * writes indented XML with no declaration into a string. Null input gives an empty list or an
 * empty string rather than an error. Any serializer failure is rethrown wrapped in a general
 * exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using TeltaVel.Server.TemplateMaker;

namespace TeltaVel.Lib.TemplateMaker
{
    public class FactoryTemplateLoader
    {
        public static IList<FactoryTemplate> Fetch(string xml)
        {
            if (xml == null)
            {
                return new List<FactoryTemplate>();
            }
            try
            {
                var serializer = new XmlSerializer(typeof(List<FactoryTemplate>));

                using (var reader = XmlReader.Create(new MemoryStream(Encoding.UTF8.GetBytes(xml))))
                {
                    return (serializer.Deserialize(reader) as List<FactoryTemplate>);
                }
            }
            catch (Exception ex)
            {
                // Every failure carries this same message, so the real cause is found only in
                // InnerException.
                throw new Exception("An error occurred", ex);
            }
        }

        public static string Save(List<FactoryTemplate> templates)
        {
            if (templates == null)
            {
                return string.Empty;
            }
            try
            {
                var serializer = new XmlSerializer(typeof(List<FactoryTemplate>));
                var settings = new XmlWriterSettings() { OmitXmlDeclaration = true, Indent = true, Encoding = System.Text.Encoding.UTF8 };
                var sw = new StringWriter();
                using (var writer = XmlWriter.Create(sw, settings))
                {
                    serializer.Serialize(writer, templates);
                    return sw.ToString();
                }
            }
            catch (Exception Ex)
            {
                throw new Exception("An error occurred", Ex);
            }
        }

    }
}
