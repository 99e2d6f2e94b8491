// Compile-only stand-in for ModernWpfUI 0.9.6 (assembly ModernWpf), used where NuGet does not serve it;
// written from the app's callers. The app never runs on this platform.

using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using ModernWpf.Controls.Primitives;

namespace ModernWpf.Controls
{
    /// <summary>
    /// This is an empty dictionary here; the ModernWpf class fills itself with the library's
    /// control styles.
    /// </summary>
    public class XamlControlsResources : ResourceDictionary
    {
    }

    public class SimpleStackPanel : Panel
    {
        /// <summary>
        /// Each constructor declared in this file throws PlatformNotSupportedException, while the
        /// ModernWpf controls can be created.
        /// </summary>
        public SimpleStackPanel() => throw new PlatformNotSupportedException();

        public double Spacing { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public Orientation Orientation { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    public interface INumberBoxNumberFormatter
    {
        string FormatDouble(double value);

        double? ParseDouble(string text);
    }

    public enum NumberBoxSpinButtonPlacementMode
    {
        Hidden = 0,
        Compact = 1,
        Inline = 2
    }

    public class NumberBox : Control
    {
        /// <summary>
        /// The property is registered, but the accessors of Value throw instead of reading and
        /// writing it as the ModernWpf wrapper does.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(double), typeof(NumberBox));

        public NumberBox() => throw new PlatformNotSupportedException();

        public object Header { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public double Value { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public double Minimum { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public NumberBoxSpinButtonPlacementMode SpinButtonPlacementMode { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    public class ToggleSwitch : Control
    {
        public ToggleSwitch() => throw new PlatformNotSupportedException();

        public object Header { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public bool IsOn { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public event RoutedEventHandler Toggled { add => throw new PlatformNotSupportedException(); remove => throw new PlatformNotSupportedException(); }
    }

    [ContentProperty(nameof(Items))]
    public class RadioButtons : Control
    {
        public RadioButtons() => throw new PlatformNotSupportedException();

        public IList Items => throw new PlatformNotSupportedException();

        public int SelectedIndex { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public object SelectedItem { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public object Header { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    [ContentProperty(nameof(Content))]
    public class Flyout : FlyoutBase
    {
        public Flyout() => throw new PlatformNotSupportedException();

        public UIElement Content { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    [ContentProperty(nameof(Items))]
    public class MenuFlyout : FlyoutBase
    {
        public MenuFlyout() => throw new PlatformNotSupportedException();

        public ItemCollection Items => throw new PlatformNotSupportedException();
    }

    public class DropDownButton : Button
    {
        public DropDownButton() => throw new PlatformNotSupportedException();

        public FlyoutBase Flyout { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    public class HyperlinkButton : ButtonBase
    {
        public HyperlinkButton() => throw new PlatformNotSupportedException();
    }

    public class ListView : ListBox
    {
        public ListView() => throw new PlatformNotSupportedException();
    }

    public class ProgressBar : RangeBase
    {
        public ProgressBar() => throw new PlatformNotSupportedException();

        public bool IsIndeterminate { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    public class ProgressRing : Control
    {
        public ProgressRing() => throw new PlatformNotSupportedException();

        public bool IsActive { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }
}
