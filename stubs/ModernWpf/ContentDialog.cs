// Compile-only stand-in for ModernWpfUI 0.9.6 (assembly ModernWpf), used where NuGet does not serve it;
// written from the app's callers. The app never runs on this platform.

using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace ModernWpf.Controls
{
    public enum ContentDialogResult
    {
        None = 0,
        Primary = 1,
        Secondary = 2
    }

    /// <summary>
    /// Only Primary and Close are declared; the ModernWpf enum also has None and Secondary.
    /// </summary>
    public enum ContentDialogButton
    {
        Primary = 1,
        Close = 3
    }

    /// <summary>
    /// Every member of this class throws PlatformNotSupportedException, constructor included,
    /// whereas the ModernWpf dialog can be created, configured and shown.
    /// </summary>
    public class ContentDialog : ContentControl
    {
        public ContentDialog() => throw new PlatformNotSupportedException();

        public object Title { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public string PrimaryButtonText { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public string SecondaryButtonText { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public string CloseButtonText { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public ContentDialogButton DefaultButton { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public Window Owner { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public event TypedEventHandler<ContentDialog, ContentDialogOpenedEventArgs> Opened { add => throw new PlatformNotSupportedException(); remove => throw new PlatformNotSupportedException(); }

        public event TypedEventHandler<ContentDialog, ContentDialogClosingEventArgs> Closing { add => throw new PlatformNotSupportedException(); remove => throw new PlatformNotSupportedException(); }

        public event TypedEventHandler<ContentDialog, ContentDialogButtonClickEventArgs> PrimaryButtonClick { add => throw new PlatformNotSupportedException(); remove => throw new PlatformNotSupportedException(); }

        public event TypedEventHandler<ContentDialog, ContentDialogButtonClickEventArgs> SecondaryButtonClick { add => throw new PlatformNotSupportedException(); remove => throw new PlatformNotSupportedException(); }

        public Task<ContentDialogResult> ShowAsync() => throw new PlatformNotSupportedException();

        public void Hide() => throw new PlatformNotSupportedException();
    }

    public class ContentDialogButtonClickEventArgs
    {
        internal ContentDialogButtonClickEventArgs()
        {
        }

        public bool Cancel { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    public sealed class ContentDialogClosingEventArgs
    {
        internal ContentDialogClosingEventArgs()
        {
        }

        public bool Cancel { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public ContentDialogResult Result => throw new PlatformNotSupportedException();
    }

    public class ContentDialogOpenedEventArgs
    {
        internal ContentDialogOpenedEventArgs()
        {
        }
    }
}
