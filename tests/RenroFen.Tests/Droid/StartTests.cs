/*
 * Starts the Android side of the app piece by piece and checks four behaviours: secure storage
 * waiting for a top activity, navigation to a view model's activity and its close, HTML binding on
 * a TextView, and back navigation inside a tab. Each test but the last builds a fresh IoC
 * container and runs Setup.InitializePrimary, so registrations never carry over between tests. The
 * last test builds its activity and fragment directly. The Mvx collection makes xUnit run these
 * tests one at a time with the other classes that share the static container and the activity
 * thread.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.Widget;
using AndroidX.Fragment.App;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using RenroFen.Droid;
using RenroFen.Droid.Extensions;
using RenroFen.Droid.Presenters;
using RenroFen.Droid.Services;
using RenroFen.Droid.Views;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace RenroFen.Tests.Droid
{
    [Collection("Mvx")]
    public class StartTests
    {
        /// <summary>
        /// An empty activity: the start target for the storage test and the binding host for the
        /// HTML test.
        /// </summary>
        public class Screen : MvxActivity
        {
        }

        public class Model
        {
            public string Text { get; set; }
        }

        private static void SetUp()
        {
            Mvx.IoCProvider = new MvxIoCContainer();
            new Setup().InitializePrimary();
        }

        [Fact]
        public async Task SecureStorageWaitsUntilTheFirstActivityIsOnTop()
        {
            SetUp();
            var awaiter = Mvx.IoCProvider.Resolve<ITopActivityAwaiter>();
            // The awaiter and the current-top-activity service are one instance, so the activity
            // started below is the one the awaiter sees.
            Assert.Same(Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>(), awaiter);

            var read = new SecureStorageService(awaiter).GetUsernameAsync();
            await Task.Delay(50);
            // With no activity started, the read is still pending after 50 ms.
            Assert.False(read.IsCompleted);

            ActivityThread.StartActivity(null, new Intent(null, typeof(Screen)));
            // WhenAny returns whichever task finishes first; getting the read back means it
            // completed within 5 s of the activity start rather than timing out.
            Assert.Same(read, await Task.WhenAny(read, Task.Delay(5000)));
        }

        [Fact]
        public async Task NavigationShowsTheViewModelsActivityWithItsPageAndClosingItAnswersTheCaller()
        {
            SetUp();
            // Xamarin.Forms is initialised before the presenter builds any Forms page.
            Xamarin.Forms.Forms.Init(new Application(), null);
            Mvx.IoCProvider.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxNavigationService, MvxNavigationService>();
            Mvx.IoCProvider.RegisterSingleton<IMvxViewPresenter>(new CustomViewPresenter(new[] { typeof(Setup).Assembly }));
            Mvx.IoCProvider.RegisterSingleton(UserDialogs.Instance);
            Mvx.IoCProvider.RegisterSingleton(Fake.Of<IAnalyticsService>());
            var navigation = Mvx.IoCProvider.Resolve<IMvxNavigationService>();

            // Not awaited: the returned task completes only when the view model is closed, so
            // awaiting it here would never let the test reach the close.
            var closed = navigation.Navigate<ZoomImageViewModel, ZoomImageParameter, EmptyResult>(new ZoomImageParameter { Images = new List<string>() });

            var view = Assert.IsType<ZoomImageView>(ActivityThread.Top);
            var page = Assert.IsType<PageFragment>(view.SupportFragmentManager.FindFragmentById(Resource.Id.content_frame));
            // The Forms page in the content frame is bound to the very view model of the activity.
            Assert.Same(view.ViewModel, page.Page.BindingContext);
            Assert.False(closed.IsCompleted);

            await navigation.Close(view.ViewModel);
            Assert.True(view.IsFinishing);
            // Closing the view model finishes the activity and completes the navigation task
            // within 5 s.
            Assert.Same(closed, await Task.WhenAny(closed, Task.Delay(5000)));
        }

        [Fact]
        public void HtmlBoundToATextViewShowsAsText()
        {
            SetUp();
            var screen = new Screen();
            var label = new TextView(screen);

            // The binding is set up before any data context exists; assigning the context
            // afterwards pushes Text through the HTML binding.
            screen.CreateBinding(label).For(v => v.BindableTextWithHtml()).To<Model>(m => m.Text).Apply();
            screen.BindingContext.DataContext = new Model { Text = "<b>Done</b><br/>Fish &amp; chips" };

            // Worked example: the b tags are dropped, the br tag becomes a newline and &amp;
            // becomes &, giving Done, a newline, then Fish & chips.
            Assert.Equal("Done\nFish & chips", label.Text);
        }

        [Fact]
        public void ATabGoesBackThroughItsOwnPagesDownToItsRoot()
        {
            // Needs no IoC setup: the tab and its activity are built directly.
            var activity = new FragmentActivity();
            var tab = new TabFragment();
            activity.SupportFragmentManager.BeginTransaction().Add(Resource.Id.tabHome, tab).Commit();
            IMvxViewModel root = Fake.Of<IMvxViewModel>(), page = Fake.Of<IMvxViewModel>();

            // Each Navigate stacks a fragment with its view model; the first one becomes the tab's
            // root.
            tab.Navigate(new Fragment(), root);
            tab.Navigate(new Fragment(), page);
            Assert.Same(page, tab.GetLastViewModel());

            // Back pops the top page and reports true; at the root it reports false and the root
            // stays.
            Assert.True(tab.OnBackPressed());
            Assert.Same(root, tab.GetLastViewModel());
            Assert.False(tab.OnBackPressed());
            Assert.Same(root, tab.GetLastViewModel());
        }
    }
}
