/*
 * Lets the user add one picture to a room's inventory, either by taking a photo with the camera or
 * by picking one from the gallery. Prepare stores the room id. Both commands first check and
 * request the runtime permissions they need; if one is refused, a dialog offers the device
 * settings or closes the view. A returned file goes to SavePhotoAsync, which copies it into the
 * project/room picture folder under a timestamp name, writes a thumbnail with the same name into
 * the thumbnail folder, and closes the view with the thumbnail path as the result. Once a file has
 * been returned, _isPhotoTaken makes both commands' can-execute checks false.
 */
namespace RenroFen.ViewModels.Projects.WiringAccessories
{
    using System;
    using System.IO;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Acr.UserDialogs;
    using DataLayer.Storage.Installation.WiringAccessories;
    using MvvmCross.Commands;
    using MvvmCross.Logging;
    using MvvmCross.Navigation;
    using Parameters;
    using RenroFen.Services;
    using Message.Portable.Resources;
    using Results;
    using Xamarin.Essentials;
    using Xamarin.Forms;
#pragma warning disable IDE0069 // Disposable fields should be disposed

    public class InventoryAddPictureViewModel
        : BaseNavigationViewModel<InventoryAddPictureParameter, InventoryAddPictureResult>
    {
        /// <summary>
        /// Largest thumbnail width and height in pixels; the same value is passed for both bounds
        /// to ConvertImage.
        /// </summary>
        private const int ConstantMaxImageThumbnailSize = 300;
        private const int ConstantJpegCompressionQuality = 100;
        private readonly IInventoryPicturesService _inventoryPicturesService;
        private readonly IProjectStateService _projectStateService;
        private readonly IMediaPickerService _mediaPickerService;
        private IImageFileService _imageFileService;
        private ICommand _openCameraCommand;
        private ICommand _loadGalleryCommand;
        /// <summary>
        /// Set to true as soon as a picker returns a file, before the save starts. It is never
        /// reset here, so a second capture or pick is refused for the life of this view model.
        /// </summary>
        private bool _isPhotoTaken;
        /// <summary>
        /// Comes from the navigation parameter in Prepare; together with the project guid it
        /// selects the picture and thumbnail folders, so Prepare must run before either command.
        /// </summary>
        private int _roomUniqueId;

        public InventoryAddPictureViewModel(
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            IInventoryPicturesService inventoryPicturesService,
            IProjectStateService projectStateService,
            IImageFileService imageFileService,
            IMediaPickerService mediaPickerService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _inventoryPicturesService = inventoryPicturesService;
            _projectStateService = projectStateService;
            _imageFileService = imageFileService;
            _mediaPickerService = mediaPickerService;
        }

        public ICommand OpenCameraCommand
        {
            get => _openCameraCommand;
            set => SetProperty(ref _openCameraCommand, value);
        }

        public ICommand LoadGalleryCommand
        {
            get => _loadGalleryCommand;
            set => SetProperty(ref _loadGalleryCommand, value);
        }

        /// <summary>
        /// The viewFinishing argument is ignored and the base always receives false.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(false);
        }

        public override void Prepare(InventoryAddPictureParameter parameter)
        {
            _roomUniqueId = parameter.RoomUniqueId;
        }

        protected override void SetupCommands()
        {
            // The camera and gallery commands share the same guard, so accepting a file from
            // either one blocks both.
            OpenCameraCommand = new MvxAsyncCommand(
                OnOpenCameraCommandAsync,
                () => CanExecute() && !_isPhotoTaken);

            LoadGalleryCommand = new MvxAsyncCommand(
                OnLoadGalleryCommandAsync,
                () => CanExecute() && !_isPhotoTaken);
            base.SetupCommands();
        }

        /// <summary>
        /// A null file returns without closing the view. Otherwise the view is always closed, even
        /// after a logged failure. ImagePath is the thumbnail path, or null when an exception
        /// occurs before that path is assigned.
        /// </summary>
        private async Task SavePhotoAsync(FileResult file, Guid projectGuid)
        {
            if (file == null)
            {
                return;
            }

            string tmpFilePath = null;
            try
            {
                var inventoryPicturesFolderPath = _inventoryPicturesService.CreateInventoryPicturesFolderIfEmpty(projectGuid, _roomUniqueId);
                var inventoryPicturesThumbnailFolderPath = _inventoryPicturesService.CreateInventoryPicturesThumbnailsFolderIfEmpty(projectGuid, _roomUniqueId);

                // The name is 17 digits of UTC time down to milliseconds plus the source
                // extension, so a source ending in .jpg gives 17 digits followed by .jpg; two
                // saves within the same millisecond would get the same name.
                var fileName = $"{DateTime.UtcNow:yyyyMMddHHmmssfff}{Path.GetExtension(file.FullPath)}";

                // FileMode.Create overwrites any existing file of that name in the room's picture
                // folder.
                using (var stream = await file.OpenReadAsync())
                using (var newStream = File.Open(Path.Combine(inventoryPicturesFolderPath, fileName), FileMode.Create, FileAccess.Write))
                {
                    stream.CopyTo(newStream);

                    newStream.Close();
                    stream.Close();
                }

                // Create thumbnail
                tmpFilePath = Path.Combine(inventoryPicturesThumbnailFolderPath, fileName);

                int maxImageSize; // smaller size increases performance of loading images
                int compressionQuality;

                maxImageSize = ConstantMaxImageThumbnailSize;
                compressionQuality = ConstantJpegCompressionQuality;

                // Reads the copy just written to disk rather than the picker stream, which is why
                // it must follow the using block that finishes and closes the copy.
                _imageFileService.ConvertImage(Path.Combine(inventoryPicturesFolderPath, fileName), maxImageSize, maxImageSize, tmpFilePath, compressionQuality);
            }
            catch (Exception e)
            {
                // The exception is logged and swallowed; control falls through to the close below.
                Logger.AddError(e, "Saving the picture failed");
            }

            await NavigationService.Close(this, new InventoryAddPictureResult { ImagePath = tmpFilePath });
        }

