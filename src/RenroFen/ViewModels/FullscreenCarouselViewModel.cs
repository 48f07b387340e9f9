/*
 * Shows a list of image file names full screen, starting at a given position, and on closing hands
 * the current position back to the caller. Prepare copies the navigation parameter into bindable
 * properties. ImagePosition has a public, change-notifying setter, so whatever value it holds when
 * the view closes is the one returned.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;

namespace RenroFen.ViewModels
{
    public class FullscreenCarouselViewModel : BaseNavigationViewModel<FullscreenCarouselParameter, SelectedImageResult>
    {
        public FullscreenCarouselViewModel(IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService) : base(logProvider, navigationService, userDialogs, analyticsService)
        {
        }

        private string _title;

        private ObservableCollection<string> _images;

        private int _imagePosition;

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public ObservableCollection<string> Images
        {
            get => _images;
            set => SetProperty(ref _images, value);
        }

        public int ImagePosition
        {
            get => _imagePosition;
            set => SetProperty(ref _imagePosition, value);
        }

        public override void Prepare(FullscreenCarouselParameter parameter)
        {
            Title = parameter.Title;
            // The ObservableCollection constructor copies the names, so adding or removing items
            // here never changes the caller's sequence; a null ImageFileNames makes this
            // constructor throw.
            Images = new ObservableCollection<string>(parameter.ImageFileNames);
            ImagePosition = parameter.ImagePosition;
        }

        protected override async Task OnCloseCommandAsync()
        {
            // The result carries the position current at close time, not the one from Prepare; if
            // nothing changed it, the caller gets back the same parameter.ImagePosition.
            await NavigationService.Close(this, new SelectedImageResult { Index = ImagePosition });
        }
    }
}
