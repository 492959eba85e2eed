// PdfLib: the template maker's own PDF library, not served, so written here for TeltaVel.
using System;
using System.IO;
using PdfSharp.Fonts;

namespace PdfLib
{
    /// <summary>
    /// PDFsharp's font resolver for the program: family "name" comes from Templates/Fonts/name.ttf
    /// beside the program, its bold face from name.bold.ttf (simulated when that file is missing).
    /// </summary>
    public class FontResolver : IFontResolver
    {
        static readonly FontResolver instance = new FontResolver();

        static string Folder => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates", "Fonts");

        /// <summary>
        /// Makes it PDFsharp's font resolver; call before drawing. Calling it again does nothing.
        /// </summary>
        public static void Register()
        {
            lock (instance)
            {
                if (GlobalFontSettings.FontResolver != instance)
                    GlobalFontSettings.FontResolver = instance;
            }
        }

        /// <summary>Null for a family that has no file, so PDFsharp may try its fallback.</summary>
        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            if (!File.Exists(Path.Combine(Folder, familyName + ".ttf")))
                return null;
            bool boldFile = bold && File.Exists(Path.Combine(Folder, familyName + ".bold.ttf"));
            return new FontResolverInfo(boldFile ? familyName + ".bold" : familyName, bold && !boldFile, italic);
        }

        public byte[] GetFont(string faceName)
        {
            return File.ReadAllBytes(Path.Combine(Folder, faceName + ".ttf"));
        }
    }
}
