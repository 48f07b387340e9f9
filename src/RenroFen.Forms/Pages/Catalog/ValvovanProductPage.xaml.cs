/*
 * Code-behind for a product page that gives its view model a toast command, forwards scroll events
 * to the embedded product view so it can place the fixed add-to-project buttons, and shows a
 * timed, partly bold toast. The constructor creates the command, and a OneWayToSource binding
 * pushes it into the view model. Scroll handling is attached on appearing and detached on
 * disappearing, and only while the view model is not obsolete.
 */
using FFImageLoading.Forms;
using Message.Portable.Resources;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.ViewModels.Catalog;
using System;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Catalog
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValvovanProductPage : BasePage<ValvovanProductViewModel>
    {
        public static readonly BindableProperty ToastCommandProperty = BindableProperty.Create(nameof(ToastCommand), typeof(System.Windows.Input.ICommand), typeof(ProductDocumentsPage), null, BindingMode.OneWay);

        public ValvovanProductPage()
        {
            InitializeComponent();

            // The command is stored before any binding exists, so the OneWayToSource binding below
            // has a value to push.
            ToastCommand = new MvvmCross.Commands.MvxCommand<Tuple<string, string>>(ShowToast);
        }

        public System.Windows.Input.ICommand ToastCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(ToastCommandProperty); }
            set { SetValue(ToastCommandProperty, value); }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (ViewModel.IsObsolete == false)
            {
                scrollView.Scrolled += ScrollView_Scrolled;

                if (scrollView.ScrollY == 0)
                {
                    // Moving one pixel down from the top raises a Scrolled event, so the buttons
                    // get placed before the user scrolls.
                    await scrollView.ScrollToAsync(0D, 1D, true).ConfigureAwait(true);
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (ViewModel.IsObsolete == false)
            {
                scrollView.Scrolled -= ScrollView_Scrolled;
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The binding is re-applied on each context change so that a newly assigned view model
            // also receives this page's toast command.
            SetBinding(ToastCommandProperty, new Binding { Path = nameof(ToastCommand), Mode = BindingMode.OneWayToSource });
        }

        private void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            if (ViewModel.IsObsolete == false)
            {
                valvovanProductView.HandleScrollViewScrolled(sender, e, AddToProjectButtonTopFixed, AddToProjectButtonBottomFixed);
            }
        }

        private void ShowToast(Tuple<string, string> tuple)
        {
            // Marshals to the UI thread because the command may be invoked from elsewhere.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Stops a toast that is still fading so the new one restarts cleanly.
                toastGrid.CancelAnimations();

                var source = string.Format(CultureInfo.CurrentCulture, AppResources.ValvovanProductAddedToProject, tuple.Item1, tuple.Item2);
                // This relies on the formatted text beginning with Item1; for example, "Valve" and
                // "X" give a bold "Valve" followed by the rest.
                var firstPartLength = tuple.Item1.Length;

                var spanOne = new Span
                {
                    Text = source.Substring(0, firstPartLength),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 16
                };

                var spanTwo = new Span
                {
                    Text = source.Substring(firstPartLength, source.Length - firstPartLength),
                    FontSize = 16
                };

                var formattedString = new FormattedString();
                formattedString.Spans.Add(spanOne);
                formattedString.Spans.Add(spanTwo);

                toastTitleLabel.FormattedText = formattedString;

                await toastGrid.FadeTo(0.9999999D, 500, Easing.CubicInOut).ConfigureAwait(true);
                // The opacity barely changes here, so this step holds the toast visible for 3
                // seconds, and the hold can still be cancelled.
                await toastGrid.FadeTo(1D, 3000, Easing.CubicInOut).ConfigureAwait(true);
                await toastGrid.FadeTo(0D, 500, Easing.CubicOut).ConfigureAwait(true);
            });
        }
    }
}
