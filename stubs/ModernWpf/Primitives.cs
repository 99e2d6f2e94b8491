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

        public static void SetHeader(Control control, object value) => throw new PlatformNotSupportedException();
    }

    public static class WindowHelper
    {
        public static void SetUseModernWindowStyle(Window window, bool value) => throw new PlatformNotSupportedException();
    }

    public enum FlyoutPlacementMode
    {
        Top = 0,
        Bottom = 1
    }

    public abstract class FlyoutBase : DependencyObject
    {
        protected FlyoutBase()
        {
        }

        public FlyoutPlacementMode Placement { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public void Hide() => throw new PlatformNotSupportedException();
    }
}
