// Compile-only stand-in for ModernWpfUI 0.9.6 (assembly ModernWpf), used where NuGet does not serve it;
// written from the app's callers. The app never runs on this platform.

using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace ModernWpf.Controls
{
    // Values are the Segoe MDL2 Assets code points of the real enum; only the ones the app names.
    public enum Symbol
    {
        Edit = 57604,
        Save = 57605,
        Add = 57609,
        Cancel = 57610,
        Find = 57626,
        Help = 57627,
        Clock = 57633,
        Document = 57648,
        Bullets = 57651,
        Refresh = 57673,
        AddFriend = 57826
    }

    public abstract class IconElement : FrameworkElement
    {
        internal IconElement()
        {
        }

        public Brush Foreground { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    public class FontIcon : IconElement
    {
        public FontIcon() => throw new PlatformNotSupportedException();

        public string Glyph { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    public sealed class SymbolIcon : IconElement
    {
        public SymbolIcon() => throw new PlatformNotSupportedException();

        public Symbol Symbol { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }
}
