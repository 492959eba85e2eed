using PdfLib;
using ServiceStack.Text;

using System;
using System.Collections.Generic;
using TeltaVel.Lib.TemplateMaker;

namespace TeltaVel.Server.TemplateMaker
{
    public class FactoryTemplate
    {
        public byte[] PreviewImage { get; set; }

         public string Name { get; set; }

         public string JSON { get; set; }

         public string[] Keywords { get; set; }

        /// <summary>
        /// Fills the %%NAME%%-style placeholders in the layout JSON with company details and parses
        /// the result. The logo goes in as base64, or empty when there is none. Values go inside JSON
        /// strings, so their backslashes and quotes are escaped.
        /// </summary>
        public static FactureTemplate ApplyCompanyInfo(string  json, MyCompanyInfoModel company)
        {
              Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("NAME", company.Name);
            dic.Add("TVA", company.TVA);
            dic.Add("ADDRESS", company.Address);
           dic.Add("TELEPHONE", company.Telephone);
            dic.Add("FAX", company.Fax);
            dic.Add("EMAIL", company.Email);
           dic.Add("WEBSITE", company.Website);
            dic.Add("IBAN", company.IBAN);
            dic.Add("BIC", company.BIC);
            if (company.Image != null)
            {
                dic.Add("LOGO", Convert.ToBase64String(company.Image));
            }
            else
                dic.Add("LOGO", "");

            foreach (var key in new List<string>(dic.Keys))
                dic[key] = dic[key]?.Replace("\\", "\\\\").Replace("\"", "\\\"");
             json = FactureTemplate.ReplaceVars(dic, json);
            return FactureTemplate.ReadJson(json);
        }
    }
}
