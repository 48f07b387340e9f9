/*
 * Runs the app's first start against a fake Android device whose platform culture is the case's
 * device culture, and checks which application language and data region it settles on. Each case
 * builds a fresh MvvmCross container and registers one Device object under four interfaces, with
 * the test storage as the data folder. It then calls the application's non-public start steps by
 * reflection, in the order RegisterServices, InitializeOptionsAsync, InitializeCulture,
 * InitializeCountryCode. The results are read back from the registered IOptionService and from the
 * locale the app handed to the device.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading.Tasks;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using Message.Portable;
using MvvmCross;
using MvvmCross.IoC;
using RenroFen.Services;
using RenroFen.Tests.DataLayer;
using Xunit;

namespace RenroFen.Tests.Core
{
    /// <summary>
    /// The Mvx collection keeps this class from running in parallel with other classes in that
    /// collection, since each case replaces the process-wide Mvx.IoCProvider.
    /// </summary>
    [Collection("Mvx")]
    public class AppCultureTests
    {
        /// <summary>
        /// The device's part of the app start, which Android's setup registers.
        /// </summary>
        private sealed class Device : ILocalize, IAssemblyService, ISystemProperties, ISystemProxyProvider
        {
            /// <summary>
            /// The culture string given here is the only input that varies between cases; every
            /// other device answer is fixed.
            /// </summary>
            public Device(string culture) => PlatformCulture = new PlatformCulture(culture);
            public string Default => "en";
            public PlatformCulture PlatformCulture { get; }
            /// <summary>
            /// Only English, French, German and Dutch are offered, so the sv-SE and it-IT cases
            /// start from a language not in this list, and both expect en-GB.
            /// </summary>
            public IList<CultureInfo> AvailableLanguages { get; } = Array.ConvertAll(new[] { "en", "fr", "de", "nl" }, c => new CultureInfo(c));
            public CultureInfo Locale { get; private set; }
            /// <summary>
            /// Records the culture the app applies, so the test can compare its name afterwards.
            /// </summary>
            public void SetLocale(CultureInfo cultureInfo) => Locale = cultureInfo;
            public Assembly GetCurrentAssembly() => typeof(RenroFenApplication).Assembly;
            public Assembly GetAssemblyFor(Type type) => type.Assembly;
            public string ApplicationVersion => "1.0";
            public string BuildVersion => "1";
            public string OsVersion => "test";
            public string MonoVersion => "test";
            public ApplicationPlatform ApplicationPlatform => ApplicationPlatform.Droid;
            public string ProxyAddress => null;
            public int ProxyPort => 0;
            public System.Net.IWebProxy GetProxyForClientHandler(bool useSystemProxy) => null;
        }

        /// <summary>
        /// de-CH keeps its own region but expects de-DE as language, and de-BE expects fr-BE as
        /// region. fr-CA is the only case whose region is expected to follow the language (fr-FR)
        /// with the flag set.
        /// </summary>
        [Theory]
        [InlineData("de-CH", "de-DE", "de-CH", false)]
        [InlineData("de-BE", "de-DE", "fr-BE", false)]
        [InlineData("sv-SE", "en-GB", "sv-SE", false)]
        [InlineData("fr-CA", "fr-FR", "fr-FR", true)]
        [InlineData("it-IT", "en-GB", "fr-FR", false)]
        public async Task TheFirstStartTakesLanguageAndDataRegionFromTheDevice(string device, string language, string region, bool regionFromLanguage)
        {
            using var storage = new TestStorage();
            var localize = new Device(device);
            // A new container per case, so registrations from an earlier case or another class do
            // not carry over.
            Mvx.IoCProvider = new MvxIoCContainer();
            Mvx.IoCProvider.RegisterSingleton<ILocalize>(localize);
            Mvx.IoCProvider.RegisterSingleton<IAssemblyService>(localize);
            Mvx.IoCProvider.RegisterSingleton<ISystemProperties>(localize);
            Mvx.IoCProvider.RegisterSingleton<ISystemProxyProvider>(localize);
            Mvx.IoCProvider.RegisterSingleton<IDataFolderPath>(storage);
            var app = new RenroFenApplication();
            // Looks up a non-public instance method by name and invokes it with no arguments. A
            // misspelled name makes GetMethod give null, so the test fails with an exception.
            object Step(string name) => typeof(RenroFenApplication).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(app, null);

            Step("RegisterServices");
            // InitializeOptionsAsync returns a Task; it is awaited so that it completes before
            // InitializeCulture runs.
            await (Task)Step("InitializeOptionsAsync");
            Step("InitializeCulture");
            Step("InitializeCountryCode");

            // Resolved from the container only after all four steps have run.
            var options = Mvx.IoCProvider.Resolve<IOptionService>();
            Assert.Equal(language, options.ApplicationCultureInfo.ToString());
            // Name of the culture the app passed to SetLocale on the fake device.
            Assert.Equal(language, localize.Locale.Name);
            Assert.Equal(region, options.DataCultureInfo.ToString());
            Assert.Equal(regionFromLanguage, options.IsDataPackageDownloadedBasedOnLanguage);
        }
    }
}
