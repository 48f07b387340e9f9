/*
 * Exposes read-only version strings for the application, build, operating system and Mono runtime,
 * plus the platform the app runs on.
 */
using DataLayer.Portable.Installation;

namespace RenroFen.Services
{
    public interface ISystemProperties
    {
        string ApplicationVersion { get; }
        string BuildVersion { get; }
        string OsVersion { get; }
        string MonoVersion { get; }
        ApplicationPlatform ApplicationPlatform { get; }
    }
}
