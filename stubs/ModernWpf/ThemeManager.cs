// Compile-only stand-in for ModernWpfUI 0.9.6 (assembly ModernWpf), used where NuGet does not serve it;
// written from the app's callers. The app never runs on this platform.

using System;
using System.Windows;
using System.Windows.Media;

namespace ModernWpf
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);

    public enum ApplicationTheme
    {
        Light = 0,
        Dark = 1
    }

    public class ThemeManager : DependencyObject
    {
        public static ThemeManager Current => throw new PlatformNotSupportedException();

        public ApplicationTheme? ApplicationTheme { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public Color? AccentColor { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    public class ThemeResources : ResourceDictionary
    {
    }
}
