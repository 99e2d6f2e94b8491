// Compile-only stand-in for Ookii.Dialogs.Wpf 5.0.1, used where NuGet does not serve it;
// written from the app's callers. The app never runs on this platform.

using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace Ookii.Dialogs.Wpf
{
    public class TaskDialog : Component
    {
        public string WindowTitle { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public string MainInstruction { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public string Content { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public string ExpandedInformation { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public bool ExpandFooterArea { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public bool EnableHyperlinks { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public TaskDialogIcon MainIcon { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public TaskDialogButtonStyle ButtonStyle { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public TaskDialogItemCollection<TaskDialogButton> Buttons => throw new PlatformNotSupportedException();
        public event EventHandler<HyperlinkClickedEventArgs> HyperlinkClicked { add => throw new PlatformNotSupportedException(); remove => throw new PlatformNotSupportedException(); }
        /// <summary>
        /// ShowDialog throws here instead of showing the dialog and returning the chosen button.
        /// </summary>
        public TaskDialogButton ShowDialog() => throw new PlatformNotSupportedException();
        public TaskDialogButton ShowDialog(Window owner) => throw new PlatformNotSupportedException();
    }

    public abstract class TaskDialogItem : Component { }

    public class TaskDialogItemCollection<T> : Collection<T> where T : TaskDialogItem
    {
        internal TaskDialogItemCollection() => throw new PlatformNotSupportedException();
    }

    public class TaskDialogButton : TaskDialogItem
    {
        public TaskDialogButton(ButtonType type) => throw new PlatformNotSupportedException();
        public TaskDialogButton(string text) => throw new PlatformNotSupportedException();
        public ButtonType ButtonType { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public string CommandLinkNote { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public bool ElevationRequired { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    public class HyperlinkClickedEventArgs : EventArgs
    {
        public HyperlinkClickedEventArgs(string href) => throw new PlatformNotSupportedException();
        public string Href => throw new PlatformNotSupportedException();
    }

    /// <summary>
    /// Only Ok is declared; the Ookii enum also names Cancel, Yes, No, Retry, Close and Custom.
    /// </summary>
    public enum ButtonType { Ok = 1 }

    public enum TaskDialogIcon { Warning = 0xFFFF, Error = 0xFFFE, Information = 0xFFFD }

    /// <summary>
    /// Only CommandLinks is declared; the Ookii enum also has Standard and CommandLinksNoIcon.
    /// </summary>
    public enum TaskDialogButtonStyle { CommandLinks = 1 }
}
