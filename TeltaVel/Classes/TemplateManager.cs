using System;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;

using TeltaVel.Lib.TemplateMaker;

namespace TeltaVel.Classes
{
    /// <summary>
    /// The installed template: the files of the .ezf that TemplateMaker.MakeEzf makes (mappings.xml,
    /// layout.pdf, layout.png), kept in the Template folder of the data folder.
    /// </summary>
    public class TemplateManager
    {
        public static TemplateManager Instance { get; } = new TemplateManager();

        string Folder => Path.Combine(MySettings.Instance.DataFolder, "Template");

        public string PathXML => Path.Combine(Folder, "mappings.xml");

        public string PathPDF => Path.Combine(Folder, "layout.pdf");

        /// <summary>
        /// Unpacks the .ezf into the data folder, replacing the installed template.
        /// </summary>
        public static void InstallTemplate(string ezfPath)
        {
            Directory.CreateDirectory(Instance.Folder);
            using (var archive = new ZipArchive(File.OpenRead(ezfPath), ZipArchiveMode.Read))
            {
                foreach (var entry in archive.Entries)
                {
                    using (var input = entry.Open())
                    using (var output = File.Create(Path.Combine(Instance.Folder, entry.Name)))
                    {
                        input.CopyTo(output);
                    }
                }
            }
        }

        /// <summary>
        /// At start-up: when the data folder holds no installed template, makes and installs it from
        /// the saved layout (MySettings.MyTemplateJSON), with the fonts beside the program.
        /// </summary>
        public static Task Init()
        {
            return Task.Run(() =>
            {
                if ((File.Exists(Instance.PathXML) && File.Exists(Instance.PathPDF)) ||
                    string.IsNullOrEmpty(MySettings.Instance.MyTemplateJSON))
                    return;
                var maker = new TemplateMaker
                {
                    FontPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "./Templates/Fonts/"),
                    FallbackFont = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "./Templates/Fonts/FontAwesome.ttf")
                };
                InstallTemplate(maker.MakeEzf(FactureTemplate.ReadJson(MySettings.Instance.MyTemplateJSON)));
            });
        }
    }
}
