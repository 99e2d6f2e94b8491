// Compile-only stand-in for ModernWpfUI.MahApps 0.9.5 (assembly ModernWpf.MahApps), used where NuGet
// does not serve it; written from the app's callers. The app never runs on this platform.

using System;
using MahApps.Metro.Controls;

namespace ModernWpf.MahApps.Controls
{
    public class SimpleTimePicker : TimePicker
    {
        public SimpleTimePicker() => throw new PlatformNotSupportedException();
    }
}
