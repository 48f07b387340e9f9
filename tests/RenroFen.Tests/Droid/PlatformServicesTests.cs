/*
 * Defines Fake, a DispatchProxy that answers calls on service interfaces in these tests, and tests
 * several Android-side services: the device culture reported by Localize, the folder layout under
 * the personal folder, two visibility converters, and the advanced timer.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Android.Views;
using DataLayer.Portable;
using MvvmCross;
using MvvmCross.Converters;
using MvvmCross.IoC;
using RenroFen.Droid.Converters;
using RenroFen.Droid.i18n;
using RenroFen.Droid.Media;
using RenroFen.Droid.Services;
using RenroFen.Services;
using Xunit;

namespace RenroFen.Tests.Droid
{
    /// <summary>
    /// Answers the members a test sets and the default of every other one.
    /// </summary>
    public class Fake : DispatchProxy
    {
        /// <summary>
        /// This is the only value a test can set; the proxy returns it for any interface getter
        /// with the same name.
        /// </summary>
        public ApplicationCultureInfo DataCultureInfo { get; set; }

        /// <summary>
        /// DispatchProxy.Create needs T to be an interface; the object it returns is a Fake, which
        /// is why a test can cast it through object to set DataCultureInfo.
        /// </summary>
        public static T Of<T>() => DispatchProxy.Create<T, Fake>();

        /// <summary>
        /// Calls are matched in order: the DataCultureInfo getter, then a return type of exactly
        /// Task, which gets a completed task. Void methods and reference types get null, so a
        /// method returning Task&lt;T&gt; also gets null. Other value types get their default, such
        /// as false for bool.
        /// </summary>
        protected override object Invoke(MethodInfo method, object[] args)
        {
            if (method.Name == "get_DataCultureInfo")
                return DataCultureInfo;
            if (method.ReturnType == typeof(System.Threading.Tasks.Task))
                return System.Threading.Tasks.Task.CompletedTask;
            return method.ReturnType == typeof(void) || !method.ReturnType.IsValueType ? null : Activator.CreateInstance(method.ReturnType);
        }
    }

    [Collection("Mvx")]
    public class PlatformServicesTests
    {
        /// <summary>
        /// "de-CH" stays as it is, "gsw-CH" becomes "de-CH", "ms-MY" is reduced to "ms", and the
        /// invariant culture ("") falls back to "en-GB".
        /// </summary>
        [Theory]
        [InlineData("de-CH", "de-CH")]
        [InlineData("gsw-CH", "de-CH")]
        [InlineData("ms-MY", "ms")]
        [InlineData("", "en-GB")]
        public void TheDeviceCultureIsTheAndroidLocaleAsDotNetNamesIt(string locale, string culture)
        {
            var previous = CultureInfo.CurrentCulture;
            // The current culture is restored in finally, so the next cases and tests are not
            // affected.
            CultureInfo.CurrentCulture = new CultureInfo(locale);
            try
            {
                Assert.Equal(culture, new Localize().PlatformCulture.PlatformString);
            }
            finally
            {
                CultureInfo.CurrentCulture = previous;
            }
        }

        [Fact]
        public void DataFoldersAreMadeUnderThePersonalFolderPerDataPackageCulture()
        {
            // Android's Personal folder is the app's files; here it is $HOME/Documents.
            var home = Directory.CreateTempSubdirectory().FullName;
            var previous = Environment.GetEnvironmentVariable("HOME");
            // HOME points at the temporary folder, so Documents under it serves as the personal
            // folder until finally restores the old value.
            Environment.SetEnvironmentVariable("HOME", home);
            var personal = Directory.CreateDirectory(Path.Combine(home, "Documents")).FullName;
            try
            {
                var options = Fake.Of<IOptionService>();
                Mvx.IoCProvider = new MvxIoCContainer();
                // DataFolderPath is expected to read the options from the container, so the fake
                // is registered on a fresh container first; its DataCultureInfo starts as null.
                Mvx.IoCProvider.RegisterSingleton(options);
                var folders = new DataFolderPath();

                // With no data culture, the data package folder is null, while the project
                // pictures folder does not depend on the culture.
                Assert.Null(folders.DataPackageFolderPath);
                Assert.Equal(Path.Combine(personal, "ProjectPictures"), folders.ProjectPicturesPath);

                ((Fake)(object)options).DataCultureInfo = ApplicationCultureInfo.Create("de-CH");
                // The same DataFolderPath instance now returns culture-based paths, so the culture
                // is read each time a path is accessed, not when the instance is constructed.
                Assert.Equal(Path.Combine(personal, "de-CH"), folders.DataPackageFolderPath);
                Assert.Equal(Path.Combine(personal, "Valvovan", "de-CH"), folders.ValvoVanFolderPath);
                // The downloads folder is expected to exist on disk, not only to be computed.
                Assert.True(Directory.Exists(folders.DownloadsPath));
                Assert.Equal(Path.Combine(personal, "Downloads", "de-CH"), folders.DownloadsPath);
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", previous);
                Directory.Delete(home, true);
            }
        }

        /// <summary>
        /// A true flag or a non-empty text gives Visible; false or empty text gives Gone; a
        /// parameter of true inverts the result, so a true flag becomes Gone.
        /// </summary>
        [Theory]
        [InlineData(true, null, ViewStates.Visible)]
        [InlineData(false, null, ViewStates.Gone)]
        [InlineData(true, true, ViewStates.Gone)]
        public void VisibilityFollowsAFlagOrATextAndTrueAsParameterInvertsIt(bool shown, object invert, ViewStates visibility)
        {
            IMvxValueConverter fromFlag = new BoolToVisibilityValueConverter();
            IMvxValueConverter fromText = new StringToVisibilityValueConverter();

            Assert.Equal(visibility, fromFlag.Convert(shown, typeof(ViewStates), invert, CultureInfo.InvariantCulture));
            Assert.Equal(visibility, fromText.Convert(shown ? "text" : "", typeof(ViewStates), invert, CultureInfo.InvariantCulture));
        }

        [Fact]
        public async Task TheTimerTicksEveryIntervalUntilStopped()
        {
            Xamarin.Forms.Forms.Init(new Android.App.Application(), null);
            using var timer = new AdvancedTimerService();
            var ticked = new TaskCompletionSource<bool>();
            // The interval is 20; TrySetResult lets later ticks call the callback without throwing
            // once the task has completed.
            timer.InitTimer(20, (sender, e) => ticked.TrySetResult(true));

            timer.StartTimer();
            // The five-second delay keeps the test from hanging if the timer never ticks.
            Assert.Same(ticked.Task, await Task.WhenAny(ticked.Task, Task.Delay(5000)));
            timer.StopTimer();

            // After StopTimer, the timer reports itself as disabled.
            Assert.False(timer.IsTimerEnabled);
        }
    }
}
