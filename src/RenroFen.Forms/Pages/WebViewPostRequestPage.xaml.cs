/*
 * Hosts a web view whose back requests, raised by an interaction object from the view model, step
 * back through web history and close the page through the view model's CloseCommand once no
 * history remains. Each binding-context change binds InteractionProperty to the context's
 * BackButtonInteraction; the property-changed callback hands the value to the CLR setter, which
 * moves the Requested handler from the old interaction to the new one. Back and forward taps only
 * move through history.
 */
using System;
using MvvmCross.ViewModels;
using MvvmCross.Binding.BindingContext;
using Xamarin.Forms;
using RenroFen.ViewModels;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewPostRequestPage : BasePage<WebViewPostRequestViewModel>
    {

        /// <summary>
        /// Registered under the name BackButtonInteraction; its changed callback is the only route
        /// from the binding into the CLR property.
        /// </summary>
        public static readonly BindableProperty InteractionProperty = BindableProperty.Create(nameof(BackButtonInteraction), typeof(IMvxInteraction), typeof(WebViewPostRequestPage),propertyChanged:OnBackButtonInteractionChanged);
        private IMvxInteraction _backButtonInteraction;

        public IMvxInteraction BackButtonInteraction
        {
            get { return _backButtonInteraction; }
            // Detaching before replacing keeps at most one handler attached, so reassigning the
            // same object does not subscribe twice.
            set
            {
                if (_backButtonInteraction != null)
                {
                    _backButtonInteraction.Requested -= BackButtonInteraction_Requested;
                }

                _backButtonInteraction = value;
                if (_backButtonInteraction != null)
                {
                    _backButtonInteraction.Requested += BackButtonInteraction_Requested;
                }
            }
        }


        bool _firstload = true;
        
        public WebViewPostRequestPage()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // No Source is set, so the path resolves against the new BindingContext each time.
            var binding = new Binding() { Path = nameof(BackButtonInteraction) };
            SetBinding(InteractionProperty, binding);
        }

        private static void OnBackButtonInteractionChanged(BindableObject bindable, object oldValue, object newValue)
        {

            (bindable as WebViewPostRequestPage).BackButtonInteraction = (IMvxInteraction)newValue; ;
        }

        /// <summary>
        /// Example: with one page loaded, CanGoBack is false, so CloseCommand runs if it can
        /// execute; a null view model or command makes the request do nothing.
        /// </summary>
        private void BackButtonInteraction_Requested(object sender, EventArgs e)
        {
            if (WebViewPostRequest.CanGoBack)
            {
                if (Xamarin.Forms.Device.RuntimePlatform == Device.iOS)
                {
                    WebViewPostRequest.GoBackNative();
                }
                else
                {
                    WebViewPostRequest.GoBack();
                }
            }
            else
            {
                var vm = ViewModel;

                if (vm?.CloseCommand != null)
                {
                    if (vm.CloseCommand.CanExecute(null))
                    {
                        vm.CloseCommand.Execute(null);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike a back request, this never closes the page when history is empty.
        /// </summary>
        void GoBackRecognizer_Tapped(object sender, EventArgs e)
        {
            if (WebViewPostRequest.CanGoBack)
            {
                if (Xamarin.Forms.Device.RuntimePlatform == Device.iOS)
                {
                    WebViewPostRequest.GoBackNative();
                }
                else
                {
                    WebViewPostRequest.GoBack();
                }
            }
        }

        void GoForwardRecognizer_Tapped(object sender, EventArgs e)
        {
            // Without forward history the tap does nothing.
            if (WebViewPostRequest.CanGoForward)
            {

                if (Xamarin.Forms.Device.RuntimePlatform == Device.iOS)
                {
                    WebViewPostRequest.GoForwardNative();
                }
                else
                {
                    WebViewPostRequest.GoForward();
                }
            }
        }
    }
}
