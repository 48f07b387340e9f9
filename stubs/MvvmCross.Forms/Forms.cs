// Stand-in for MvvmCross.Forms (not served here): pages and presentation attributes, written from the app's callers.
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using Xamarin.Forms;

namespace MvvmCross.Forms.Views
{
    /// <summary>
    /// A page whose view model is its BindingContext. The hosting platform view drives the view
    /// model's lifecycle (ViewAppearing and the rest), not the page.
    /// </summary>
    public class MvxContentPage : ContentPage
    {
        public IMvxViewModel ViewModel
        {
            get => BindingContext as IMvxViewModel;
            set => BindingContext = value;
        }
    }

    public class MvxContentPage<TViewModel> : MvxContentPage where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel
        {
            get => BindingContext as TViewModel;
            set => BindingContext = value;
        }
    }
}

namespace MvvmCross.Forms.Presenters.Attributes
{
    public class MvxContentPagePresentationAttribute : MvxBasePresentationAttribute
    {
        public bool Animated { get; set; } = true;

        public bool WrapInNavigationPage { get; set; } = true;
    }
}
