// Compile-only stand-in for ToastNotifications.Messages 2.5.1, used where NuGet does not serve it;
// written from the app's callers. The app never runs on this platform.

using System;

namespace ToastNotifications.Messages
{
    public static class SuccessExtensions
    {
        public static void ShowSuccess(this Notifier notifier, string message) => throw new PlatformNotSupportedException();
    }

    public static class ErrorExtensions
    {
        public static void ShowError(this Notifier notifier, string message) => throw new PlatformNotSupportedException();
    }

    public static class InformationExtensions
    {
        public static void ShowInformation(this Notifier notifier, string message) => throw new PlatformNotSupportedException();
    }
}
