// Compile-only stand-in for ModernWpfUI 0.9.6 (assembly ModernWpf), used where NuGet does not serve it;
// written from the app's callers (and the new main window's). The app never runs on this platform.

using System;
using System.Windows;
using System.Windows.Controls;

namespace ModernWpf.Controls
{
    /// <summary>
    /// Only Visible is declared; the ModernWpf enum also has Collapsed and Auto.
    /// </summary>
    public enum NavigationViewBackButtonVisible
    {
        Visible = 1
    }

    /// <summary>
    /// Only Left is declared; the ModernWpf enum also has Auto, Top, LeftCompact and LeftMinimal.
    /// </summary>
    public enum NavigationViewPaneDisplayMode
    {
        Left = 1
    }

    public class NavigationView : ContentControl
    {
        public NavigationView() => throw new PlatformNotSupportedException();

        public object MenuItemsSource { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public DataTemplateSelector MenuItemTemplateSelector { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public object SelectedItem { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public bool IsBackEnabled { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public NavigationViewBackButtonVisible IsBackButtonVisible { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public bool IsSettingsVisible { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public NavigationViewPaneDisplayMode PaneDisplayMode { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public string PaneTitle { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public object Header { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public UIElement PaneFooter { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public event TypedEventHandler<NavigationView, NavigationViewSelectionChangedEventArgs> SelectionChanged { add => throw new PlatformNotSupportedException(); remove => throw new PlatformNotSupportedException(); }

        public event TypedEventHandler<NavigationView, NavigationViewBackRequestedEventArgs> BackRequested { add => throw new PlatformNotSupportedException(); remove => throw new PlatformNotSupportedException(); }
    }

    public class NavigationViewItem : ContentControl
    {
        public NavigationViewItem() => throw new PlatformNotSupportedException();

        public IconElement Icon { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    public sealed class NavigationViewSelectionChangedEventArgs : EventArgs
    {
        internal NavigationViewSelectionChangedEventArgs() => throw new PlatformNotSupportedException();

        public object SelectedItem => throw new PlatformNotSupportedException();
    }

    public sealed class NavigationViewBackRequestedEventArgs : EventArgs
    {
        internal NavigationViewBackRequestedEventArgs() => throw new PlatformNotSupportedException();
    }
}
