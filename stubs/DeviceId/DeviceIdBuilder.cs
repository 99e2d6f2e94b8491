// Compile-only stand-in for DeviceId 5.3.0, used where NuGet does not serve it;
// written from the app's callers. The app never runs on this platform.

using System;

namespace DeviceId
{
    public class DeviceIdBuilder
    {
        public DeviceIdBuilder() => throw new PlatformNotSupportedException();
        public override string ToString() => throw new PlatformNotSupportedException();
    }

    public static class DeviceIdBuilderExtensions
    {
        public static DeviceIdBuilder AddProcessorId(this DeviceIdBuilder builder) => throw new PlatformNotSupportedException();
        public static DeviceIdBuilder AddMotherboardSerialNumber(this DeviceIdBuilder builder) => throw new PlatformNotSupportedException();
        public static DeviceIdBuilder AddSystemDriveSerialNumber(this DeviceIdBuilder builder) => throw new PlatformNotSupportedException();
    }
}
