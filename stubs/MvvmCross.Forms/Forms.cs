// Stand-in for MvvmCross.Forms (not served here): pages and presentation attributes, written from the app's callers.
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using Xamarin.Forms;

namespace MvvmCross.Forms.Views
{
    /// <summary>
    /// A page whose view model is its BindingContext. Appearing, it raises its view model's
    /// ViewAppearing and ViewAppeared; disappearing, ViewDisappearing and ViewDisappeared; popped,
    /// ViewDestroy. A page hosted by a platform view of the same view model leaves that to the view.
    /// </summary>
    public class MvxContentPage : ContentPage
    {
        public IMvxViewModel ViewModel
        {
            get => BindingContext as IMvxViewModel;
            set => BindingContext = value;
        }

        /// <summary>Set by the platform: the view hosting the page shows its view model and drives its lifecycle.</summary>
        public bool IsHostedByViewModelsView { get; set; }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (IsHostedByViewModelsView)
                return;
            ViewModel?.ViewAppearing();
            ViewModel?.ViewAppeared();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (IsHostedByViewModelsView)
                return;
            ViewModel?.ViewDisappearing();
            ViewModel?.ViewDisappeared();
        }

        /// <summary>Called by the platform when the page is popped for good.</summary>
        public void OnPopped()
        {
            if (!IsHostedByViewModelsView)
                ViewModel?.ViewDestroy();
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
