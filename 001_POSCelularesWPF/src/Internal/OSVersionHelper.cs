using System;
using Microsoft.Win32;

namespace POSCelulares_WPF.Internal
{
    public static class OSVersionHelper
    {
        /// <summary>
        /// Environment.OSVersion reports 6.2 on every Windows from 8 on unless the app manifest
        /// declares them, so Windows 10 is told by the registry value that only Windows 10 and
        /// later have.
        /// </summary>
        public static bool IsWindows10OrGreater =>
            Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CurrentMajorVersionNumber", null) is int major
            && major >= 10;

        /// <summary>
        /// Windows 8 is version 6.2, which OSVersion does report.
        /// </summary>
        public static bool IsWindows8OrGreater => Environment.OSVersion.Version >= new Version(6, 2);
    }
}