        /// <summary>
        /// The status is checked first and a request is made only when it is not already granted;
        /// the result is true only if the final status is Granted.
        /// </summary>
        private async Task<bool> CheckHasStoragePermissionAsync()
        {
            PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.StorageWrite>();
            }

            return status == PermissionStatus.Granted;
        }

        /// <summary>
        /// ConfirmAsync returns true for the Settings button, which opens the app's system settings
        /// and leaves this view open. The OK button returns false and closes this view.
        /// </summary>
        private async Task DisplayStoragePermissionErrorAsync()
        {
            var confirm = await UserDialogs.ConfirmAsync(
                AppResources.ProjectPicturesPopUpLoadDeviceSettingsText,
                AppResources.ProjectPicturesPopUpLoadDeviceSettingsTitle,
                AppResources.GlobalSettings,
                AppResources.GlobalOK,
                null);

            if (confirm)
            {
                AppInfo.ShowSettingsUI();
            }
            else
            {
                await OnCloseCommandAsync();
            }
        }

        #region Camera Picture Handling

        /// <summary>
        /// Checks run in this order: camera permission, storage permission, then camera
        /// availability. Each refusal shows its own dialog and stops.
        /// </summary>
        private async Task OnOpenCameraCommandAsync()
        {
            if (!await CheckHasCameraPermissionAsync())
            {
                // show error to user and allow him to take action by himself
                await DisplayCameraPermissionErrorAsync();
                return;
            }

            if (!await CheckHasStoragePermissionAsync())
            {
                // show error to user and allow him to take action by himself
                await DisplayStoragePermissionErrorAsync();
                return;
            }

            if (_mediaPickerService.IsCameraAvailable)
            {
                var file = await _mediaPickerService.TakePhotoAsync();

                // Cancelling the camera leaves the view open and the commands enabled.
                if (file == null)
                {
                    return;
                }

                _isPhotoTaken = true;

                await SavePhotoAsync(file, _projectStateService.Project.Guid);
            }
            else
            {
                // Without a camera, only a console message is written and the view stays open.
                Console.WriteLine("Taking photos is not available on the simulator");
            }
        }

        private async Task<bool> CheckHasCameraPermissionAsync()
        {
            PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.Camera>();
            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.Camera>();
            }

            return status == PermissionStatus.Granted;
        }

        private async Task<bool> CheckHasPhotosPermissionAsync()
        {
            PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.Photos>();

            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.Photos>();
            }

            return status == PermissionStatus.Granted;
        }

        /// <summary>
        /// Uses the same dialog texts as the storage error and the same Settings/close behaviour.
        /// </summary>
        private async Task DisplayPhotosPermissionErrorAsync()
        {
            var confirm = await UserDialogs.ConfirmAsync(
                AppResources.ProjectPicturesPopUpLoadDeviceSettingsText,
                AppResources.ProjectPicturesPopUpLoadDeviceSettingsTitle,
                AppResources.GlobalSettings,
                AppResources.GlobalOK,
                null);

            if (confirm)
            {
                AppInfo.ShowSettingsUI();
            }
            else
            {
                await OnCloseCommandAsync();
            }
        }

        /// <summary>
        /// Unlike the photos and storage dialogs, this one uses the camera-specific settings texts.
        /// </summary>
        private async Task DisplayCameraPermissionErrorAsync()
        {
            var confirm = await UserDialogs.ConfirmAsync(
                AppResources.ProjectPicturesPopUpSettingsText,
                AppResources.ProjectPicturesPopUpSettingsTitle,
                AppResources.GlobalSettings,
                AppResources.GlobalOK,
                null);

            if (confirm)
            {
                AppInfo.ShowSettingsUI();
            }
            else
            {
                await OnCloseCommandAsync();
            }
        }

        /// <summary>
        /// No camera availability check is made here. Cancelling the picker leaves the view open
        /// and the commands enabled.
        /// </summary>
        private async Task OnLoadGalleryCommandAsync()
        {
            // Ensure permissions before actual picture picking
            if (!await HasPermissionForPhotosAsync())
            {
                // exit method if permissions are not granted
                return;
            }

            var photo = await _mediaPickerService.PickPhotoAsync();

            if (photo == null)
            {
                return;
            }

            _isPhotoTaken = true;

            await SavePhotoAsync(photo, _projectStateService.Project.Guid);
        }

        /// <summary>
        /// Photos permission is always required. Storage write permission is checked only on
        /// Android and only after photos permission was granted, so at most one error dialog is
        /// shown.
        /// </summary>
        private async Task<bool> HasPermissionForPhotosAsync()
        {
            var hasPermissions = true;

            if (!await CheckHasPhotosPermissionAsync())
            {
                // show error to user and allow him to take action by himself
                await DisplayPhotosPermissionErrorAsync();
                hasPermissions = false;
            }

            if (hasPermissions && Device.RuntimePlatform == Device.Android)
            {
                if (!await CheckHasStoragePermissionAsync())
                {
                    // show error to user and allow him to take action by himself
                    await DisplayStoragePermissionErrorAsync();
                    hasPermissions = false;
                }
            }

            return hasPermissions;
        }
        #endregion
    }
}
