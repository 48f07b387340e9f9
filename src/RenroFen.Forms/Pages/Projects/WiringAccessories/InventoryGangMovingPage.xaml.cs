/*
 * Hides the room selection header as the list scrolls down by shifting it upward, and slides it
 * back into place when the user scrolls up; the scroll handler is attached each time the page
 * appears.
 */
using System;
using RenroFen.ViewModels.Projects.WiringAccessories;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace RenroFen.Forms.Pages.Projects.WiringAccessories
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryGangMovingPage : BasePage<InventoryGangMovingViewModel>
    {
        public InventoryGangMovingPage() : base()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            collectionView.Scrolled += CollectionView_Scrolled;
            base.OnAppearing();
        }

        private void CollectionView_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            // The offset is truncated to an int, so the header keeps moving while at least a whole
            // pixel of it is still showing.
            var currentTranslation = Convert.ToInt32(RoomSelectionView.TranslationY);
            if (currentTranslation > -RoomSelectionView.Height && e.VerticalDelta > 0)
            {
                // Example: with TranslationY at -30 and a downward delta of 10, the header moves
                // to -40.
                var newTranslation = RoomSelectionView.TranslationY + -e.VerticalDelta;
                RoomSelectionView.TranslationY = newTranslation;
            }
            else if (currentTranslation != 0 && e.VerticalDelta < 0 && Math.Abs(e.VerticalDelta) > 0)
            {
                // Any upward scroll snaps the header fully back over 200 ms.
                RoomSelectionView.TranslateTo(0, 0, 200, Easing.CubicOut);
            }
        }
    }
}
