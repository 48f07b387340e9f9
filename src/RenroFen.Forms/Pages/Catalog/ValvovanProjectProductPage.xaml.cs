/*
 * Hosts a product page whose scroll position drives the product view's two fixed add-to-project
 * buttons, unless the view model is obsolete. While the page is visible, every scroll of the
 * scroll view is passed to the product view along with both buttons. When the page appears at the
 * top, it scrolls down one unit so that an initial scroll event reaches that handler.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using RenroFen.ViewModels.Catalog;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Forms.CustomControls;
using System.Threading.Tasks;

namespace RenroFen.Forms.Pages.Catalog
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValvovanProjectProductPage : BasePage<ValvovanProjectProductViewModel>
    {
        public ValvovanProjectProductPage()
        {
            InitializeComponent();
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            if (!ViewModel.IsObsolete)
            {
                // Subscribing before the nudge below lets its Scrolled event reach the handler.
                scrollView.Scrolled += ScrollView_Scrolled;

                if (scrollView.ScrollY == 0.0)
                {
                    await scrollView.ScrollToAsync(0, 1, true).ConfigureAwait(true);
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (!ViewModel.IsObsolete)
            {
                // This removes the handler attached in OnAppearing, so showing the page again does
                // not subscribe it a second time.
                scrollView.Scrolled -= ScrollView_Scrolled;
            }
        }

        private void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            if (!ViewModel.IsObsolete)
            {
                valvovanProductView.HandleScrollViewScrolled(sender, e, AddToProjectButtonTopFixed, AddToProjectButtonBottomFixed);
            }
        }
    }
}
