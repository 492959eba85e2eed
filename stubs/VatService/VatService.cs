// Stand-in for the EU VIES checkVat SOAP service (not reachable here), for tries on 127.0.0.1: it
// answers checkVat, calling a number valid when it is 8 to 12 digits, and discloses no name or
// address ("---"). Point the program's checkVatPortType endpoint at it (App.config).
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace VatService
{
    static class Program
    {
        const string Types = "urn:ec.europa.eu:taxud:vies:services:checkVat:types";

        static void Main(string[] args)
        {
            var prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8736/";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("VAT check stand-in on " + prefix);
            while (true)
            {
                var context = listener.GetContext();
                var request = XDocument.Load(context.Request.InputStream);
                string Field(string name) =>
                    request.Descendants(XName.Get(name, Types)).Select(e => e.Value.Trim()).FirstOrDefault() ?? "";
                var country = Field("countryCode");
                var number = Field("vatNumber");
                // Any country code, even empty or unknown, gets an ordinary answer here, while the
                // real service answers bad input with a SOAP fault.
                var valid = Regex.IsMatch(number, @"^\d{8,12}$");
                XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
                XNamespace t = Types;
                var answer = new XDocument(new XElement(soap + "Envelope",
                    new XElement(soap + "Body",
                        new XElement(t + "checkVatResponse",
                            new XElement(t + "countryCode", country),
                            new XElement(t + "vatNumber", number),
                            new XElement(t + "requestDate", DateTime.Today.ToString("yyyy-MM-dd")),
                            new XElement(t + "valid", valid ? "true" : "false"),
                            new XElement(t + "name", "---"),
                            new XElement(t + "address", "---")))));
                var bytes = Encoding.UTF8.GetBytes(answer.ToString(SaveOptions.DisableFormatting));
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }
    }
}
