/*
 * Writes crash reports to a text file under the user's roaming application-data folder. The
 * constructor creates the folder and file if they are missing, opens the file for appending, and
 * keeps that writer open for the object's whole life. LogError builds one multi-line report from
 * the exception, the assembly version and the OS version read through RtlGetVersion. It then
 * writes and flushes the report and returns the same text to the caller.
 */
using System;
using System.Data.SQLite;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net.Mail;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;

namespace TeltaVel.Classes
{
    class ErrorLog
    {
        /// <summary>
        /// Each LogError call flushes this writer, so a report reaches disk even if the process
        /// ends right afterwards.
        /// </summary>
        private readonly StreamWriter _file;

        public ErrorLog()
        {
            var dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"TeltaVel\Errors");
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            StreamWriter log;
            // Both branches give a writer placed at the end of any existing content. A new file is
            // created only when none exists yet.
            if (!File.Exists(Path.Combine(dir, "log.txt")))
            {
                log = new StreamWriter(Path.Combine(dir, "log.txt"));
            }
            else
            {
                log = File.AppendText(Path.Combine(dir, "log.txt"));
            }
            _file = log;
        }

        public string LogError(Exception error)
        {
            // TargetSite is null for an exception that was created but never thrown, so the class
            // and method parts of the report are left empty.
            var classe = error.TargetSite?.DeclaringType?.FullName;
            var methode = error.TargetSite?.Name;
            var message = error.Message;
            var errorcomp = "";
            // For SMTP failures, the SMTP status code is added to the report.
            if (error is SmtpException serr)
            {
                errorcomp = $"\nSMTP Messages: {serr.Message}\nStatus Code: {serr.StatusCode}";
            }

            var version = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(Assembly.GetExecutingAssembly().GetName().Version.ToString());

            var oses = RtlGetVersion();

            string os = "Unknown";

            // Only major version 10 with minor version 0 gets a name, chosen from the build number
            // in descending order. For example, build 22631 is at least 22000 and gives "Windows
            // 11". Any other major/minor pair stays "Unknown".
            if (oses.dwMajorVersion == 10 && oses.dwMinorVersion == 0)
            {
                if (oses.dwBuildNumber >= WINDOWS_10_FALL_TO_WINDOW_11)
                    os = "Windows 11";
                else if (oses.dwBuildNumber >= WINDOWS_10_1809)
                    os = "New W10";
                else if (oses.dwBuildNumber >= WINDOWS_10_SERVER_2019)
                    os = "Windows Server 2019 or old Windows 10";
                else
                    os = "Windows Server 2016 or old Windows 10"; //can't destinguish between this two.
            }
            

            string logLine = $"TeltaVel %1 - D:{version} R:{version}\nOS {os} {oses.dwMajorVersion}.{oses.dwMinorVersion}.{oses.dwBuildNumber}, " + "\n\n Error: " + classe + "." + methode + " : " + message + errorcomp +
                             "\n\nError Message :\n\n" + error.Message + "\n\nError Stack :\n\n" + error.StackTrace +
                             "\n\nInner Error Stack :\n\n" + error.InnerException;
            _file.WriteLine(logLine);
            _file.Flush();

            return logLine;
        }

        /// <summary>
        /// These are build-number thresholds, compared against dwBuildNumber in the branch above.
        /// </summary>
        private const int WINDOWS_10_FALL_TO_WINDOW_11 = 22000;
        private const int WINDOWS_10_1809 = 17763;
        private const int WINDOWS_10_SERVER_2019 = 17763;

        [DllImport("ntdll.dll")]
        private static extern int RtlGetVersion(out OSVersionInfo output);

        /// <summary>
        /// Calls the native function and returns the filled structure. The status code it returns
        /// is not checked.
        /// </summary>
        private OSVersionInfo RtlGetVersion()
        {
            RtlGetVersion(out OSVersionInfo os);
            return os;
        }

    }
}
