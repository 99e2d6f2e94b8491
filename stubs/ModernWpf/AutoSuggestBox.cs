// Compile-only stand-in for ModernWpfUI 0.9.6 (assembly ModernWpf), used where NuGet does not serve it;
// written from the app's callers. The app never runs on this platform.

using System;
using System.Windows.Controls;

namespace ModernWpf.Controls
{
    /// <summary>
    /// Only UserInput is declared, at ModernWpf's value 0; the library also has ProgrammaticChange
    /// and SuggestionChosen.
    /// </summary>
    public enum AutoSuggestionBoxTextChangeReason
    {
        UserInput = 0
    }

    public class AutoSuggestBox : ItemsControl
    {
        public AutoSuggestBox() => throw new PlatformNotSupportedException();

        public string Text { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public string PlaceholderText { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public bool IsSuggestionListOpen { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        public IconElement QueryIcon { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }

        /// <summary>
        /// Adding a handler throws here, even from XAML, where ModernWpf simply subscribes it.
        /// </summary>
        public event TypedEventHandler<AutoSuggestBox, AutoSuggestBoxTextChangedEventArgs> TextChanged { add => throw new PlatformNotSupportedException(); remove => throw new PlatformNotSupportedException(); }

        public event TypedEventHandler<AutoSuggestBox, AutoSuggestBoxQuerySubmittedEventArgs> QuerySubmitted { add => throw new PlatformNotSupportedException(); remove => throw new PlatformNotSupportedException(); }
    }

    public sealed class AutoSuggestBoxTextChangedEventArgs : EventArgs
    {
        public AutoSuggestBoxTextChangedEventArgs() => throw new PlatformNotSupportedException();

        public AutoSuggestionBoxTextChangeReason Reason => throw new PlatformNotSupportedException();
    }

    public sealed class AutoSuggestBoxQuerySubmittedEventArgs : EventArgs
    {
        public AutoSuggestBoxQuerySubmittedEventArgs() => throw new PlatformNotSupportedException();

        public object ChosenSuggestion => throw new PlatformNotSupportedException();

        public string QueryText => throw new PlatformNotSupportedException();
    }
}
