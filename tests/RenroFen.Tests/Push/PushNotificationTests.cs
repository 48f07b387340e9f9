/*
 * Starts the app in a temporary data folder for each test and drives the push notification side.
 * The tests cover the key and installation id the SDK holds, turning app notifications off and on,
 * and tapping delivered notifications whose deeplinks start sign-in or open a tab. Show navigates
 * to a view model and returns it from the top activity; Deliver builds a notification with the
 * SDK's key and installation id and a Welcome text. Dispose turns notifications back on, restores
 * HOME and deletes the folder, so one test's switch-off does not reach the next.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Acr.UserDialogs.Infrastructure;
using Android.App;
using Com.Batch.Android;
using Message.Portable.Resources;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using RenroFen.Droid.Views;
using RenroFen.Extensions;
using RenroFen.Host;
using RenroFen.Results;
using RenroFen.ViewModels;
using RenroFen.ViewModels.Account;
using RenroFen.ViewModels.Help;
using RenroFen.ViewModels.Home;
using RenroFen.ViewModels.Showroom;
using RenroFen.ViewModels.Settings;
using RenroFen.Tests.Droid;
using Xunit;

namespace RenroFen.Tests.Push
{
    /// <summary>The app started by the host, with the push SDK stand-in behind 001's binding.</summary>
    [Collection("Mvx")]
    public class PushNotificationTests : IDisposable
    {
        private readonly string _home = Environment.GetEnvironmentVariable("HOME");
        private readonly string _dataFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public PushNotificationTests()
        {
            // Cleared before the start, so the records the tests read come only from this run.
            DialogDriver.Clear();
            AppHost.Run(_dataFolder, new StringWriter(), 300);
        }

        public void Dispose()
        {
            NotificationManager.SwitchAppNotifications(true);
            Environment.SetEnvironmentVariable("HOME", _home);
            Directory.Delete(_dataFolder, true);
        }

        private static T Show<T>() where T : class, IMvxViewModelResult<EmptyResult>
        {
            // Not awaited: the view model is read from the top activity as soon as Navigate
            // returns, and the assert fails if another view model is on top.
            Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<T, EmptyResult>();
            return Assert.IsAssignableFrom<T>(((IMvxAndroidView)ActivityThread.Top).ViewModel);
        }

        /// <summary>
        /// Returns null when the app's notifications are off, as the second test checks.
        /// </summary>
        private static PushNotification Deliver(string deeplink) => PushSdk.Deliver(PushSdk.ApiKey, PushSdk.InstallationId, "Welcome", deeplink);

        [Fact]
        public void TheSdkHoldsTheAppsKeyAndItsInstallationIdIsShownInDeveloperSettings()
        {
            Assert.Equal("YOUR_BATCH_PROD_API_KEY", PushSdk.ApiKey);

            var settings = Show<DeveloperSettingsViewModel>();
            // The installation id arrives after the screen opens, so the test polls for it.
            ScreensTests.Until(() => settings.BatchInstallationId != null);

            Assert.False(string.IsNullOrEmpty(settings.BatchInstallationId));
            Assert.Equal(PushSdk.InstallationId, settings.BatchInstallationId);
        }

        [Fact]
        public void NotificationsTurnedOffAndOnFromMyAccountReachTheSdk()
        {
            var account = Show<MyAccountViewModel>();
            ScreensTests.Until(() => account.NotificationsValueLabel == AppResources.GlobalOn);
            // The queued true answers the dialog the command raises; the command then asks for the
            // app settings, which shows up as a recorded device request.
            DialogDriver.Answers.Enqueue(true);
            account.GoToNotificationsCommand.Execute(null);
            Assert.Contains("Settings: app settings", Xamarin.Essentials.DeviceRequests.All);

            // Turned off outside the app: the label follows, and a delivered notification comes
            // back null.
            NotificationManager.SwitchAppNotifications(false);
            ScreensTests.Until(() => account.NotificationsValueLabel == AppResources.GlobalOff);
            Assert.Equal(AppResources.GlobalOff, account.NotificationsValueLabel);
            Assert.Null(Deliver(null));

            NotificationManager.SwitchAppNotifications(true);
            ScreensTests.Until(() => account.NotificationsValueLabel == AppResources.GlobalOn);
            Assert.Equal(AppResources.GlobalOn, account.NotificationsValueLabel);
            Assert.NotNull(Deliver(null));
        }

        [Fact]
        public void ATappedNotificationWithTheCreateAccountLinkOpensTheAppAndStartsTheSignIn()
        {
            // Starts from the main screen, so the tap below brings that screen back.
            Mvx.IoCProvider.Resolve<IMvxNavigationService>().ReplaceImmediatelyAsync<MainViewModel>().Wait();
            // The user leaves the app; the notification brings it back.
            ActivityThread.MoveTaskToBack();
            // No dialog has appeared yet, so the one checked below comes from the link.
            Assert.Empty(DialogDriver.Records);

            // The create_account link brings MainView back to the top and starts a sign-in.
            Deliver("create_account").Tap();

            Assert.IsType<MainView>(ActivityThread.Top);
            // No sign-in server answers here: the sign-in that the link started reports it.
            ScreensTests.Until(() => DialogDriver.Records.Any(r => r.Title == AppResources.LoginServerErrorTitle));
            Assert.Contains(DialogDriver.Records, r => r.Title == AppResources.LoginServerErrorTitle);
        }

        [Fact]
        public void TappedNotificationsOpenTheTabsTheirLinksNameAndAnUnknownLinkStaysOnHome()
        {
            Mvx.IoCProvider.Resolve<IMvxNavigationService>().ReplaceImmediatelyAsync<MainViewModel>().Wait();
            var main = Assert.IsType<MainView>(ActivityThread.Top);

            // go_to_nowhere is not a known link, and it must leave the home tab showing.
            foreach (var (link, tab) in new[] { ("go_to_nowhere", typeof(HomeTabViewModel)), ("go_to_support", typeof(HelpTabViewModel)), ("go_to_showroom", typeof(ShowroomTabViewModel)) })
            {
                ActivityThread.MoveTaskToBack();
                Deliver(link).Tap();
                // The same MainView instance returns to the top each time; only its current tab
                // changes.
                ScreensTests.Until(() => ActivityThread.Top == main && main.CurrentViewModel?.GetType() == tab);
            }
            // The showroom tab has loaded: with no showroom link in this market, it shows the albums.
            ScreensTests.Until(() => ((ShowroomTabViewModel)main.CurrentViewModel).IsMyAlbumsTabSelected);
        }
    }
}
