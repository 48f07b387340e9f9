/*
 * Shows the pictures passed in a PictureDetailsParameter one at a time. Images is a window over
 * _parameter.Pictures: it starts with the chosen picture and its neighbours and grows as the user
 * swipes to either edge. _currentPositionGlobalList tracks the same picture in the full list, and
 * OnCurrentImageChangedCommand keeps it in step with CurrentImage. Prepare must run before
 * ViewAppearing, which builds the window. Deleting removes the file through the service matching
 * the item's type and drops the item from both lists. It also records the thumbnail path, and
 * these paths are returned in a PictureDetailsResult when the screen closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using Xamarin.Essentials;

namespace RenroFen.ViewModels
{
    public class PictureDetailsViewModel
        : BaseNavigationViewModel<PictureDetailsParameter, PictureDetailsResult>
    {
        private readonly IProjectPicturesService _projectPicturesService;
        private readonly IProjectStateService _projectStateService;
        private readonly IInventoryPicturesService _inventoryPicturesService;
        private readonly IAlbumService _albumService;

        private ObservableCollection<GenericPictureItemViewModel> _images;
        private GenericPictureItemViewModel _currentImage;
        private bool _areOptionsAvailable;
        private int _currentPosition;
        /// <summary>
        /// Thumbnail paths of deleted pictures; the list is created in ViewAppearing and handed
        /// back on close.
        /// </summary>
        private List<string> _deletedImages;
        private ICommand _currentImageChangedCommand;
        private ICommand _changeOptionsAvailabilityCommand;
        private ICommand _shareCommand;
        private ICommand _deleteCommand;

        private PictureDetailsParameter _parameter;

        /// <summary>
        /// Index within Images of the last image seen; comparing it with the new index tells a
        /// forward swipe from a backward one.
        /// </summary>
        private int _previousPosition = -1;
        /// <summary>
        /// Index into _parameter.Pictures of the picture on screen, so it can differ from
        /// CurrentPosition, which indexes the smaller Images window.
        /// </summary>
        private int _currentPositionGlobalList;
        private bool _isDataLoaded;
        /// <summary>
        /// The first CurrentImageChanged call only records the starting index and moves nothing.
        /// </summary>
        private bool _isFirstLoad = true;

        /// <summary>
        /// Raised on iOS tablets instead of sharing directly; DisplaySharePopupAsync is public and
        /// takes the bounds as a rectangle.
        /// </summary>
        public MvxInteraction CalculateShareIconBoundsInteraction { get; } = new MvxInteraction();

        public PictureDetailsViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService,
            IUserDialogs userDialogs, IAnalyticsService analyticsService, IProjectPicturesService projectPicturesService,
            IProjectStateService projectStateService, IInventoryPicturesService inventoryPicturesService, IAlbumService albumService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _projectPicturesService = projectPicturesService;
            _projectStateService = projectStateService;
            _inventoryPicturesService = inventoryPicturesService;
            _albumService = albumService;
        }

        public ObservableCollection<GenericPictureItemViewModel> Images
        {
            get => _images;
            set => SetProperty(ref _images, value);
        }

        public GenericPictureItemViewModel CurrentImage
        {
            get => _currentImage;
            set => SetProperty(ref _currentImage, value);
        }

        public int CurrentPosition
        {
            get => _currentPosition;
            set => SetProperty(ref _currentPosition, value);
        }

        public bool AreOptionsAvailable
        {
            get => _areOptionsAvailable;
            set => SetProperty(ref _areOptionsAvailable, value);
        }

        public ICommand ChangeOptionsAvailabilityCommand
        {
            get => _changeOptionsAvailabilityCommand;
            set => SetProperty(ref _changeOptionsAvailabilityCommand, value);
        }

        public ICommand CurrentImageChangedCommand
        {
            get => _currentImageChangedCommand;
            set => SetProperty(ref _currentImageChangedCommand, value);
        }

        public ICommand ShareCommand
        {
            get => _shareCommand;
            set => SetProperty(ref _shareCommand, value);
        }

        public ICommand DeleteCommand
        {
            get => _deleteCommand;
            set => SetProperty(ref _deleteCommand, value);
        }

        public override void Prepare(PictureDetailsParameter parameter)
        {
            _parameter = parameter;
            // Options start visible; ChangeOptionsAvailabilityCommand toggles them.
            AreOptionsAvailable = true;
        }

        public override void ViewAppearing()
        {
            if( IsClosed )
            {
                return;
            }

            base.ViewAppearing();

            // The window is built only once, so returning to this view keeps the current window
            // and position.
            if( !_isDataLoaded )
            {
                _currentPositionGlobalList = _parameter.PicturePosition;

                var previousImage = GetPreviousImage();
                var nextImage = GetNextImage();

                var imagesToAdd = new List<GenericPictureItemViewModel>();

                if( previousImage != null )
                {
                    imagesToAdd.Add( previousImage );
                }

                // GetCurrentImage returns null if PicturePosition is out of range, and that null
                // is still added to the window.
                var currentImage = GetCurrentImage();
                imagesToAdd.Add( currentImage );

                if( nextImage != null )
                {
                    imagesToAdd.Add( nextImage );
                }

                Images = new ObservableCollection<GenericPictureItemViewModel>( imagesToAdd );

                _deletedImages = new List<string>();

                // CurrentPosition must point at the chosen picture inside the window. For example,
                // global index 0 gives [p0, p1] at position 0, and index 4 gives [p3, p4, p5] at
                // position 1.
                CurrentPosition = previousImage == null ? 0 : 1;

                _isDataLoaded = true;
            }
        }

        public async Task DisplaySharePopupAsync(Rectangle rectangle)
        { 
            var request = new ShareFileRequest
            {
                Title = "Contoso.jpg",
                File = new ShareFile( CurrentImage.ImagePath )
            };

            // The bounds anchor the share sheet; other platforms pass Rectangle.Empty.
            request.PresentationSourceBounds = rectangle;

            await Share.RequestAsync( request );
        }

        protected override void SetupCommands()
        {
            CurrentImageChangedCommand = new MvxCommand( OnCurrentImageChangedCommand, CanExecute );
            ChangeOptionsAvailabilityCommand = new MvxCommand( OnChangeOptionsAvailabilityCommand, CanExecute );
            // The third argument false disallows concurrent executions, so a second tap cannot
            // start another delete while one is running.
            DeleteCommand = new MvxAsyncCommand( OnDeleteCommandAsync, CanExecute, false );
            ShareCommand = new MvxAsyncCommand( OnShareCommandAsync, CanExecute, false );

            base.SetupCommands();
        }

        protected override async Task OnCloseCommandAsync()
        {
            // When nothing was deleted, the screen closes with a null result.
            if(_deletedImages.Any())
            {
                await NavigationService.Close( this, new PictureDetailsResult
                {
                    DeletedProjectPicturesList = _deletedImages
                } );
            }
            else
            {
                await NavigationService.Close( this, null );
            }
        }

        private async Task OnShareCommandAsync()
        {
            if( DeviceInfo.Platform == DevicePlatform.iOS
                && DeviceInfo.Idiom == DeviceIdiom.Tablet )
            {
                CalculateShareIconBoundsInteraction.Raise();
            }
            else
            {
                await DisplaySharePopupAsync( Rectangle.Empty );
            }
        }

        private async Task OnDeleteCommandAsync()
        {
            if(!await UserDialogs.ConfirmAsync( AppResources.PictureDetailsScreenDeleteQuestion,
                null, AppResources.GlobalDelete, AppResources.GlobalCancel ) )
            {
                return;
            }

            // The thumbnail path is looked up before the picture is deleted. An item matching none
            // of these cases deletes nothing but is still removed from both lists below.
            switch( CurrentImage )
            {
                case InventoryPictureItemViewModel inventoryPictureItemViewModel:
                    _deletedImages.Add( _inventoryPicturesService.GetThumbnailFromInventoryPicture( _projectStateService.Project.Guid, inventoryPictureItemViewModel.ImagePath, inventoryPictureItemViewModel.UniqueRoomId ) );
                    _inventoryPicturesService.DeletePicture( _projectStateService.Project.Guid, inventoryPictureItemViewModel.ImagePath, inventoryPictureItemViewModel.UniqueRoomId );
                    break;
                case ProjectPictureItemViewModel projectPictureItemViewModel:
                    _deletedImages.Add( _projectPicturesService.GetThumbnailFromProjectPicture( _projectStateService.Project.Guid, projectPictureItemViewModel.ImagePath ) );
                    _projectPicturesService.DeletePicture( _projectStateService.Project.Guid, projectPictureItemViewModel.ImagePath );
                    break;
                case AlbumPictureItemViewModel albumPictureItemViewModel:
                    _deletedImages.Add( _albumService.GetThumbnailFromAlbumPicture( albumPictureItemViewModel.Guid, albumPictureItemViewModel.ImagePath ) );
                    _albumService.DeletePicture( albumPictureItemViewModel.Guid, albumPictureItemViewModel.ImagePath );
                    break;
            }

            var item = CurrentImage;
            var oldPosition = -1;
            var oldNumberOfItems = Images.Count;

            // The position is remembered only when the deleted item is the last one in the window,
            // because removing it leaves CurrentPosition past the end.
            if( Images.LastOrDefault() == CurrentImage && Images.Count > 1 )
            {
                oldPosition = CurrentPosition;
            }

            Images.Remove( item );
            // Keeps the full list aligned with the window, so the global index now points at the
            // picture that followed the deleted one.
            _parameter.Pictures.RemoveAt( _currentPositionGlobalList );

            if( !Images.Any() )
            {
                await NavigationService.Close( this, new PictureDetailsResult
                {
                    DeletedProjectPicturesList = _deletedImages
                } );
            }
            else
            {
                // Re-syncs the global index with the new CurrentImage and may add a neighbour at
                // either end of the window.
                OnCurrentImageChangedCommand();

                if( oldPosition > -1 )
                {
                    Images = new ObservableCollection<GenericPictureItemViewModel>( Images );

                    // The position is shifted by the change in count. With three items at position
                    // 2, deleting leaves two items, giving 2 + 2 - 3 = 1, the new last item; if a
                    // picture was prepended, the count is 3 and the position stays 2.
                    CurrentPosition = oldPosition + Images.Count - oldNumberOfItems;
                }
            }
        }

        private void OnChangeOptionsAvailabilityCommand()
        {
            AreOptionsAvailable = !AreOptionsAvailable;
        }

        private void OnCurrentImageChangedCommand()
        {
            // The result is -1 if CurrentImage is no longer in Images.
            var newPosition = Images.IndexOf( CurrentImage );

            if( _isFirstLoad )
            {
                _previousPosition = newPosition;
                _isFirstLoad = false;
                return;
            }

            // A move counts as forward only if the window index grew and a later picture exists in
            // the full list.
            if( _previousPosition < newPosition
                && _currentPositionGlobalList < _parameter.Pictures.Count - 1 )
            {
                _currentPositionGlobalList++;
                _previousPosition = newPosition;

                // More pictures are appended only when the user reaches the last window item and
                // the window does not yet hold every picture.
                if( Images.Count < _parameter.Pictures.Count && newPosition == Images.Count - 1 )
                {
                    // Next
                    var nextImage = GetNextImage();

                    if( nextImage != null )
                    {
                        Images.Add( nextImage );
                    }
                }
            }
            else
            {
                // Previous
                if( _currentPositionGlobalList > 0 )
                {
                    // Every change not counted as forward lands here, including an unchanged index
                    // or a forward move at the last picture; the global index is stepped back but
                    // never below zero.
                    _currentPositionGlobalList--;
                }

                _previousPosition = newPosition;

                // Reaching the first window item prepends the preceding picture, which shifts
                // every existing window index up by one.
                if( Images.Count < _parameter.Pictures.Count && newPosition == 0 )
                {
                    // Prepend
                    var previousImage = GetPreviousImage();

                    if( previousImage != null )
                    {
                        Images.Insert( 0, previousImage );
                    }
                }
            }
        }

        private GenericPictureItemViewModel GetCurrentImage()
        {
            // Returns null when there are no pictures or the global index is outside the list.
            if( _parameter.Pictures != null
                && _currentPositionGlobalList >= 0
                && _currentPositionGlobalList < _parameter.Pictures.Count() )
            {
                return _parameter.Pictures.ElementAt( _currentPositionGlobalList );
            }

            return null;
        }

        private GenericPictureItemViewModel GetPreviousImage()
        {
            // Returns null at index 0 because there is no earlier picture.
            if( _parameter.Pictures != null
                && _currentPositionGlobalList > 0 )
            {
                return _parameter.Pictures.ElementAt( _currentPositionGlobalList - 1 );
            }

            return null;
        }

        private GenericPictureItemViewModel GetNextImage()
        {
            // Returns null when the current picture is the last one in the list.
            if( _parameter.Pictures != null
                && _currentPositionGlobalList + 1 < _parameter.Pictures.Count() )
            {
                return _parameter.Pictures.ElementAt( _currentPositionGlobalList + 1 );
            }

            return null;
        }
    }
}
