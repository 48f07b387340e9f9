/*
 * Lets the user copy a set of pictures from one album into another album, or into a new album
 * created from a popup. Prepare stores the pictures and source album, ViewAppearing loads the
 * target album list, and either CopyToAlbumCommand or the popup calls CopyPicturesToAlbumAsync.
 * That method writes each picture and its thumbnail into the target album's folders through
 * SavePhoto, then closes the view with the album name and picture count. The popup view model is
 * owned by this class and holds a back-reference to it, which it uses to hide itself and to start
 * the copy.
 */
using Acr.UserDialogs;
using DataLayer.Valvovan.Device;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace RenroFen.ViewModels.Showroom
{
    public class CopyAlbumPicturesViewModel : BaseNavigationViewModel<CopyAlbumPicturesParameter, CopyAlbumPicturesResult>
    {
        /// <summary>
        /// Bounds passed to ConvertImage as both width and height: 300 for thumbnails, 2048 for
        /// full pictures, with JPEG quality 100 for both.
        /// </summary>
        private const int ConstantMaxImageThumbnailSize = 300;
        private const int ConstantJpegCompressionQuality = 100;
        private const int ConstantMaxImageSize = 2048;
        private readonly IAlbumsRepository _albumsRepository;
        private readonly IAlbumService _albumService;
        private readonly IImageFileService _imageFileService;

        private ICommand _copyToAlbumCommand;
        private ICommand _createNewAlbumCommand;
        private ObservableCollection<MvxNotifyPropertyChanged> _albumsList;
        private ObservableCollection<AlbumPictureItemViewModel> _pictureList;
        private bool _isCreateNewAlbumPopupVisible;
        /// <summary>
        /// Album the pictures come from; it is used to find each full-size picture and is left out
        /// of the target list.
        /// </summary>
        private Guid _sourceAlbumGuid;

        public CreateNewAlbumPopupViewModel CreateNewAlbumPopupViewModel { get; set; }

        public CopyAlbumPicturesViewModel(IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            IAlbumsRepository albumsRepository,
            IAlbumService albumService,
            IImageFileService imageFileService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _albumsRepository = albumsRepository;
            _albumService = albumService;
            _imageFileService = imageFileService;

            // The popup is built through the IoC container rather than navigated to, so its
            // lifecycle is driven by hand through SetupViewModel; the back-reference set next lets
            // it hide itself and call CopyPicturesToAlbumAsync.
            CreateNewAlbumPopupViewModel = Mvx.IoCProvider.IoCConstruct<CreateNewAlbumPopupViewModel>();
            CreateNewAlbumPopupViewModel.ParentViewModel = this;
        }

        public ObservableCollection<MvxNotifyPropertyChanged> AlbumsList
        {
            get => _albumsList;
            set => SetProperty(ref _albumsList, value);
        }

        public ObservableCollection<AlbumPictureItemViewModel> PictureList
        {
            get => _pictureList;
            set => SetProperty(ref _pictureList, value);
        }

        public ICommand CreateNewAlbumCommand
        {
            get => _createNewAlbumCommand;
            set => SetProperty(ref _createNewAlbumCommand, value);
        }

        public ICommand CopyToAlbumCommand
        {
            get => _copyToAlbumCommand;
            set => SetProperty(ref _copyToAlbumCommand, value);
        }

        public bool IsCreateNewAlbumPopupVisible
        {
            get => _isCreateNewAlbumPopupVisible;
            set => SetProperty(ref _isCreateNewAlbumPopupVisible, value);
        }

        public Guid SourceAlbumGuid
        {
            get => _sourceAlbumGuid;
            set => SetProperty(ref _sourceAlbumGuid, value);
        }

        public override async void ViewAppearing()
        {
            // Skips the reload when the view is already closed.
            if (IsClosed)
            {
                return;
            }

            base.ViewAppearing();

            await LoadAlbumAsync();
        }

        public override void Prepare(CopyAlbumPicturesParameter parameter)
        {
            // Copies the passed pictures into a new collection for binding.
            PictureList = new ObservableCollection<AlbumPictureItemViewModel>(parameter.PictureList);
            SourceAlbumGuid = parameter.AlbumGuid;
        }

        /// <summary>
        /// For each picture, ImagePath is the thumbnail in the source album; the full-size path is
        /// looked up from it, and both are re-encoded into the target album. PictureNumber is the
        /// size of PictureList, not a count of files written: SavePhoto catches its own errors, so
        /// the loop continues past a picture that failed. An exception thrown outside SavePhoto
        /// stops the loop, is logged, and leaves the view open.
        /// </summary>
        public async void CopyPicturesToAlbumAsync(Guid albumGuid, string albumName)
        {
            try
            {
                foreach (var picture in PictureList)
                {
                    string sourceImagePath = _albumService.GetAlbumPictureFromThumbnail(SourceAlbumGuid, picture.ImagePath);

                    SavePhoto(sourceImagePath, picture.ImagePath, albumGuid);
                }

                await NavigationService.Close(this, new CopyAlbumPicturesResult()
                {
                    AlbumName = albumName,
                    PictureNumber = PictureList.Count
                });
            }
            catch (Exception ex)
            {
                Logger.AddError(ex, "Saving the picture failed");
            }
        }

        protected override void SetupCommands()
        {
            // Both commands share the base CanExecute guard; the copy command receives the tapped
            // album item as its parameter.
            CopyToAlbumCommand = new MvxCommand<AlbumItemViewModel>(OnCopyToAlbumCommand, CanExecute);
            CreateNewAlbumCommand = new MvxCommand(OnCreateNewAlbumCommand, CanExecute);

            base.SetupCommands();
        }

        private void OnCreateNewAlbumCommand()
        {
            // Resets the popup (default name, commands) before showing it.
            CreateNewAlbumPopupViewModel.SetupViewModel();
            IsCreateNewAlbumPopupVisible = true;
        }

        private void OnCopyToAlbumCommand(AlbumItemViewModel album)
        {
            CopyPicturesToAlbumAsync(album.AlbumGuid, album.Name);
        }

        private async Task LoadAlbumAsync()
        {
            var albumItemViewModel = new ObservableCollection<MvxNotifyPropertyChanged>();
            var albums = await _albumsRepository.GetAllAsync();

            // add "New Album" first in the album list
            albumItemViewModel.Add(new CreateNewAlbumItemViewModel());

            // AlbumsList is only assigned when the repository returns at least one album; with
            // none, it keeps its previous value and the "New Album" entry built above is not
            // published.
            if (albums.Any())
            {
                foreach (Album album in albums)
                {
                    // Thumbnails are read for every album, including the source album, which is
                    // then skipped.
                    List<string> albumPictures = _albumService.GetAlbumThumbnailPictures(album.Guid, true);

                    // The source album is excluded so pictures cannot be copied onto themselves.
                    if (album.Guid != SourceAlbumGuid)
                    {
                        // add album to the view model
                        albumItemViewModel.Add(new AlbumItemViewModel
                        {
                            AlbumId = album.Id,
                            Name = album.AlbumName,
                            Description = albumPictures.Count() == 1 ? $"{albumPictures.Count()} {Message.Portable.Resources.AppResources.ShowroomScreenOnePictureText}" : $"{albumPictures.Count()} {Message.Portable.Resources.AppResources.ShowroomScreenMultiplePicturesText}",
                            ImagePath = albumPictures.Any() ? albumPictures.FirstOrDefault() : "",
                            HasAlbumPicture = albumPictures != null && albumPictures.Count != 0,
                            AlbumGuid = album.Guid
                        });
                    }
                }

                AlbumsList = new MvxObservableCollection<MvxNotifyPropertyChanged>(albumItemViewModel);
            }
        }

        private void SavePhoto(string sourceImagePath, string sourceThumbnailPath, Guid albumGuid)
        {
            try
            {
                var basePath = _albumService.GetAlbumFilePath(albumGuid.ToString());
                var baseThumbnailPath = _albumService.GetThumbnailAlbumFilePath(albumGuid.ToString());

                // The new file name is the current UTC time down to milliseconds
                // (yyyyMMddHHmmssfff) plus the source file's extension. The same name is used in
                // both the album folder and the thumbnail folder, so a picture and its thumbnail
                // pair up by name.
                var imageFileName = $"{DateTime.UtcNow:yyyyMMddHHmmssfff}{Path.GetExtension(sourceImagePath)}";

                var imagePath = Path.Combine(basePath, imageFileName);

                // compressing incoming picture and save the compressed picture on device storage
                _imageFileService.ConvertImage(sourceImagePath, ConstantMaxImageSize, ConstantMaxImageSize, imagePath, ConstantJpegCompressionQuality);

                var thumbnailPath = Path.Combine(baseThumbnailPath, imageFileName);

                // compressing incoming thumbnail and save the compressed thumbnail on device storage
                _imageFileService.ConvertImage(sourceThumbnailPath, ConstantMaxImageThumbnailSize, ConstantMaxImageThumbnailSize, thumbnailPath, ConstantJpegCompressionQuality);
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed so the caller's loop goes on with the next
                // picture.
                Logger.AddError(ex, "Saving the picture failed");
            }
        }
    }
}
