/*
 * Mirrors, field for field in native order, the block that Windows fills with the running OS
 * version and build.
 */
using System.Runtime.InteropServices;

namespace TeltaVel.Classes
{
    /// <summary>
    /// The RTL_OSVERSIONINFOW block that ntdll's RtlGetVersion fills (ErrorLog).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    struct OSVersionInfo
    {
        public uint dwOSVersionInfoSize;
        public uint dwMajorVersion;
        public uint dwMinorVersion;
        public uint dwBuildNumber;
        public uint dwPlatformId;
        /// <summary>
        /// Marshalled inline as 128 UTF-16 characters, matching the native fixed array.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szCSDVersion;
    }
}
