// Compile-only stand-in for ModernWpfUI 0.9.6 (assembly ModernWpf), used where NuGet does not serve it;
// written from the app's callers (and the new main window's). The app never runs on this platform.

using System;
using System.Windows;
using System.Windows.Controls;

namespace ModernWpf.Controls
{
    public enum NavigationViewBackButtonVisible
    {
        Collapsed = 0,
        Visible = 1,
        Auto = 2
    }

    public enum NavigationViewPaneDisplayMode
    {
        Auto = 0,
        Left = 1,
        Top = 2,
        LeftCompact = 3,
        LeftMinimal = 4
    }

    public class NavigationView : ContentControl
    {
        public static readonly DependencyProperty MenuItemsSourceProperty =
            DependencyProperty.Register(nameof(MenuItemsSource), typeof(object), typeof(NavigationView));

        public static readonly DependencyProperty MenuItemTemplateSelectorProperty =
            DependencyProperty.Register(nameof(MenuItemTemplateSelector), typeof(DataTemplateSelector), typeof(NavigationView));

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(NavigationView));

        public static readonly DependencyProperty IsBackEnabledProperty =
            DependencyProperty.Register(nameof(IsBackEnabled), typeof(bool), typeof(NavigationView));

        public static readonly DependencyProperty IsBackButtonVisibleProperty =
            DependencyProperty.Register(nameof(IsBackButtonVisible), typeof(NavigationViewBackButtonVisible), typeof(NavigationView));

        public static readonly DependencyProperty IsSettingsVisibleProperty =
            DependencyProperty.Register(nameof(IsSettingsVisible), typeof(bool), typeof(NavigationView));

        public static readonly DependencyProperty PaneDisplayModeProperty =
            DependencyProperty.Register(nameof(PaneDisplayMode), typeof(NavigationViewPaneDisplayMode), typeof(NavigationView));

        public static readonly DependencyProperty PaneTitleProperty =
            DependencyProperty.Register(nameof(PaneTitle), typeof(string), typeof(NavigationView));

        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register(nameof(Header), typeof(object), typeof(NavigationView));

        public static readonly DependencyProperty PaneFooterProperty =
            DependencyProperty.Register(nameof(PaneFooter), typeof(UIElement), typeof(NavigationView));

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

    public class NavigationViewItemBase : ContentControl
    {
        internal NavigationViewItemBase() => throw new PlatformNotSupportedException();
    }

    public class NavigationViewItem : NavigationViewItemBase
    {
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register(nameof(Icon), typeof(IconElement), typeof(NavigationViewItem));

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
