/*
 * Checks that a result passed when a screen is closed reaches the awaiting caller before the
 * caller's view appears again. A minimal caller activity and view model open the zoom image screen
 * and await its EmptyResult. The loader, navigation service, presenter, dialogs and analytics fake
 * are registered by hand on a fresh container, and the caller is started through ActivityThread.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using RenroFen.Droid;
using RenroFen.Droid.Presenters;
using RenroFen.Droid.Views;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels;
using Xunit;

namespace RenroFen.Tests.Droid
{
    [Collection("Mvx")]
    public class NavigationResultTests
    {
        public class CallerView : MvxActivity
        {
        }

        public class CallerViewModel : MvxViewModel
        {
            /// <summary>
            /// Result is set only when the awaited Navigate returns.
            /// </summary>
            public EmptyResult Result { get; private set; }
            public EmptyResult ResultWhenBack { get; private set; }

            /// <summary>
            /// The zoom screen is given an empty image list, which is enough to open it.
            /// </summary>
            public async Task OpenAsync() => Result = await Mvx.IoCProvider.Resolve<IMvxNavigationService>()
                .Navigate<ZoomImageViewModel, ZoomImageParameter, EmptyResult>(new ZoomImageParameter { Images = new List<string>() });

            /// <summary>
            /// This copies whatever Result holds when the caller reappears, so ResultWhenBack
            /// equals the closing result only if Navigate had already returned by then.
            /// </summary>
            public override void ViewAppeared() => ResultWhenBack = Result;
        }

        [Fact]
        public async Task AClosedScreensResultReachesTheCallerBeforeItsScreenComesBack()
        {
            Mvx.IoCProvider = new MvxIoCContainer();
            new Setup().InitializePrimary();
            Xamarin.Forms.Forms.Init(new Application(), null);
            Mvx.IoCProvider.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxNavigationService, MvxNavigationService>();
            Mvx.IoCProvider.RegisterSingleton<IMvxViewPresenter>(new CustomViewPresenter(new[] { typeof(Setup).Assembly }));
            Mvx.IoCProvider.RegisterSingleton(UserDialogs.Instance);
            Mvx.IoCProvider.RegisterSingleton(Fake.Of<IAnalyticsService>());
            ActivityThread.StartActivity(null, new Intent(null, typeof(CallerView)));
            // The caller's view model is taken from the activity that was just started.
            var caller = (CallerViewModel)((CallerView)ActivityThread.Top).ViewModel;

            // OpenAsync is not awaited, so the test can close the zoom screen while the caller is
            // still waiting.
            var open = caller.OpenAsync();
            var zoom = Assert.IsType<ZoomImageView>(ActivityThread.Top);
            var result = new EmptyResult();
            await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close((ZoomImageViewModel)zoom.ViewModel, result);

            // The five-second delay keeps the test from hanging if the closing result never
            // arrives.
            Assert.Same(open, await Task.WhenAny(open, Task.Delay(5000)));
            // The same instance that was passed to Close has to be the one seen when the caller
            // reappears.
            Assert.Same(result, caller.ResultWhenBack);
        }
    }
}
