// Compile-only stand-in for ModernWpfUI 0.9.6 (assembly ModernWpf), used where NuGet does not serve it;
// written from the app's callers. The app never runs on this platform.

using System;
using System.Windows;
using System.Windows.Controls;

namespace ModernWpf.Controls.Primitives
{
    public static class ControlHelper
    {
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.RegisterAttached("Header", typeof(object), typeof(ControlHelper));

        public static object GetHeader(Control control) => throw new PlatformNotSupportedException();

        public static void SetHeader(Control control, object value) => throw new PlatformNotSupportedException();
    }

    public static class WindowHelper
    {
        public static readonly DependencyProperty UseModernWindowStyleProperty =
            DependencyProperty.RegisterAttached("UseModernWindowStyle", typeof(bool), typeof(WindowHelper));

        public static bool GetUseModernWindowStyle(Window window) => throw new PlatformNotSupportedException();

        public static void SetUseModernWindowStyle(Window window, bool value) => throw new PlatformNotSupportedException();
    }

    public enum FlyoutPlacementMode
    {
        Top = 0,
        Bottom = 1,
        Left = 2,
        Right = 3,
        Full = 4,
        TopEdgeAlignedLeft = 5,
        TopEdgeAlignedRight = 6,
        BottomEdgeAlignedLeft = 7,
        BottomEdgeAlignedRight = 8,
        LeftEdgeAlignedTop = 9,
        LeftEdgeAlignedBottom = 10,
        RightEdgeAlignedTop = 11,
        RightEdgeAlignedBottom = 12
    }

    public abstract class FlyoutBase : DependencyObject
    {
        public static readonly DependencyProperty PlacementProperty =
            DependencyProperty.Register(nameof(Placement), typeof(FlyoutPlacementMode), typeof(FlyoutBase));

        protected FlyoutBase()
        {
        }

        public FlyoutPlacementMode Placement { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public void Hide() => throw new PlatformNotSupportedException();
    }
}
