// Compile-only stand-in for Extended.Wpf.Toolkit 3.8.2 (assembly Xceed.Wpf.Toolkit), used where NuGet
// does not serve it; written from the app's callers. The app never runs on this platform.

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class ColorCanvas : Control
    {
        public Color? SelectedColor { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public string HexadecimalString { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public bool UsingAlphaChannel { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public event RoutedPropertyChangedEventHandler<Color?> SelectedColorChanged { add => throw new PlatformNotSupportedException(); remove => throw new PlatformNotSupportedException(); }
    }

    public class MaskedTextBox : TextBox
    {
    }
}
