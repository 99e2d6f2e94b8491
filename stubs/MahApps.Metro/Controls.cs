// Compile-only stand-in for MahApps.Metro (the version ModernWpfUI.MahApps 0.9.5 brings; assembly
// MahApps.Metro), used where NuGet does not serve it; written from the app's callers. The app never
// runs on this platform.

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MahApps.Metro.Controls
{
    public static class ControlsHelper
    {
        public static readonly DependencyProperty FocusBorderBrushProperty =
            DependencyProperty.RegisterAttached("FocusBorderBrush", typeof(Brush), typeof(ControlsHelper));

        public static readonly DependencyProperty MouseOverBorderBrushProperty =
            DependencyProperty.RegisterAttached("MouseOverBorderBrush", typeof(Brush), typeof(ControlsHelper));
    }

    public abstract class TimePickerBase : Control
    {
        protected TimePickerBase() => throw new PlatformNotSupportedException();

        public DateTime? SelectedDateTime { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    public class TimePicker : TimePickerBase
    {
        public TimePicker() => throw new PlatformNotSupportedException();
    }
}
