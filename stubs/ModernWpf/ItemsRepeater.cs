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
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(object), typeof(ItemsRepeater));

        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.Register(nameof(ItemTemplate), typeof(object), typeof(ItemsRepeater));

        public static readonly DependencyProperty LayoutProperty =
            DependencyProperty.Register(nameof(Layout), typeof(Layout), typeof(ItemsRepeater));

        public ItemsRepeater() => throw new PlatformNotSupportedException();

        public object ItemsSource { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public object ItemTemplate { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public Layout Layout { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    public class Layout : DependencyObject
    {
        protected Layout() => throw new PlatformNotSupportedException();
    }

    public class VirtualizingLayout : Layout
    {
        protected VirtualizingLayout() => throw new PlatformNotSupportedException();
    }

    public enum UniformGridLayoutItemsStretch
    {
        None = 0,
        Fill = 1,
        Uniform = 2
    }

    public class UniformGridLayout : VirtualizingLayout
    {
        public static readonly DependencyProperty ItemsStretchProperty =
            DependencyProperty.Register(nameof(ItemsStretch), typeof(UniformGridLayoutItemsStretch), typeof(UniformGridLayout));

        public static readonly DependencyProperty MinColumnSpacingProperty =
            DependencyProperty.Register(nameof(MinColumnSpacing), typeof(double), typeof(UniformGridLayout));

        public static readonly DependencyProperty MinRowSpacingProperty =
            DependencyProperty.Register(nameof(MinRowSpacing), typeof(double), typeof(UniformGridLayout));

        public static readonly DependencyProperty MinItemWidthProperty =
            DependencyProperty.Register(nameof(MinItemWidth), typeof(double), typeof(UniformGridLayout));

        public UniformGridLayout() => throw new PlatformNotSupportedException();

        public UniformGridLayoutItemsStretch ItemsStretch { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public double MinColumnSpacing { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public double MinRowSpacing { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public double MinItemWidth { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }
}
