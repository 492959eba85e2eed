// Stand-in for the Ghostscript.NET package (not served here): the members TeltaVel's template
// maker calls, handing the work on to Debian's gs program.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Ghostscript.NET
{
    /// <summary>Names the Ghostscript library; here gs on the PATH runs instead.</summary>
    public class GhostscriptVersionInfo
    {
        public GhostscriptVersionInfo(string dllPath)
        {
        }
    }

    /// <summary>The same piped output under the name the callers create it by.</summary>
    public class GhostscriptPipedOutput : Processor.GhostscriptPipedOutput
    {
    }
}

namespace Ghostscript.NET.Processor
{
    /// <summary>
    /// An output that gs writes to when a switch names "%handle%" and this ClientHandle in hex;
    /// here it is a temp file, read back as Data.
    /// </summary>
    public class GhostscriptPipedOutput : IDisposable
    {
        static readonly Dictionary<int, GhostscriptPipedOutput> open = new Dictionary<int, GhostscriptPipedOutput>();
        static int next;

        readonly int handle;
        internal readonly string Path = System.IO.Path.GetTempFileName();

        public GhostscriptPipedOutput()
        {
            lock (open)
            {
                handle = ++next;
                open[handle] = this;
            }
        }

        public string ClientHandle => handle.ToString();

        public byte[] Data => File.ReadAllBytes(Path);

        internal static string PathOf(int handle)
        {
            lock (open)
                return open[handle].Path;
        }

        public void Dispose()
        {
            lock (open)
                open.Remove(handle);
            File.Delete(Path);
        }
    }

    /// <summary>Runs gs with the given switches.</summary>
    public class GhostscriptProcessor : IDisposable
    {
        public GhostscriptProcessor(GhostscriptVersionInfo version)
        {
        }

        /// <summary>
        /// The first switch stands for the program name and is skipped, as Ghostscript's own
        /// argument list does. Throws when gs fails.
        /// </summary>
        public void Process(string[] switches)
        {
            var args = switches.Skip(1).Select(s =>
            {
                int i = s.IndexOf("%handle%", StringComparison.Ordinal);
                if (i < 0)
                    return s;
                int handle = Convert.ToInt32(s.Substring(i + 8), 16);
                return s.Substring(0, i) + GhostscriptPipedOutput.PathOf(handle);
            });
            var info = new ProcessStartInfo("gs")
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true
            };
            info.Arguments = string.Join(" ", args.Select(a => "\"" + a.Replace("\"", "\\\"") + "\""));
            using (var p = System.Diagnostics.Process.Start(info))
            {
                var output = p.StandardOutput.ReadToEndAsync();
                string error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0)
                    throw new InvalidOperationException("gs failed (" + p.ExitCode + "): " + error + output.Result);
            }
        }

        public void Dispose()
        {
        }
    }
}
