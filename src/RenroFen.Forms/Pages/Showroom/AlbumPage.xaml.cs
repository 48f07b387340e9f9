/*
 * Page code for an album: the constructor installs the picture template and a toast command, and
 * each binding context change pushes that command into the view model so it can show toasts. A
 * toast fades a grid in, holds it, then fades it out on the main thread.
 */
using System;
using System.Windows.Input;
using FFImageLoading.Forms;
using MvvmCross;
using MvvmCross.Commands;
using RenroFen.ViewModels;
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Showroom;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Showroom {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlbumPage : BasePage<AlbumViewModel> {
        public AlbumPage() {
            InitializeComponent();
            collectionView.ItemTemplate = CreateAlbumPictureTemplate();
            ToastCommand = new MvxCommand<string>(ShowToast);
        }

        public ICommand ToastCommand {
            get => (ICommand) GetValue(ToastCommandProperty);
            set => SetValue(ToastCommandProperty, value);
        }

        protected override void OnBindingContextChanged() {
            base.OnBindingContextChanged();

            // OneWayToSource writes the page's command into the view model's ToastCommand, the
            // reverse of a normal binding.
            SetBinding(ToastCommandProperty, new Binding(nameof(ToastCommand), BindingMode.OneWayToSource));
        }

        private async void ShowToast(string message) {
            Device.BeginInvokeOnMainThread(async () => {
                // Cancelling first lets a new message restart the fade sequence rather than wait
                // behind a running one.
                toastGrid.CancelAnimations();
                toastMessageLabel.Text = message;

                await toastGrid.FadeTo(0.9999999, 500, Easing.CubicInOut);
                // Going from 0.9999999 to 1 over 2000 ms keeps the toast visible for about two
                // seconds before it fades out.
                await toastGrid.FadeTo(1, 2000, Easing.CubicInOut);
                await toastGrid.FadeTo(0, 500, Easing.CubicOut);
            });
        }

        private void CachedImage_BindingContextChanged(object sender, EventArgs e) {
            // A null binding context is skipped, so no image source is set then.
            if (sender is CachedImage image && image.BindingContext != null) {
                AlbumPictureItemViewModel viewModel = image.BindingContext as AlbumPictureItemViewModel;
                image.Source = viewModel.ImagePath;
            }
        }
    }
}
