// Compile-only stand-in for ModernWpfUI 0.9.6 (assembly ModernWpf), used where NuGet does not serve it;
// written from the app's callers. The app never runs on this platform.

using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using ModernWpf.Controls.Primitives;

namespace ModernWpf.Controls
{
    public interface ICommandBarElement
    {
    }

    public enum CommandBarDefaultLabelPosition
    {
        /// <summary>
        /// Only Right is declared, at ModernWpf's value 1; the library also has Bottom and
        /// Collapsed.
        /// </summary>
        Right = 1
    }

    [ContentProperty(nameof(PrimaryCommands))]
    public class CommandBar : Control
    {
        /// <summary>
        /// Throws, unlike ModernWpf, whose command bar starts with an empty PrimaryCommands list.
        /// </summary>
        public CommandBar() => throw new PlatformNotSupportedException();

        public ObservableCollection<ICommandBarElement> PrimaryCommands => throw new PlatformNotSupportedException();

        public CommandBarDefaultLabelPosition DefaultLabelPosition { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    public class AppBarButton : Button, ICommandBarElement
    {
        public AppBarButton() => throw new PlatformNotSupportedException();

        public FlyoutBase Flyout { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public IconElement Icon { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public string Label { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    public class AppBarToggleButton : ToggleButton, ICommandBarElement
    {
        public AppBarToggleButton() => throw new PlatformNotSupportedException();

        public IconElement Icon { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public string Label { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }
}
