/*
 * Lets the user add one picture to the current project, either by taking it with the camera or by
 * picking it from the gallery. The page then closes and returns the thumbnail's path. Each command
 * first asks for the permissions it needs; if one is refused, a dialog offers the device settings
 * or closes the page. A taken or picked file is copied into the project's picture folder under a
 * time-stamped name, and a thumbnail is written with the same name in the thumbnails folder. The
 * project's Guid comes from the project state service's Project, cast to IGuidBasedObject.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Message.Portable.Resources;
using DataLayer.Portable;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Extensions;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenroFen.ViewModels.Projects
{
    public class AddPictureViewModel : BaseNavigationViewModelResult<AddPictureResult>
    {
        /// <summary>
        /// Passed as both the width and the height bound when the thumbnail is made.
        /// </summary>
        private const int ConstantMaxImageThumbnailSize = 300; //px
        private const int ConstantJpegCompressionQuality = 100; //in %

        private readonly IProjectPicturesService _projectPicturesService;
        private readonly IProjectStateService _projectStateService;
        private readonly IMediaPickerService _mediaPickerService;
        private readonly IImageFileService _imageFileService;

        private ICommand _openCameraCommand;
        private ICommand _loadGalleryCommand;
        
        /// <summary>
        /// Set once a photo has been obtained; both command predicates test it, so a second capture
        /// or pick is not offered while the first one is being saved.
        /// </summary>
        private bool _isPhotoTaken;

        public AddPictureViewModel(
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            IProjectPicturesService projectPicturesService,
            IProjectStateService projectStateService,
            IImageFileService imageFileService,
            IMediaPickerService mediaPickerService) :
            base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _projectPicturesService = projectPicturesService;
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
        /// Always hands false to the base, whatever the caller passes for viewFinishing.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(false);
        }

        protected override void SetupCommands()
        {
            // Both commands share the base CanExecute plus the _isPhotoTaken guard, so they stay
            // enabled only until a file has been chosen.
            OpenCameraCommand = new MvxAsyncCommand(
                OnOpenCameraCommandAsync,
                () => CanExecute() && !_isPhotoTaken);

            LoadGalleryCommand = new MvxAsyncCommand(
                OnLoadGalleryCommandAsync,
                () => CanExecute() && !_isPhotoTaken);

            base.SetupCommands();
        }

        /// <summary>
        /// Does nothing for a null file, so the page only closes here when there is a file to save.
        /// </summary>
        private async Task SavePhotoAsync(FileResult file, Guid projectGuid)
        {
            if (file != null)
            {
                // Stays null if any step below throws, so the caller receives a result whose
                // ImagePath is null rather than an exception.
                string thumbnailPath = null;

                try
                {

                    // Both folders are created if needed before anything is written into them.
                    var projectPicturesFolderPath = _projectPicturesService.CreateProjectPicturesFolderIfEmpty(projectGuid);
                    var thumbnailsFolderPath = _projectPicturesService.CreateProjectPicturesThumbnailsFolderIfEmpty(projectGuid);

                    //Create photo file name
                    var fileName = $"{DateTime.UtcNow:yyyyMMddHHmmssfff}{Path.GetExtension(file.FullPath)}";
                    // The new name is the UTC time down to milliseconds (17 digits) followed by
                    // the source's extension, so a picked ".jpg" becomes seventeen digits plus
                    // ".jpg"; the thumbnail reuses that same name in its own folder.
                    using (var stream = await file.OpenReadAsync())
                    {
                        using (var newStream = File.Open(Path.Combine(projectPicturesFolderPath, fileName), FileMode.Create, FileAccess.Write))
                        {
                            // The full picture is copied synchronously from the source stream into
                            // the new file, and the thumbnail is only made after this copy.
                            stream.CopyTo(newStream);

                            //Close file stream after copy
                            newStream.Close();
                            stream.Close();
                        }
                    }

                    var thumbnailFilePath = Path.Combine(thumbnailsFolderPath, fileName);
                    // The thumbnail is built from the saved copy rather than from the source
                    // stream, with 300 as both size bounds and 100 as the quality.
                    _imageFileService.ConvertImage(Path.Combine(projectPicturesFolderPath, fileName), ConstantMaxImageThumbnailSize, ConstantMaxImageThumbnailSize, thumbnailFilePath, ConstantJpegCompressionQuality);
                    thumbnailPath = thumbnailFilePath;
                }
                catch (Exception exception)
                {
                    Logger.AddError(exception, "Saving the picture failed");
                }

                // Closes the page whenever a file was given, on success or failure, returning
                // either the thumbnail path or null.
                await NavigationService.Close(this, new AddPictureResult() { ImagePath = thumbnailPath });
            }
        }

        /// <summary>
        /// Prompts only when write-storage permission is not already granted; returns true only
        /// when the final status is Granted.
        /// </summary>
        private async Task<bool> CheckHasStoragePermissionAsync()
        {
            var permissionStatus = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();

            if (permissionStatus != PermissionStatus.Granted)
            {
                permissionStatus = await Permissions.RequestAsync<Permissions.StorageWrite>();
            }

            return permissionStatus == PermissionStatus.Granted;
        }

        private async Task DisplayStoragePermissionErrorAsync()
        {
            // Acr ConfirmAsync returns true for its first (Settings) button, which opens the app's
            // settings page and leaves this page open; the other button closes this page.
            if (await UserDialogs.ConfirmAsync(Message.Portable.Resources.AppResources.ProjectPicturesPopUpLoadDeviceSettingsText,
                    Message.Portable.Resources.AppResources.ProjectPicturesPopUpLoadDeviceSettingsTitle,
                    Message.Portable.Resources.AppResources.GlobalSettings,
                    Message.Portable.Resources.AppResources.GlobalOK))
            {
                AppInfo.ShowSettingsUI();
            }
            else
            {
                await OnCloseCommandAsync();
            }
        }

        /// <summary>
        /// Camera permission is checked before storage permission, and a refusal of either stops
        /// here after its dialog.
        /// </summary>
        private async Task OnOpenCameraCommandAsync()
        {
            if (!await CheckHasCameraPermissionAsync())
            {
                await DisplayCameraPermissionErrorAsync();
                return;
            }

            if (!await CheckHasStoragePermissionAsync())
            {
                await DisplayStoragePermissionErrorAsync();
                return;
            }

            // Without a camera nothing is saved and the page stays open.
            if (_mediaPickerService.IsCameraAvailable)
            {
                var photo = await _mediaPickerService.TakePhotoAsync();

                // A null photo means no picture came back, so the page stays open and the commands
                // stay usable.
                if (photo == null)
                {
                    return;
                }

                _isPhotoTaken = true;
                await SavePhotoAsync(photo, ((IGuidBasedObject)_projectStateService.Project).Guid);
            }
            else
            {
                Console.WriteLine("Taking photos is not available on the simulator");
            }
        }

        private async Task<bool> CheckHasCameraPermissionAsync()
        {
            var permissionStatus = await Permissions.CheckStatusAsync<Permissions.Camera>();

            if (permissionStatus != PermissionStatus.Granted)
            {
                permissionStatus = await Permissions.RequestAsync<Permissions.Camera>();
            }

            return permissionStatus == PermissionStatus.Granted;
        }

        private async Task<bool> CheckHasPhotosPermissionAsync()
        {
            var permissionStatus = await Permissions.CheckStatusAsync<Permissions.Photos>();

            if (permissionStatus != PermissionStatus.Granted)
            {
                permissionStatus = await Permissions.RequestAsync<Permissions.Photos>();
            }

            return permissionStatus == PermissionStatus.Granted;
        }

        /// <summary>
        /// Uses the same texts as the storage error dialog; only the camera error dialog uses
        /// different ones.
        /// </summary>
        private async Task DisplayPhotosPermissionErrorAsync()
        {
            if (await UserDialogs.ConfirmAsync(Message.Portable.Resources.AppResources.ProjectPicturesPopUpLoadDeviceSettingsText,
                    Message.Portable.Resources.AppResources.ProjectPicturesPopUpLoadDeviceSettingsTitle,
                    Message.Portable.Resources.AppResources.GlobalSettings,
                    Message.Portable.Resources.AppResources.GlobalOK))
            {
                AppInfo.ShowSettingsUI();
            }
            else
            {
                await OnCloseCommandAsync();
            }
        }

        private async Task DisplayCameraPermissionErrorAsync()
        {
            if (await UserDialogs.ConfirmAsync(Message.Portable.Resources.AppResources.ProjectPicturesPopUpSettingsText,
                    Message.Portable.Resources.AppResources.ProjectPicturesPopUpSettingsTitle,
                    Message.Portable.Resources.AppResources.GlobalSettings,
                    Message.Portable.Resources.AppResources.GlobalOK))
            {
                AppInfo.ShowSettingsUI();
            }
            else
            {
                await OnCloseCommandAsync();
            }
        }

        /// <summary>
        /// On a refusal the dialog has already been shown inside HasPermissionForPhotosAsync, so
        /// this only returns.
        /// </summary>
        private async Task OnLoadGalleryCommandAsync()
        {
            if (!await HasPermissionForPhotosAsync())
            {
                return;
            }

            var photo = await _mediaPickerService.PickPhotoAsync();

            if (photo == null)
            {
                return;
            }
 
            _isPhotoTaken = true;
            await SavePhotoAsync(photo, ((IGuidBasedObject)_projectStateService.Project).Guid);
        }

        /// <summary>
        /// Photos permission is asked first; storage permission is asked only on Android and only
        /// after photos was granted, so a refusal shows at most one dialog.
        /// </summary>
        private async Task<bool> HasPermissionForPhotosAsync()
        {
            bool hasPermissions = true;

            if (!await CheckHasPhotosPermissionAsync())
            {
                await DisplayPhotosPermissionErrorAsync();
                hasPermissions = false;
            }

            if (hasPermissions && Device.RuntimePlatform == Device.Android)
            {
                if (!await CheckHasStoragePermissionAsync())
                {
                    await DisplayStoragePermissionErrorAsync();
                    hasPermissions = false;
                }
            }

            return hasPermissions;
        }
    }
}
