using Newtonsoft.Json.Linq;

using System.Collections.Generic;
using System.Configuration;
using System.Net.Http;
using System.Threading.Tasks;

namespace TeltaVel.Classes
{
    /// <summary>
    /// The publisher's licence server.
    /// </summary>
    public static class WebAPI
    {
        /// <summary>
        /// The appSettings key LicenceServerUrl of the program's config, else the publisher's server.
        /// </summary>
        internal static string LicenceServerUrl =
            ConfigurationManager.AppSettings["LicenceServerUrl"] ?? "https://www.invoicing.example/api/licence";

        /// <summary>
        /// Posts the serial and this machine's UUID. The server answers {"valid": true} for a full
        /// licence, {"valid": false} for a demo one, and an error status when it refuses the serial,
        /// which throws LicenceErrorException. Network errors are thrown as they are.
        /// </summary>
        public static async Task<bool> ValidateSerial(string serial, string uuid)
        {
            using (var client = new HttpClient())
            {
                var form = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "serial", serial ?? "" },
                    { "uuid", uuid ?? "" }
                });
                var response = await client.PostAsync(LicenceServerUrl, form);
                var body = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    throw new LicenceErrorException(body);
                }
                return (bool)JObject.Parse(body)["valid"];
            }
        }
    }
}
