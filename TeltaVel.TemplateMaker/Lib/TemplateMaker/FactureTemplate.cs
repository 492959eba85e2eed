/*
 * Holds a layout's page-level settings (font, size, line spacing, orientation, timestamp) and its
 * array of element designs, and converts it to and from JSON with ServiceStack.Text. ReplaceVars
 * fills %%KEY%% placeholders in raw text before parsing. It does this by plain string replacement,
 * one key at a time in the dictionary's enumeration order, so text a value brings in can be
 * matched by a later key.
 */
using ServiceStack.Text;
using System;
using System.Collections.Generic;

namespace TeltaVel.Lib.TemplateMaker
{
    public static class FactureTemplateExtensions
    {
        public static string WriteJson(this FactureTemplate f)
        {
            var serializer = new JsonSerializer<FactureTemplate>();
           return serializer.SerializeToString(f);
        
        }
    }


    public class FactureTemplate
   {

        public int TimeStamp
        {
            get; set;
        }
        public string fontFamily
        {
            get; set;
        }

        public float? fontSize { get; set; }

        public FactureTemplateElementDesign[] layout
        { get; set; }

        public double? lineSpacing
        {
            get; set;
        }
        public string orientation
        { get; set;
        }

        public static FactureTemplate ReadJson(string s)
        {
            var serializer = new JsonSerializer<FactureTemplate>();
          return  serializer.DeserializeFromString(s);
        }

        public static string ReplaceVars(IDictionary<string,string> dic, string content)
        {
            foreach( var kv in dic)
            {
                content = content.Replace("%%" + kv.Key + "%%", kv.Value);
            }
            return content;
        }

   }
}
