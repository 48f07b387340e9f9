/*
 * Adds pictures to one album in four ways: a camera shot, a gallery pick, a before-and-after image
 * built from two gallery picks, or copies of existing project and inventory pictures. Prepare must
 * run first, because it loads the album guid, title and mode that every later step reads. Three
 * panes (add options, project list, picture list) are switched by visibility flags, and Back
 * unwinds them in reverse. Each new file lands in the album folder and its thumbnail folder under
 * a UTC timestamp name. The thumbnail paths gather in _addedPicture or _picturesLoadedFromProject,
 * and OnCloseCommandAsync hands them back as a close result or passes them on to AlbumViewModel.
 */
using Acr.UserDialogs;
using DataLayer.Valvovan.Device;
using DataLayer.Portable.Installation;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Hints;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenroFen.ViewModels.Showroom
{
    public partial class AddAlbumPictureViewModel : BaseNavigationViewModel<AddAlbumPictureParameter, AddAlbumPictureResult>
    {
        private const int ConstantMaxImageThumbnailSize = 300; // 300 x 300 when pictures are square // 300 x 225 when pictures are rectangular horizontal
        /// <summary>
        /// Quality 100 is the top of the 0-100 JPEG scale. It is used both for the composed
        /// before-and-after image and for every ConvertImage call below.
        /// </summary>
        private const int ConstantJpegCompressionQuality = 100;
        private const int ConstantMaxImageSize = 2048; // 2048 x 2048 when pictures are square // 2048 x 1536 when pictures are rectangular horizontal 

        private readonly IProjectHeaderRepository _projectHeaderRepository;
        private readonly IProjectRepository _projectRepository;
        private readonly IOptionService _optionService;
        private readonly IAlbumService _albumService;
        private readonly IImageFileService _imageFileService;
        private readonly IProjectPicturesService _projectPicturesService;
        private readonly IInventoryPicturesService _inventoryPicturesService;
        private readonly IMediaPickerService _mediaPickerService;
        private readonly IPictureSortingRepository _pictureSortingRepository;
        private readonly IProjectRoomService _projectRoomService;

        private bool _isAddAlbumPictureViewVisible;
        private bool _isProjectsListViewVisible;
        private bool _isPictureListViewVisible;
        private bool _isBackVisible;
        private bool _isFromCreatingAlbum;
        private string _albumTitle;
        /// <summary>
        /// Holds the thumbnail path of the last picture saved by SavePhotoAsync. When it is
        /// non-empty, OnCloseCommandAsync returns it as ImagePath, except in the album-creation
        /// branch, which does not pass it on.
        /// </summary>
        private string _addedPicture;
        private string _title;
        private string _searchText;
        /// <summary>
        /// Names the album whose folders receive new files. Prepare sets it from the navigation
        /// parameter.
        /// </summary>
        private Guid _albumGuid;
        /// <summary>
        /// Set by DoLoadProjectPicturesAsync and read later by
        /// OnAddProjectPicturesToAlbumCommandAsync to find the full-size pictures, so a project's
        /// pictures must be loaded before any are added.
        /// </summary>
        private Guid _projectGuid;
        /// <summary>
        /// Set to true just before a camera, gallery or before-and-after photo is saved. After
        /// that, the can-execute checks of those commands and of Back return false. Nothing in this
        /// class sets it back to false.
        /// </summary>
        private bool _isPhotoTaken;
        private bool _isLoadFromProjectVisible;
        /// <summary>
        /// Starts true, but DoLoadProjectPicturesAsync turns it off until CheckSelectedPictures
        /// sees at least one selected picture.
        /// </summary>
        private bool _isAddToAlbumEnabled = true;
        private bool _hasSearchResults = true;
        private MvxObservableCollection<ProjectTabItemViewModel> _projectsWithPictures;
        private ObservableCollection<GenericPictureItemViewModel> _projectPictures;
        private List<GenericPictureItemViewModel> _selectedProjectPictures;
        /// <summary>
        /// Holds the unfiltered projects that have pictures. PerformSearch always filters from this
        /// list, so ProjectsWithPictures can be replaced on every keystroke without losing entries.
        /// </summary>
        private readonly List<ProjectTabItemViewModel> _localProjects = new List<ProjectTabItemViewModel>();
        private string _addPictureText = AppResources.LoadProjectPicturesForAlbumScreenAddPicture;
        /// <summary>
        /// Collects the thumbnail paths of the copies made by CopyPhotoAsync. The list object
        /// itself is placed in the AlbumParameter or the close result.
        /// </summary>
        private List<string> _picturesLoadedFromProject;
        /// <summary>
        /// Created only when the screen is opened from album creation. On iOS, Back uses it to
        /// return to the creation screen.
        /// </summary>
        private CreateNewAlbumPresentationHint _createNewAlbumPresentationHint;
        private PopToViewModelPresentationHint _popToViewModelPresentationHint;

        private ICommand _takePictureCameraCommand;
        private ICommand _takePictureGalleryCommand;
        private ICommand _takePictureFromProjectCommand;
        private ICommand _makeBeforeAndAfterPictureCommand;
        private ICommand _addPictureLaterCommand;
        private ICommand _backCommand;
        private ICommand _loadProjectPicturesCommand;
        private ICommand _selectPictureCommand;
        private ICommand _addProjectPicturesToAlbum;

        public AddAlbumPictureViewModel(
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            IAlbumService albumService,
            IImageFileService imageFileService,
            IProjectPicturesService projectPicturesService,
            IInventoryPicturesService inventoryPicturesService,
            IProjectHeaderRepository projectHeaderRepository,
            IProjectRepository projectRepository,
            IOptionService optionService,
            IMediaPickerService mediaPickerService,
            IPictureSortingRepository pictureSortingRepository,
            IProjectRoomService projectRoomService) : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _imageFileService = imageFileService;
            _albumService = albumService;
            _projectPicturesService = projectPicturesService;
            _inventoryPicturesService = inventoryPicturesService;
            _projectHeaderRepository = projectHeaderRepository;
            _projectRepository = projectRepository;
            _optionService = optionService;
            _mediaPickerService = mediaPickerService;
            _pictureSortingRepository = pictureSortingRepository;
            _projectRoomService = projectRoomService;

            // Creating the collections here lets the selection and copy code add items without
            // null checks. ProjectsWithPictures is left null until
            // RefreshProjectsWithPicturesAsync or PerformSearch assigns it.
            ProjectPictures = new ObservableCollection<GenericPictureItemViewModel>();
            SelectedProjectPictures = new List<GenericPictureItemViewModel>();
            _picturesLoadedFromProject = new List<string>();
        }

        public string AlbumTitle
        {
            get => _albumTitle;
            set => SetProperty(ref _albumTitle, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public Guid AlbumGuid
        {
            get => _albumGuid;
            set => SetProperty(ref _albumGuid, value);
        }

        public bool IsFromCreatingAlbum
        {
            get => _isFromCreatingAlbum;
            set => SetProperty(ref _isFromCreatingAlbum, value);
        }

        public bool IsBackVisible
        {
            get => _isBackVisible;
            set => SetProperty(ref _isBackVisible, value);
        }

        public bool IsLoadFromProjectVisible
        {
            get => _isLoadFromProjectVisible;
            set => SetProperty(ref _isLoadFromProjectVisible, value);
        }

        public bool IsAddAlbumPictureViewVisible
        {
            get => _isAddAlbumPictureViewVisible;
            set => SetProperty(ref _isAddAlbumPictureViewVisible, value);
        }

        public bool IsProjectsListViewVisible
        {
            get => _isProjectsListViewVisible;
            set => SetProperty(ref _isProjectsListViewVisible, value);
        }

        public bool IsPictureListViewVisible
        {
            get => _isPictureListViewVisible;
            set => SetProperty(ref _isPictureListViewVisible, value);
        }

        public bool IsAddToAlbumEnabled
        {
            get => _isAddToAlbumEnabled;
            set => SetProperty(ref _isAddToAlbumEnabled, value);
        }

        public MvxObservableCollection<ProjectTabItemViewModel> ProjectsWithPictures
        {
            get => _projectsWithPictures;
            set => SetProperty(ref _projectsWithPictures, value);
        }

        public ObservableCollection<GenericPictureItemViewModel> ProjectPictures
        {
            get => _projectPictures;
            set => SetProperty(ref _projectPictures, value);
        }

        public List<GenericPictureItemViewModel> SelectedProjectPictures
        {
            get => _selectedProjectPictures;
            set => SetProperty(ref _selectedProjectPictures, value);
        }

        public bool HasSearchResults
        {
            get => _hasSearchResults;
            set => SetProperty(ref _hasSearchResults, value);
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                // Equal values are skipped so the list is not rebuilt. Null and empty are not
                // equal, so the first reset to string.Empty from Back still runs PerformSearch and
                // restores the full list.
                if (_searchText == value)
                {
                    return;
                }

                SetProperty(ref _searchText, value);

                // Reset before searching. PerformSearch then sets the final value from the
                // filtered list.
                HasSearchResults = true;
                PerformSearch();
            }
        }

        public string AddPictureText
        {
            get => _addPictureText;
            set => SetProperty(ref _addPictureText, value);
        }

        public ICommand BackCommand
        {
            get => _backCommand;
            set => SetProperty(ref _backCommand, value);
        }

        public ICommand TakePictureCameraCommand
        {
            get => _takePictureCameraCommand;
            set => SetProperty(ref _takePictureCameraCommand, value);
        }

        public ICommand TakePictureGalleryCommand
        {
            get => _takePictureGalleryCommand;
            set => SetProperty(ref _takePictureGalleryCommand, value);
        }

        public ICommand TakePictureFromProjectCommand
        {
            get => _takePictureFromProjectCommand;
            set => SetProperty(ref _takePictureFromProjectCommand, value);
        }

        public ICommand MakeBeforeAndAfterPictureCommand
        {
            get => _makeBeforeAndAfterPictureCommand;
            set => SetProperty(ref _makeBeforeAndAfterPictureCommand, value);
        }

        public ICommand AddPictureLaterCommand
        {
            get => _addPictureLaterCommand;
            set => SetProperty(ref _addPictureLaterCommand, value);
        }

        public ICommand LoadProjectPicturesCommand
        {
            get => _loadProjectPicturesCommand;
            set => SetProperty(ref _loadProjectPicturesCommand, value);
        }

        public ICommand SelectPictureCommand
        {
            get => _selectPictureCommand;
            set => SetProperty(ref _selectPictureCommand, value);
        }

        public ICommand AddProjectPicturesToAlbum
        {
            get => _addProjectPicturesToAlbum;
            set => SetProperty(ref _addProjectPicturesToAlbum, value);
        }

        /// <summary>
        /// Prepare is async void, so the navigation framework does not wait for it. AlbumTitle and
        /// the flags after it are set only once the album-name lookup finishes, and
        /// IsLoadFromProjectVisible only after the project scan.
        /// </summary>
        public override async void Prepare(AddAlbumPictureParameter parameter)
        {
            AlbumGuid = parameter.Guid;
            AlbumTitle = await _albumService.GetAlbumNameByGuidAsync(AlbumGuid);

            IsFromCreatingAlbum = parameter.IsFromCreatingAlbum;

            IsAddAlbumPictureViewVisible = true;
            IsPictureListViewVisible = false;
            IsProjectsListViewVisible = false;
            // Back is offered on the first pane only in creation mode, since there it leads back
            // to the album-creation screen.
            IsBackVisible = IsFromCreatingAlbum;
            Title = IsFromCreatingAlbum ? AppResources.CreateNewAlbum : AppResources.AlbumScreenAddPicture;

            // Hides the load-from-project option when no project has any project or inventory
            // picture.
            IsLoadFromProjectVisible = await CheckIfAnyProjectHasPhotosAsync();

            if (IsFromCreatingAlbum)
            {
                // The hint is assigned after Prepare's last await, so it stays null while the
                // project scan is still running.
                _createNewAlbumPresentationHint = new CreateNewAlbumPresentationHint
                {
                    ViewModel = this
                };
            }
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // The viewFinishing argument is ignored, and false is always passed to the base
            // implementation.
            base.ViewDestroy(false);
        }

        protected override void SetupCommands()
        {
            // The capture, gallery, before-and-after, add-later and back commands also require
            // _isPhotoTaken to be false. The project-picture commands check only the base
            // CanExecute.
            TakePictureCameraCommand = new MvxAsyncCommand(OnTakePictureCameraAsync, () => CanExecute() && !_isPhotoTaken);
            TakePictureFromProjectCommand = new MvxAsyncCommand(OnTakePictureFromProjectAsync, () => CanExecute() && !_isPhotoTaken);
            TakePictureGalleryCommand = new MvxAsyncCommand(OnTakePictureGalleryAsync, () => CanExecute() && !_isPhotoTaken);
            MakeBeforeAndAfterPictureCommand = new MvxAsyncCommand(OnMakeBeforeAndAfterPictureAsync, () => CanExecute() && !_isPhotoTaken);
            AddPictureLaterCommand = new MvxAsyncCommand(OnAddPictureLaterAsync, () => CanExecute() && !_isPhotoTaken);
            LoadProjectPicturesCommand = new MvxAsyncCommand<ProjectTabItemViewModel>(DoLoadProjectPicturesAsync, CanExecute);
            SelectPictureCommand = new MvxCommand<GenericPictureItemViewModel>(OnSelectPictureCommand, CanExecute);
            AddProjectPicturesToAlbum = new MvxAsyncCommand(OnAddProjectPicturesToAlbumCommandAsync, CanExecute);
            BackCommand = new MvxAsyncCommand(OnBackCommandAsync, () => CanExecute() && !_isPhotoTaken);

            base.SetupCommands();
        }

        protected override async Task OnCloseCommandAsync()
        {
            // In creation mode the screen navigates on to AlbumViewModel instead of closing with a
            // result. Only the album guid and the copied project thumbnails go along;
            // _addedPicture is not passed.
            if (IsFromCreatingAlbum)
            {
                var parameter = new AlbumParameter
                {
                    AlbumGuid = AlbumGuid,
                    PicturePathsLoadedFromProject = _picturesLoadedFromProject
                };

                // iOS first pops the stack back to this view model with the hint and then pushes
                // the album screen. Android replaces this screen in one step. On any other
                // platform neither branch runs, and the method just returns.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    _popToViewModelPresentationHint = new PopToViewModelPresentationHint
                    {
                        ViewModel = this
                    };

                    await NavigationService.ChangePresentation(_popToViewModelPresentationHint);

                    await NavigationService.Navigate<AlbumViewModel, AlbumParameter>(parameter);
                }
                else if (Device.RuntimePlatform == Device.Android)
                {
                    await NavigationService.ReplaceImmediatelyAsync<AlbumViewModel, AlbumParameter>(parameter);
                }

                return;
            }

            // The expression !list?.Any() == true holds only when the list exists and is empty. So
            // when nothing was added, the screen closes with a null result.
            if (string.IsNullOrEmpty(_addedPicture) && !_picturesLoadedFromProject?.Any() == true)
            {
                await NavigationService.Close<AddAlbumPictureResult>(this, null);

                return;
            }

            // Copied project pictures are returned as PicturePathsLoadedFromProject.
            if (_picturesLoadedFromProject?.Any() == true)
            {
                await NavigationService.Close(this, new AddAlbumPictureResult { PicturePathsLoadedFromProject = _picturesLoadedFromProject });
            }

            // A single saved camera, gallery or before-and-after photo is returned as its
            // thumbnail path.
            if (!string.IsNullOrEmpty(_addedPicture))
            {
                await NavigationService.Close(this, new AddAlbumPictureResult { ImagePath = _addedPicture });
            }
        }

        private async Task OnBackCommandAsync()
        {
            // Back unwinds the panes: project list to options, picture list to project list, and
            // options to leaving the screen. When the options pane is showing outside creation
            // mode, no branch matches and nothing happens.
            if (IsProjectsListViewVisible)
            {
                IsAddAlbumPictureViewVisible = true;
                IsProjectsListViewVisible = false;
                IsPictureListViewVisible = false;
                IsBackVisible = IsFromCreatingAlbum;
                Title = IsFromCreatingAlbum ? AppResources.CreateNewAlbum : AppResources.AlbumScreenAddPicture;

                // Clearing the search through the property re-runs PerformSearch, so the project
                // list is unfiltered the next time it is opened.
                SearchText = string.Empty;
            }
            else if (IsPictureListViewVisible)
            {
                IsProjectsListViewVisible = true;
                IsPictureListViewVisible = false;
                IsAddAlbumPictureViewVisible = false;
                Title = AppResources.AlbumPictureLoadFromProjectScreenTitle;

                SearchText = string.Empty;
            }
            else if (IsAddAlbumPictureViewVisible && IsFromCreatingAlbum)
            {
                // The hint is null only before Prepare finishes. In that window, iOS closes with
                // the album guid instead of changing the presentation.
                if (Device.RuntimePlatform == Device.iOS && _createNewAlbumPresentationHint != null)
                {
                    await NavigationService.ChangePresentation(_createNewAlbumPresentationHint);
                }
                else if (Device.RuntimePlatform == Device.iOS)
                {
                    await NavigationService.Close(this, new AddAlbumPictureResult { Guid = AlbumGuid });
                }
                else if (Device.RuntimePlatform == Device.Android)
                {
                    // Android replaces this screen with the creation screen, passing the guid so
                    // it reopens the same album.
                    await NavigationService.ReplaceImmediatelyAsync<CreateNewAlbumViewModel, CreateNewAlbumParameter>(new CreateNewAlbumParameter { Guid = AlbumGuid });
                }
            }
        }

        private async Task OnAddPictureLaterAsync()
        {
            // Closes with whatever has been added so far, so with nothing added the result is null
            // (or, in creation mode, the album screen opens).
            await OnCloseCommandAsync();
        }

        private async Task OnTakePictureGalleryAsync()
        {
            // A denied permission shows a dialog, and that dialog may itself close the screen
            // before this returns.
            if (!await HasPermissionForPhotosAsync())
            {
                return;
            }

            var file = await _mediaPickerService.PickPhotoAsync();
            // A null file means the picker was cancelled, which leaves the state unchanged and the
            // screen open.
            if (file == null)
            {
                return;
            }

            _isPhotoTaken = true;

            await SavePhotoAsync(file, AlbumGuid);

            await Task.Delay(50);

            await OnCloseCommandAsync();
        }

        /// <summary>
        /// Picks a "before" and an "after" photo from the gallery and saves them side by side, at
        /// the height of the lower one, as one picture of the album.
        /// </summary>
        private async Task OnMakeBeforeAndAfterPictureAsync()
        {
            if (!await HasPermissionForPhotosAsync())
            {
                return;
            }

            var before = await _mediaPickerService.PickPhotoAsync();
            // The second picker opens only if the first returned a file. Cancelling either picker
            // leaves after null, so nothing is saved.
            var after = before == null ? null : await _mediaPickerService.PickPhotoAsync();
            if (after == null)
            {
                return;
            }

            _isPhotoTaken = true;

            using (var beforeBitmap = SKBitmap.Decode(before.FullPath))
            using (var afterBitmap = SKBitmap.Decode(after.FullPath))
            {
                // Both images are scaled to the lower height with integer arithmetic. For example,
                // 4000x3000 and 3000x4000 give height 3000, widths 4000 and 3000*3000/4000 = 2250,
                // and a 6250x3000 canvas.
                var height = Math.Min(beforeBitmap.Height, afterBitmap.Height);
                var beforeWidth = beforeBitmap.Width * height / beforeBitmap.Height;
                var afterWidth = afterBitmap.Width * height / afterBitmap.Height;
                // The composed image goes to a temp file with a random name. Because it ends in
                // .jpg, the album copy made by SavePhotoAsync also gets a .jpg name.
                var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".jpg");
                using (var surface = SKSurface.Create(new SKImageInfo(beforeWidth + afterWidth, height)))
                {
                    // DrawBitmap scales each source into its destination rectangle. The after
                    // image starts at x = beforeWidth, so the two halves touch without overlap.
                    surface.Canvas.DrawBitmap(beforeBitmap, new SKRect(0, 0, beforeWidth, height));
                    surface.Canvas.DrawBitmap(afterBitmap, new SKRect(beforeWidth, 0, beforeWidth + afterWidth, height));
                    using (var data = surface.Snapshot().Encode(SKEncodedImageFormat.Jpeg, ConstantJpegCompressionQuality))
                    using (var file = File.Create(path))
                    {
                        data.SaveTo(file);
                    }
                }

                // The composed temp file takes the same save path as a gallery pick, so it gets a
                // thumbnail and updates _addedPicture and the counter.
                await SavePhotoAsync(new FileResult(path), AlbumGuid);
            }

            await OnCloseCommandAsync();
        }

        private async Task OnTakePictureFromProjectAsync()
        {
            // Only the pane changes here, with no permission check. The project list is built on
            // demand by the refresh below.
            AnalyticsService.TrackAddPhotoInAlbumEvent();

            IsProjectsListViewVisible = true;
            IsPictureListViewVisible = false;
            IsBackVisible = true;
            Title = AppResources.AlbumPictureLoadFromProjectScreenTitle;

            await RefreshProjectsWithPicturesAsync();
        }

        private async Task OnTakePictureCameraAsync()
        {
            // The camera permission is checked first and the storage permission second. Each
            // denial shows a dialog that may close the screen.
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

            // When capture is unsupported, only a console message is written, and no state
            // changes.
            if (MediaPicker.IsCaptureSupported)
            {
                // A null photo means the capture was cancelled, which leaves _isPhotoTaken false
                // so the commands stay usable.
                var photo = await MediaPicker.CapturePhotoAsync();
                if (photo == null)
                {
                    return;
                }

                _isPhotoTaken = true;

                await SavePhotoAsync(photo, AlbumGuid);

                await Task.Delay(50);

                await OnCloseCommandAsync();
            }
            else
            {
                System.Console.WriteLine("Taking photos is not available on the simulator");
            }
        }

        private async Task SavePhotoAsync(FileResult file, Guid albumGuid)
        {
            if (file != null)
            {
                try
                {
                    var albumFilePath = _albumService.GetAlbumFilePath(albumGuid.ToString());
                    var thumbnailAlbumPath = _albumService.GetThumbnailAlbumFilePath(albumGuid.ToString());

                    // The name is 17 UTC digits, year through milliseconds, followed by the source
                    // extension. The full picture and its thumbnail share this name in different
                    // folders.
                    var timeStamp = string.Format("{0:yyyyMMddHHmmssfff}", DateTime.UtcNow) + Path.GetExtension(file.FullPath);
                    var newPicturePath = Path.Combine(albumFilePath, timeStamp);

                    // The raw bytes are copied unchanged, so camera and gallery pictures keep
                    // their full size. Project copies, by contrast, are scaled to 2048.
                    using (var stream = await file.OpenReadAsync())
                    using (var newStream = File.Open(newPicturePath, FileMode.Create, FileAccess.Write))
                    {
                        stream.CopyTo(newStream);
                        newStream.Close();
                        stream.Close();
                    }

                    var newPictureThumbnailPath = Path.Combine(thumbnailAlbumPath, timeStamp);
                    // The thumbnail is made from the just-saved album copy, not from the source
                    // file.
                    _imageFileService.ConvertImage(newPicturePath, ConstantMaxImageThumbnailSize, ConstantMaxImageThumbnailSize, newPictureThumbnailPath, ConstantJpegCompressionQuality);

                    // The thumbnail path, not the full picture, is what gets returned to the
                    // caller.
                    _addedPicture = newPictureThumbnailPath;

                    // The persisted counter grows by one for each saved photo.
                    _optionService.TotalNumberOfPicturesAddedToAnyAlbum++;
                    _optionService.Save();

                    AnalyticsService.TrackAddPhotoInAlbumEvent();
                }
                catch (Exception exception)
                {
                    Logger.AddError(exception, "Saving the picture failed");
                }
            }
        }

        /// <summary>
        /// The Photos permission is required on every platform. The storage permission is checked
        /// only on Android and only after Photos was granted. Either denial shows its dialog and
        /// yields false.
        /// </summary>
        private async Task<bool> HasPermissionForPhotosAsync()
        {
            var hasPermissions = true;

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

        private async Task<bool> CheckHasCameraPermissionAsync()
        {
            // A request is made only when the current status is not Granted. The status after the
            // request decides the result.
            var status = await Permissions.CheckStatusAsync<Permissions.Camera>();
            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.Camera>();
            }

            return status == PermissionStatus.Granted;
        }

        private async Task<bool> CheckHasStoragePermissionAsync()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.StorageWrite>();
            }

            return status == PermissionStatus.Granted;
        }

        private async Task<bool> CheckHasPhotosPermissionAsync()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.Photos>();
            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.Photos>();
            }

            return status == PermissionStatus.Granted;
        }

        private async Task DisplayCameraPermissionErrorAsync()
        {
            // Choosing Settings opens the app's system settings and leaves this screen open.
            // Choosing OK closes the screen through OnCloseCommandAsync.
            if (await UserDialogs.ConfirmAsync(AppResources.ShowroomTakePhotoPopUpSettingsText, AppResources.ShowroomTakePhotoPopUpSettingsTitle, AppResources.GlobalSettings, AppResources.GlobalOK))
            {
                AppInfo.ShowSettingsUI();
            }
            else
            {
                await OnCloseCommandAsync();
            }
        }

        private async Task DisplayPhotosPermissionErrorAsync()
        {
            if (await UserDialogs.ConfirmAsync(AppResources.ShowroomLoadFromGalleryPopUpSettingsText, AppResources.ShowroomLoadFromGalleryPopUpSettingsTitle, AppResources.GlobalSettings, AppResources.GlobalOK))
            {
                AppInfo.ShowSettingsUI();
            }
            else
            {
                await OnCloseCommandAsync();
            }
        }

        private async Task DisplayStoragePermissionErrorAsync()
        {
            // Uses the same gallery texts as the photos dialog, with the same Settings or close
            // behaviour.
            if (await UserDialogs.ConfirmAsync(AppResources.ShowroomLoadFromGalleryPopUpSettingsText, AppResources.ShowroomLoadFromGalleryPopUpSettingsTitle, AppResources.GlobalSettings, AppResources.GlobalOK))
            {
                AppInfo.ShowSettingsUI();
            }
            else
            {
                await OnCloseCommandAsync();
            }
        }

        private async Task<bool> CheckIfAnyProjectHasPhotosAsync()
        {
            // Project headers are loaded in the data culture. The loop stops at the first project
            // with a project or inventory picture.
            var headers = new List<IProjectHeader>(await _projectHeaderRepository.GetAllProjectHeadersAsync(_optionService.DataCultureInfo));

            foreach (var item in headers)
            {
                if (_projectPicturesService.HasAnyProjectPicture(item.Guid) || _inventoryPicturesService.HasAnyInventoryPicture(item.Guid))
                {
                    return true;
                }
            }

            return false;
        }

        private async Task RefreshProjectsWithPicturesAsync()
        {
            var headers = new List<IProjectHeader>(await _projectHeaderRepository.GetAllProjectHeadersAsync(_optionService.DataCultureInfo));

            // The list is rebuilt from scratch on each call, so repeated visits do not duplicate
            // projects.
            _localProjects.Clear();

            foreach (var projectHeader in headers)
            {
                if (_projectPicturesService.HasAnyProjectPicture(projectHeader.Guid) || _inventoryPicturesService.HasAnyInventoryPicture(projectHeader.Guid))
                {
                    var project = await _projectRepository.FindProjectByGuidAsync(projectHeader.Guid);
                    // Projects whose full record cannot be found are left out even when they have
                    // pictures.
                    if (project != null)
                    {
                        var projectViewModel = new ProjectTabItemViewModel(
                            projectHeader,
                            project,
                            _projectPicturesService,
                            _inventoryPicturesService,
                            _projectRoomService,
                            null,
                            _optionService.SynchronisationPreference,
                            false);
                        _localProjects.Add(projectViewModel);
                    }
                }
            }

            // With no matching projects, ProjectsWithPictures keeps its previous value, which may
            // be null.
            if (_localProjects.Any())
            {
                // The collection is replaced and filled on the main thread, since assigning it
                // raises a property change.
                InvokeOnMainThread(() => {
                    ProjectsWithPictures = new MvxObservableCollection<ProjectTabItemViewModel>();

                    // OrderBy followed by Reverse puts the newest modification date first.
                    // Projects with equal dates appear in reverse header order.
                    ProjectsWithPictures.AddRange(_localProjects.OrderBy(item => item.ModificationDate).Reverse());
                });
            }
        }

        private bool IsMatchForTextSearch(ProjectTabItemViewModel projectItemViewModel, string inputText)
        {
            // Matching is a case-insensitive substring test, so "ain" matches a street address
            // "Main Street". InitialName is read without a null guard, unlike the project fields
            // below.
            if (projectItemViewModel.InitialName.IndexOf(inputText, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }

            // With the null-conditional chain, a missing project, client or field yields a null
            // int?. Null compared with >= 0 is false, so that field simply does not match.
            if (projectItemViewModel.Project?.Client?.Name?.IndexOf(inputText, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }

            if (projectItemViewModel.Project?.StreetAddress?.IndexOf(inputText, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }

            if (projectItemViewModel.Project?.PostalCode?.IndexOf(inputText, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }

            if (projectItemViewModel.Project?.City?.IndexOf(inputText, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }

            return false;
        }

        private void PerformSearch()
        {
            if (!string.IsNullOrEmpty(SearchText))
            {
                // A new collection is built each time from _localProjects, rather than removing
                // items from the current one.
                ProjectsWithPictures = new MvxObservableCollection<ProjectTabItemViewModel>(_localProjects.Where(project => IsMatchForTextSearch(project, _searchText)));
            }
            else
            {
                ProjectsWithPictures = new MvxObservableCollection<ProjectTabItemViewModel>(_localProjects);
            }

            foreach (var project in ProjectsWithPictures)
            {
                // Each shown project receives the search text in lower case.
                project.SearchText = SearchText.ToLowerInvariant();
            }

            // HasSearchResults turns false whenever no project matches, including when
            // _localProjects is empty.
            if (ProjectsWithPictures != null && ProjectsWithPictures.Any())
            {
                HasSearchResults = true;
            }
            else
            {
                HasSearchResults = false;
            }
        }

        private async Task DoLoadProjectPicturesAsync(ProjectTabItemViewModel currentSelectedProject)
        {
            // Showing the picture pane also drops any earlier selection. The new list starts
            // empty, and the items built below are new instances.
            IsPictureListViewVisible = true;
            IsProjectsListViewVisible = false;
            IsAddToAlbumEnabled = false;
            SelectedProjectPictures = new List<GenericPictureItemViewModel>();

            _projectGuid = currentSelectedProject.Guid;

            Title = currentSelectedProject.ProjectHeader.Name;

            AddPictureText = AppResources.LoadProjectPicturesForAlbumScreenAddPicture;
            IsAddToAlbumEnabled = false;

            // The stored sorting preference decides both the flag passed to the thumbnail lookup
            // and the order of the final list.
            var pictureSorting = await _pictureSortingRepository.GetPictureSortingAsync();

            var paths = new List<string>();
            var inventoryPaths = new List<KeyValuePair<string, int>>();

            // Only a stored preference other than the two metadata-creation types takes this
            // branch. No stored preference, or either metadata type, takes the else branch.
            if (pictureSorting != null && pictureSorting.ProjectPictureSortingType != PicturesSortingType.MetaDataCreationPictureAscending && pictureSorting.ProjectPictureSortingType != PicturesSortingType.MetaDataCreationPictureDescending)
            {
                paths = _projectPicturesService.GetProjectPicturesThumbnails(_projectGuid, true);
                // The inventory lookup takes the room ids of the project and returns each
                // thumbnail paired with its room id, which is kept for the later copy.
                inventoryPaths = _inventoryPicturesService.GetAllInventoryPicturesThumbnails(_projectGuid, _projectRoomService.GetRooms(currentSelectedProject.Project).Select(room => room.UniqueId));
            }
            else
            {
                paths = _projectPicturesService.GetProjectPicturesThumbnails(_projectGuid, false);
                inventoryPaths = _inventoryPicturesService.GetAllInventoryPicturesThumbnails(_projectGuid, _projectRoomService.GetRooms(currentSelectedProject.Project).Select(room => room.UniqueId));
            }

            var allPictures = new List<GenericPictureItemViewModel>();
            foreach (var path in paths)
            {
                allPictures.Add(
                new ProjectPictureItemViewModel
                {
                    ImagePath = path,
                    Created = File.GetCreationTime(path)
                });
            }
            foreach (var key in inventoryPaths)
            {
                allPictures.Add(
                new InventoryPictureItemViewModel
                {
                    ImagePath = key.Key,
                    UniqueRoomId = key.Value,
                    Created = File.GetCreationTime(key.Key)
                });
            }
            // allPictures is never null here, so only the emptiness test matters.
            if (allPictures != null && allPictures.Any())
            {
                // sorting the pictures by descending order by default
                if (pictureSorting != null && pictureSorting.ProjectPictureSortingType != PicturesSortingType.MetaDataCreationPictureAscending && pictureSorting.ProjectPictureSortingType != PicturesSortingType.MetaDataCreationPictureDescending)
                {
                    // Newest first. The else branch below sorts oldest first.
                    allPictures = allPictures.OrderByDescending(picture => picture.Created).ToList();
                }
                else
                {
                    allPictures = allPictures.OrderBy(picture => picture.Created).ToList();
                }

                ProjectPictures = new ObservableCollection<GenericPictureItemViewModel>(allPictures);
            }
            else
            {
                ProjectPictures = new ObservableCollection<GenericPictureItemViewModel>();
            }
        }

        private void OnSelectPictureCommand(GenericPictureItemViewModel selectedPicture)
        {
            // Tapping toggles the selection, and the list below is kept in step with the flag.
            selectedPicture.IsSelected = !selectedPicture.IsSelected;

            if (selectedPicture.IsSelected)
            {
                SelectedProjectPictures.Add(selectedPicture);
            }
            else
            {
                // Removal matches by ImagePath, so the first entry with the same path is dropped.
                // If none matches, Remove(null) leaves the list unchanged.
                SelectedProjectPictures.Remove(SelectedProjectPictures.FirstOrDefault(picture => picture.ImagePath == selectedPicture.ImagePath));
            }

            CheckSelectedPictures();
        }

        private void CheckSelectedPictures()
        {
            // The button label follows the count. Zero disables the button, one uses the singular
            // text, and three, for example, formats 3 into the plural text.
            switch (SelectedProjectPictures.Count)
            {
                case 0:
                    IsAddToAlbumEnabled = false;
                    AddPictureText = AppResources.LoadProjectPicturesForAlbumScreenAddPicture;
                    break;
                case 1:
                    IsAddToAlbumEnabled = true;
                    AddPictureText = AppResources.LoadProjectPicturesForAlbumScreenAddSinglePicture;
                    break;
                default:
                    IsAddToAlbumEnabled = true;
                    AddPictureText = string.Format(AppResources.LoadProjectPicturesForAlbumScreenAddMultiplePictures, SelectedProjectPictures.Count);
                    break;
            }
        }

        private async Task OnAddProjectPicturesToAlbumCommandAsync()
        {
            if (SelectedProjectPictures.Any())
            {
                // Pictures are copied in ascending thumbnail-path order. Each copy gets a fresh
                // timestamp name, so the album files are named in that order.
                foreach (var picture in SelectedProjectPictures.OrderBy(picture => picture.ImagePath))
                {
                    string sourceImagePath;
                    if (picture is InventoryPictureItemViewModel inventoryPicture)
                    {
                        // An inventory picture needs its room id to find its full-size file. A
                        // project picture needs only the project guid.
                        sourceImagePath = _inventoryPicturesService.GetInventoryPictureFromThumbnail(_projectGuid, inventoryPicture.ImagePath, inventoryPicture.UniqueRoomId);
                    }
                    else
                    {
                        sourceImagePath = _projectPicturesService.GetProjectPictureFromThumbnail(_projectGuid, picture.ImagePath);
                    }
                    await CopyPhotoAsync(sourceImagePath, picture.ImagePath, _albumGuid);
                }

                // The persisted counter is increased by the whole selection count at once.
                _optionService.TotalNumberOfPicturesAddedToAnyAlbum += SelectedProjectPictures.Count;
                _optionService.Save();
            }

            // OnCloseCommandAsync runs even with an empty selection, and then returns whatever was
            // added before.
            await OnCloseCommandAsync();
        }

        private async Task CopyPhotoAsync(string sourceImagePath, string sourceThumbnailPath, Guid albumGuid)
        {
            try
            {
                var albumFilePath = _albumService.GetAlbumFilePath(albumGuid.ToString());
                var thumbnailAlbumPath = _albumService.GetThumbnailAlbumFilePath(albumGuid.ToString());

                // The name takes the extension of the full-size source, and the thumbnail reuses
                // the same name in the thumbnail folder.
                var timeStamp = string.Format("{0:yyyyMMddHHmmssfff}", DateTime.UtcNow) + Path.GetExtension(sourceImagePath);

                var newPicturePath = Path.Combine(albumFilePath, timeStamp);
                // The full picture is re-encoded to fit a 2048 box, while the thumbnail below is
                // made from the project's own thumbnail, not from this new copy.
                _imageFileService.ConvertImage(sourceImagePath, ConstantMaxImageSize, ConstantMaxImageSize, newPicturePath, ConstantJpegCompressionQuality);

                var newPictureThumbnailPath = Path.Combine(thumbnailAlbumPath, timeStamp);
                _imageFileService.ConvertImage(sourceThumbnailPath, ConstantMaxImageThumbnailSize, ConstantMaxImageThumbnailSize, newPictureThumbnailPath, ConstantJpegCompressionQuality);

                // Only the thumbnail path is recorded. If an exception occurs earlier, nothing is
                // added, so a failed copy is missing from the result.
                _picturesLoadedFromProject.Add(newPictureThumbnailPath);
            }
            catch (Exception exception)
            {
                Logger.AddError(exception, "Saving the picture failed");
            }
        }
    }
}
