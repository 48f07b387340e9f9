/*
 * Code-behind for a catalog product view that sets up the image carousel template and, on phones,
 * swaps two externally supplied fixed "add to project" buttons as the scroll view moves. The
 * caller passes both fixed buttons into the scroll handler, which shows the top one once the
 * inline button scrolls above the viewport, shows the bottom one while the inline button is still
 * below it, and fades both out while the inline button is on screen.
 */
using System;
using System.Threading.Tasks;
using RenroFen.Forms.Converters;
using Telerik.XamarinForms.PdfViewer;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.CustomControls.Catalog
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValvovanProductView : ContentView
    {
        public ValvovanProductView()
        {
            InitializeComponent();
            imagesCarouselView.ItemTemplate = CreateImageItemTemplate();
        }

        /// <summary>
        /// async void so it can await fades from an event; ConfigureAwait(true) resumes on the
        /// captured context to set IsVisible.
        /// </summary>
        public async void HandleScrollViewScrolled(object sender, ScrolledEventArgs e, Button addToProjectButtonTopFixed, Button addToProjectButtonBottomFixed)
        {

            if (Device.Idiom != TargetIdiom.Phone || !this.AddToProjectButton.IsVisible || !(sender is ScrollView scrollView))
            {
                return;
            }

            // Inline button's top within the scroll content, e.g. grid Y 400 plus button Y 200
            // gives 600.
            double scrollHeaderStartPoint = this.ProductInformationGrid.Y + this.AddToProjectButton.Y;
   
            if (e.ScrollY >= scrollHeaderStartPoint)
            {
                if(!addToProjectButtonTopFixed.IsVisible)
                {
                    addToProjectButtonBottomFixed.IsVisible = false;
                    addToProjectButtonTopFixed.IsVisible = true;
                    await addToProjectButtonTopFixed.FadeTo(0.9999999, 150, Easing.CubicIn).ConfigureAwait(true);
                }
                // Also hides the bottom button when the top one was already showing.
                if(addToProjectButtonBottomFixed.IsVisible)
                {
                    addToProjectButtonBottomFixed.IsVisible = false;
                }
            }
            else if(scrollHeaderStartPoint + this.AddToProjectButton.Height >= scrollView.Height + e.ScrollY)
            {
                if(!addToProjectButtonBottomFixed.IsVisible)
                {
                    addToProjectButtonTopFixed.IsVisible = false;
                    addToProjectButtonBottomFixed.IsVisible = true;
                    await addToProjectButtonBottomFixed.FadeTo(0.9999999, 150, Easing.CubicIn).ConfigureAwait(true);
                }
            }
            else
            {
                if(addToProjectButtonTopFixed.IsVisible)
                {
                    await addToProjectButtonTopFixed.FadeTo(0, 150, Easing.CubicInOut).ConfigureAwait(true);
                    // Hidden only after the fade finishes, so the fade-out stays visible.
                    addToProjectButtonTopFixed.IsVisible = false;
                }
                else if (addToProjectButtonBottomFixed.IsVisible)
                {
                    await addToProjectButtonBottomFixed.FadeTo(0, 150, Easing.CubicInOut).ConfigureAwait(true);
                    addToProjectButtonBottomFixed.IsVisible = false;
                }
            }
        }
    }
}
