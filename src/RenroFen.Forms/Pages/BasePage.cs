/*
 * Base for MvvmCross content pages typed by their view model; its constructor runs for every
 * derived page and turns on the iOS safe area, so content stays inside the notch and
 * home-indicator insets.
 */
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using FFImageLoading.Svg.Forms;
using MvvmCross.Forms.Views;
using MvvmCross.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Point = Xamarin.Forms.Point;


namespace RenroFen.Forms.Pages
{
    public class BasePage<TViewModel> : MvxContentPage<TViewModel>
        where TViewModel : class, IMvxViewModel
    {
        public BasePage()
        {
            On<iOS>().SetUseSafeArea(true);
        }
    }
}
