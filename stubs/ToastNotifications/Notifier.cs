// Compile-only stand-in for ToastNotifications 2.5.1, used where NuGet does not serve it;
// written from the app's callers. The app never runs on this platform.

using System;
using System.Windows;
using System.Windows.Threading;
using ToastNotifications.Core;
using ToastNotifications.Lifetime;

namespace ToastNotifications
{
    public class Notifier : IDisposable
    {
        public Notifier(Action<NotifierConfiguration> configureAction) => throw new PlatformNotSupportedException();
        public void Dispose() => throw new PlatformNotSupportedException();
    }
}

namespace ToastNotifications.Core
{
    public class NotifierConfiguration
    {
        public IPositionProvider PositionProvider { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public INotificationsLifetimeSupervisor LifetimeSupervisor { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public Dispatcher Dispatcher { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    public interface IPositionProvider { }
}

namespace ToastNotifications.Position
{
    public class WindowPositionProvider : IPositionProvider
    {
        public WindowPositionProvider(Window parentWindow, Corner corner, double offsetX, double offsetY) => throw new PlatformNotSupportedException();
    }

    /// <summary>
    /// Only BottomRight is declared; the library's Corner enum also has the other corners.
    /// </summary>
    public enum Corner { BottomRight = 2 }
}

namespace ToastNotifications.Lifetime
{
    public interface INotificationsLifetimeSupervisor { }

    public class TimeAndCountBasedLifetimeSupervisor : INotificationsLifetimeSupervisor
    {
        public TimeAndCountBasedLifetimeSupervisor(TimeSpan notificationLifetime, MaximumNotificationCount maximumNotificationCount) => throw new PlatformNotSupportedException();
    }

    public struct MaximumNotificationCount
    {
        public static MaximumNotificationCount FromCount(int count) => throw new PlatformNotSupportedException();
    }
}
