// Stand-in for CallatorBugReporter.exe, the bug reporter TeltaVel starts beside itself after a crash
// (not to be had here): it only shows the crash entry it is handed.
using System.Windows.Forms;

namespace CallatorBugReporter
{
    static class Program
    {
        static void Main(string[] args)
        {
            MessageBox.Show(string.Join(" ", args), "CallatorBugReporter");
        }
    }
}
