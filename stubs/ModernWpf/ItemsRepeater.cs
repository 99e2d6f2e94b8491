// Compile-only stand-in for ModernWpfUI 0.9.6 (assembly ModernWpf), used where NuGet does not serve it;
// written from the app's callers. The app never runs on this platform.

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace ModernWpf.Controls
{
    [ContentProperty(nameof(ItemTemplate))]
    public class ItemsRepeater : Panel
    {
        public ItemsRepeater() => throw new PlatformNotSupportedException();

        public object ItemsSource { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public object ItemTemplate { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public Layout Layout { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    public class Layout : DependencyObject
    {
        protected Layout() => throw new PlatformNotSupportedException();
    }

    /// <summary>
    /// Only Fill is declared; the ModernWpf enum also has None and Uniform.
    /// </summary>
    public enum UniformGridLayoutItemsStretch
    {
        Fill = 1
    }

    public class UniformGridLayout : Layout
    {
        public UniformGridLayout() => throw new PlatformNotSupportedException();

        public UniformGridLayoutItemsStretch ItemsStretch { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public double MinColumnSpacing { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public double MinRowSpacing { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public double MinItemWidth { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }
}
