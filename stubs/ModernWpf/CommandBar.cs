// Compile-only stand-in for ModernWpfUI 0.9.6 (assembly ModernWpf), used where NuGet does not serve it;
// written from the app's callers. The app never runs on this platform.

using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using ModernWpf.Controls.Primitives;

namespace ModernWpf.Controls
{
    public interface ICommandBarElement
    {
        bool IsCompact { get; set; }
    }

    public enum CommandBarDefaultLabelPosition
    {
        Bottom = 0,
        Right = 1,
        Collapsed = 2
    }

    [ContentProperty(nameof(PrimaryCommands))]
    public class CommandBar : Control
    {
        public static readonly DependencyProperty DefaultLabelPositionProperty =
            DependencyProperty.Register(nameof(DefaultLabelPosition), typeof(CommandBarDefaultLabelPosition), typeof(CommandBar));

        public CommandBar() => throw new PlatformNotSupportedException();

        public ObservableCollection<ICommandBarElement> PrimaryCommands => throw new PlatformNotSupportedException();

        public CommandBarDefaultLabelPosition DefaultLabelPosition { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    public class AppBarButton : Button, ICommandBarElement
    {
        public static readonly DependencyProperty FlyoutProperty =
            DependencyProperty.Register(nameof(Flyout), typeof(FlyoutBase), typeof(AppBarButton));

        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register(nameof(Icon), typeof(IconElement), typeof(AppBarButton));

        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register(nameof(Label), typeof(string), typeof(AppBarButton));

        public static readonly DependencyProperty IsCompactProperty =
            DependencyProperty.Register(nameof(IsCompact), typeof(bool), typeof(AppBarButton));

        public AppBarButton() => throw new PlatformNotSupportedException();

        public FlyoutBase Flyout { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public IconElement Icon { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public string Label { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public bool IsCompact { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    public class AppBarToggleButton : ToggleButton, ICommandBarElement
    {
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register(nameof(Icon), typeof(IconElement), typeof(AppBarToggleButton));

        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register(nameof(Label), typeof(string), typeof(AppBarToggleButton));

        public static readonly DependencyProperty IsCompactProperty =
            DependencyProperty.Register(nameof(IsCompact), typeof(bool), typeof(AppBarToggleButton));

        public AppBarToggleButton() => throw new PlatformNotSupportedException();

        public IconElement Icon { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public string Label { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public bool IsCompact { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }
}
