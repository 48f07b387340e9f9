/*
 * Drives a showroom tab with two sub-tabs: an inspiration web page whose link comes from the
 * market feature service, and the user's saved albums. Each time the view appears, it loads the
 * persisted album sort order, writing recent-first back when none is stored. It then rebuilds the
 * album list and refreshes connectivity and the inspiration link. The sort commands persist the
 * chosen order, rebuild the list and close the sort menu. A document download first checks
 * storage-write permission. While the download runs, the view model listens for download status
 * messages to show toasts, and it offers a login when the download reports failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using DataLayer.Valvovan.Device;
using Message.Portable.Resources;
using RenroFen.Messages;
using Xamarin.Essentials;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using PermissionStatus = Xamarin.Essentials.PermissionStatus;

namespace RenroFen.ViewModels.Showroom
{
    /// <summary>
    /// Shared services go to the base tab view model, and this class adds album, sorting, download
    /// and toast handling on top. Its result type is EmptyResult, so closing it returns nothing
    /// meaningful.
    /// </summary>
    public class ShowroomTabViewModel : BaseTabViewModelResult<EmptyResult>
    {
        /// <summary>
        /// File name handed to the downloader service when TryToRemoveDownloadedPdf clears a
        /// previously opened document.
        /// </summary>
        private const string ConstantDownloadedPdfName = "Braroren.pdf";

        private readonly IMvxMessenger _messenger;
        private readonly IAlbumService _albumService;
        private readonly IAlbumsRepository _albumsRepository;
        private readonly IPictureSortingRepository _pictureSortingRepository;
        private readonly IFileDownloaderService _fileDownloaderService;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IDocumentService _documentService;
        private readonly IOpenIdService _openIdService;
        private readonly IToastMessageService _toastMessageService;
        private ICommand _createAlbumCommand;
        private ICommand _selectAlbumCommand;
        private ICommand _tryLoadingInspirationCommand;
        private ICommand _openSortAlbumMenuCommand;
        private ICommand _closeSortAlbumMenuCommand;
        private ICommand _sortRecentFirstComand;
        private ICommand _sortOldestFirstComand;
        private ICommand _sortByAlbumNameComand;
        private ICommand _inspirationTabCommand;
        private ICommand _myAlbumsToolsTabCommand;
        private ICommand _downloadDocumentCommand;
        /// <summary>
        /// Token for the DownloadStatusChangedMessage subscription. StartDownloadAsync sets it and
        /// releases it in its finally block. ViewAppearing and ViewDisappearing also unsubscribe it
        /// when it is set.
        /// </summary>
        private MvxSubscriptionToken _token;
        private bool _isSortMenuOpen;
        /// <summary>
        /// Starts true and is recomputed from AlbumsList only in ViewAppearing, after the list is
        /// rebuilt; the sort commands leave it unchanged.
        /// </summary>
        private bool _hasAlbums = true;
        private bool _isInspirationDataLoading;
        /// <summary>
        /// The inspiration sub-tab is selected by default; the tab commands and
        /// ClearTopTabSelection keep this flag and IsMyAlbumsTabSelected opposite.
        /// </summary>
        private bool _isInspirationTabSelected = true;
        private bool _isMyAlbumsTabSelected;
        /// <summary>
        /// Assumed online until ViewAppearing or OnTryLoadingInspiration reads
        /// Connectivity.NetworkAccess.
        /// </summary>
        private bool _hasInternetConnection = true;
        private AlbumSortingType _albumSortingType;
        private MvxObservableCollection<AlbumItemViewModel> _albumsList;
        private string _showRoomInspirationSource;
        private string _albumSortingLabel;
        private bool _isShowRoomInspirationVisible;
        private bool _isPageVisible;
        private bool _isPdfOpened;
        /// <summary>
        /// Cancelled in ViewDisappearing and when switching to the albums sub-tab; the
        /// null-conditional calls make a null field a no-op.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Raised by OnTryLoadingInspiration when the device is online, so the view can reload the
        /// inspiration page.
        /// </summary>
        private MvxInteraction _reloadInspirationInteraction;
        /// <summary>
        /// Raised at the start of every ViewAppearing, before the albums are loaded.
        /// </summary>
        private MvxInteraction _expandHeaderInteraction;

        /// <summary>
        /// The first eight services go to the base class. The messenger is both passed on and kept
        /// here for the download subscription.
        /// </summary>
        public ShowroomTabViewModel(
            IDocumentsRepository documentsRepository,
            IWebViewDocumentsRepository webViewDocumentsRepository,
            IMvxMessenger messenger,
            IDataPackageService dataPackageService,
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            IAlbumService albumService,
            IAlbumsRepository albumsRepository,
            IPictureSortingRepository pictureSortingRepository,
            IFileDownloaderService fileDownloaderService,
            IMarketFeatureService marketFeatureService,
            IDocumentService documentService,
            IOpenIdService openIdService,
            IToastMessageService toastMessageService)
        : base(
                  documentsRepository, 
                  webViewDocumentsRepository, 
                  messenger, 
                  dataPackageService, 
                  logProvider, 
                  navigationService, 
                  userDialogs,
                  analyticsService)
        {
            _albumService = albumService;
            _albumsRepository = albumsRepository;
            _pictureSortingRepository = pictureSortingRepository;
            _fileDownloaderService = fileDownloaderService;
            _marketFeatureService = marketFeatureService;
            _documentService = documentService;
            _openIdService = openIdService;
            _messenger = messenger;
            _toastMessageService = toastMessageService;
            // Visible until Initialize and ViewAppearing recompute visibility from the showroom
            // link.
            IsShowRoomInspirationVisible = true;
            // An empty collection and fresh interactions give the bindings non-null values before
            // Initialize and the first ViewAppearing run.
            AlbumsList = new MvxObservableCollection<AlbumItemViewModel>();
            ReloadInspirationInteraction = new MvxInteraction();
            ExpandHeaderInteraction = new MvxInteraction();
        }

        public MvxInteraction ReloadInspirationInteraction
        {
            get => _reloadInspirationInteraction;
            set => SetProperty(ref _reloadInspirationInteraction, value);
        }

        public MvxInteraction ExpandHeaderInteraction
        {
            get => _expandHeaderInteraction;
            set => SetProperty(ref _expandHeaderInteraction, value);
        }

        public ICommand CreateAlbumCommand
        {
            get => _createAlbumCommand;
            set => SetProperty(ref _createAlbumCommand, value);
        }

        public ICommand SelectAlbumCommand
        {
            get => _selectAlbumCommand;
            set => SetProperty(ref _selectAlbumCommand, value);
        }

        public ICommand TryLoadingInspirationCommand
        {
            get => _tryLoadingInspirationCommand;
            set => SetProperty(ref _tryLoadingInspirationCommand, value);
        }

        public ICommand OpenSortAlbumMenuCommand
        {
            get => _openSortAlbumMenuCommand;
            set => SetProperty(ref _openSortAlbumMenuCommand, value);
        }

        public ICommand CloseSortAlbumMenuCommand
        {
            get => _closeSortAlbumMenuCommand;
            set => SetProperty(ref _closeSortAlbumMenuCommand, value);
        }

        public ICommand SortRecentFirstCommand
        {
            get => _sortRecentFirstComand;
            set => SetProperty(ref _sortRecentFirstComand, value);
        }

        public ICommand SortOldestFirstCommand
        {
            get => _sortOldestFirstComand;
            set => SetProperty(ref _sortOldestFirstComand, value);
        }

        public ICommand SortByAlbumNameCommand
        {
            get => _sortByAlbumNameComand;
            set => SetProperty(ref _sortByAlbumNameComand, value);
        }

        public ICommand InspirationTabCommand
        {
            get => _inspirationTabCommand;
            set => SetProperty(ref _inspirationTabCommand, value);
        }

        public ICommand MyAlbumsTabCommand
        {
            get => _myAlbumsToolsTabCommand;
            set => SetProperty(ref _myAlbumsToolsTabCommand, value);
        }

        /// <summary>
        /// Opened by OpenSortAlbumMenu. Closed by CloseSortAlbumMenu, after each sort command
        /// completes, and on every appearance.
        /// </summary>
        public bool IsSortMenuOpen
        {
            get => _isSortMenuOpen;
            set => SetProperty(ref _isSortMenuOpen, value);
        }

        public bool HasAlbums
        {
            get => _hasAlbums;
            set => SetProperty(ref _hasAlbums, value);
        }

        /// <summary>
        /// In-memory copy of the persisted sort choice; list order changes only when
        /// GetCreatedAlbumsAsync is called with it.
        /// </summary>
        public AlbumSortingType AlbumSortingType
        {
            get => _albumSortingType;
            set => SetProperty(ref _albumSortingType, value);
        }

        /// <summary>
        /// Always replaced with a new collection instead of edited in place, so the view receives
        /// one property change per rebuild.
        /// </summary>
        public MvxObservableCollection<AlbumItemViewModel> AlbumsList
        {
            get => _albumsList;
            set => SetProperty(ref _albumsList, value);
        }

        public string ShowRoomInspirationSource
        {
            get => _showRoomInspirationSource;
            set => SetProperty(ref _showRoomInspirationSource, value);
        }

        public bool HasInternetConnection
        {
            get => _hasInternetConnection;
            set => SetProperty(ref _hasInternetConnection, value);
        }

        public bool IsInspirationDataLoading
        {
            get => _isInspirationDataLoading;
            set => SetProperty(ref _isInspirationDataLoading, value);
        }

        public bool IsInspirationTabSelected
        {
            get => _isInspirationTabSelected;
            set => SetProperty(ref _isInspirationTabSelected, value);
        }

        public bool IsMyAlbumsTabSelected
        {
            get => _isMyAlbumsTabSelected;
            set => SetProperty(ref _isMyAlbumsTabSelected, value);
        }

        /// <summary>
        /// Localized text describing the current order, set by GetCreatedAlbumsAsync alongside the
        /// ordering itself.
        /// </summary>
        public string AlbumSortingLabel
        {
            get => _albumSortingLabel;
            set => SetProperty(ref _albumSortingLabel, value);
        }

        public bool IsShowRoomInspirationVisible
        {
            get => _isShowRoomInspirationVisible;
            set => SetProperty(ref _isShowRoomInspirationVisible, value);
        }

        public ICommand DownloadDocumentCommand
        {
            get => _downloadDocumentCommand;
            set => SetProperty(ref _downloadDocumentCommand, value);
        }

        /// <summary>
        /// Returns early once the view model is closed, so a closed tab neither reloads nor touches
        /// the repositories.
        /// </summary>
        public override async void ViewAppearing()
        {
            if (IsClosed)
            {
                return;
            }

            base.ViewAppearing();
            // Drops any download subscription still held from an earlier StartDownloadAsync before
            // the page becomes active again.
            if (_token != null)
            {
                _messenger.Unsubscribe<DownloadStatusChangedMessage>(_token);
            }

            _isPageVisible = true;
            ExpandHeaderInteraction.Raise();
            // Three cases are possible. No stored record creates one with RecentFirst. A stored
            // NoSelection is overwritten with RecentFirst and saved. Any other stored value is
            // used as is. For example, a first launch with an empty repository saves RecentFirst
            // and loads the albums newest first.
            var storedAlbumSortingType = await _pictureSortingRepository.GetPictureSortingAsync();
            if (storedAlbumSortingType == null)
            {
                await _pictureSortingRepository.AddOrUpdateAsync(new PictureSorting { AlbumSortingType = AlbumSortingType.RecentFirst });
                AlbumSortingType = AlbumSortingType.RecentFirst;
            }
            else if (storedAlbumSortingType.AlbumSortingType == AlbumSortingType.NoSelection)
            {
                storedAlbumSortingType.AlbumSortingType = AlbumSortingType.RecentFirst;
                await _pictureSortingRepository.AddOrUpdateAsync(storedAlbumSortingType);
                AlbumSortingType = AlbumSortingType.RecentFirst;
            }
            else
            {
                AlbumSortingType = storedAlbumSortingType.AlbumSortingType;
            }

            // HasAlbums must be read after this await, because GetCreatedAlbumsAsync replaces
            // AlbumsList.
            await GetCreatedAlbumsAsync(AlbumSortingType);
            HasAlbums = AlbumsList.Any();
            // Connectivity is sampled once per appearance; HasInternetConnection does not follow
            // later network changes unless OnTryLoadingInspiration runs.
            HasInternetConnection = Connectivity.NetworkAccess == NetworkAccess.Internet;
            IsSortMenuOpen = false;

            // SetProperty raises no notification when the value is unchanged. An unchanged link
            // therefore needs an explicit RaisePropertyChanged so that bound views are notified on
            // every appearance.
            if (ShowRoomInspirationSource == _marketFeatureService.LinkShowroom)
            {
                await RaisePropertyChanged(() => ShowRoomInspirationSource);
            }
            else
            {
                ShowRoomInspirationSource = _marketFeatureService.LinkShowroom;
            }

            // A null, empty or whitespace link hides the inspiration content. In that case the
            // albums sub-tab is marked selected.
            IsShowRoomInspirationVisible = !string.IsNullOrWhiteSpace(ShowRoomInspirationSource);
            
            if (!IsShowRoomInspirationVisible)
            {
                IsMyAlbumsTabSelected = true;
                
            }
        }

        /// <summary>
        /// Marks the page hidden, cancels pending work and stops listening for download status
        /// messages before the base class handles the disappearance.
        /// </summary>
        public override void ViewDisappearing()
        {
            _isPageVisible = false;
            _cancellationTokenSource?.Cancel();
            if (_token != null)
            {
                _messenger.Unsubscribe<DownloadStatusChangedMessage>(_token);
            }

            base.ViewDisappearing();
        }

        /// <summary>
        /// Sets the link and its visibility once during initialization; ViewAppearing repeats both
        /// steps on each appearance.
        /// </summary>
        public override Task Initialize()
        {
            ShowRoomInspirationSource = _marketFeatureService.LinkShowroom;
            IsShowRoomInspirationVisible = !string.IsNullOrWhiteSpace(ShowRoomInspirationSource);
            return base.Initialize();
        }

        /// <summary>
        /// Acts only while _isPdfOpened is true. It resets the flag afterwards, so repeated calls
        /// remove the file at most once.
        /// </summary>
        public void TryToRemoveDownloadedPdf()
        {
            if (_isPdfOpened)
            {
                _fileDownloaderService.RemoveFileFromStorage(ConstantDownloadedPdfName);
                _isPdfOpened = false;
            }
        }

        /// <summary>
        /// Public equivalent of OnInspirationTabCommand for callers outside the view's bindings.
        /// </summary>
        public void ClearTopTabSelection()
        {
            IsMyAlbumsTabSelected = false;
            IsInspirationTabSelected = true;
        }

        /// <summary>
        /// Each command except DownloadDocumentCommand uses the base CanExecute predicate; the
        /// download command has no predicate and can always run. The base commands are set up after
        /// these.
        /// </summary>
        protected override void SetupCommands()
        {
            CreateAlbumCommand = new MvxAsyncCommand(OnCreateAlbumCommandAsync, CanExecute);
            SelectAlbumCommand = new MvxAsyncCommand<AlbumItemViewModel>(OnSelectAlbumCommandAsync, CanExecute);
            TryLoadingInspirationCommand = new MvxCommand(OnTryLoadingInspiration, CanExecute);
            OpenSortAlbumMenuCommand = new MvxCommand(OpenSortAlbumMenu, CanExecute);
            CloseSortAlbumMenuCommand = new MvxCommand(CloseSortAlbumMenu, CanExecute);
            SortByAlbumNameCommand = new MvxAsyncCommand(OnSortByAlbumNameAsync, CanExecute);
            SortRecentFirstCommand = new MvxAsyncCommand(OnSortRecentFirstAsync, CanExecute);
            SortOldestFirstCommand = new MvxAsyncCommand(OnSortOldestFirstAsync, CanExecute);
            InspirationTabCommand = new MvxCommand(OnInspirationTabCommand, CanExecute);
            MyAlbumsTabCommand = new MvxCommand(OnMyAlbumsTabCommand, CanExecute);
            DownloadDocumentCommand = new MvxAsyncCommand<string>(StartDownloadAsync);

            base.SetupCommands();
        }

        private void OnInspirationTabCommand()
        {
            IsMyAlbumsTabSelected = false;
            IsInspirationTabSelected = true;
        }

        /// <summary>
        /// Besides flipping the tab flags, leaving the inspiration sub-tab cancels any pending
        /// token source.
        /// </summary>
        private void OnMyAlbumsTabCommand()
        {
            IsMyAlbumsTabSelected = true;
            IsInspirationTabSelected = false;
            _cancellationTokenSource?.Cancel();
        }

        private void ReportProgress(double value)
        {
        }

        /// <summary>
        /// The subscription is taken before the permission check, so status messages published
        /// during the download become toasts. The finally block releases it on every path,
        /// including a missing permission and a thrown exception.
        /// </summary>
        private async Task StartDownloadAsync(string fileUrl)
        {
            try
            {
                _token = _messenger.Subscribe<DownloadStatusChangedMessage>(OnDownloadStatusChangedMessage);
                var hasPermission = await CheckHasPermissionAsync();

                if (!hasPermission)
                {
                    return;
                }
                var progress = new Progress<double>(ReportProgress);
                var source = new CancellationTokenSource();
                var token = source.Token;
                var url = fileUrl;
                // A false result is treated as needing authentication. The user is asked to
                // confirm, and the OpenId login starts only when they agree.
                var isSuccessful = await _documentService.DownloadWebViewFileAsync(url, progress, token);
                if (!isSuccessful)
                {
                    var isLoginRequested = await UserDialogs.ConfirmAsync(AppResources.ProductDocumentsScreenLoginRequest, null, AppResources.ProductDocumentsScreenLogin, AppResources.GlobalCancel);
                    if (isLoginRequested)
                    {
                        await _openIdService.LoginAsync();
                    }
                }
            }
            finally
            {
                if (_token != null)
                {
                    _messenger.Unsubscribe<DownloadStatusChangedMessage>(_token);
                }
            }
        }

        /// <summary>
        /// The method returns true if the permission is already granted or is granted on request.
        /// If the request is refused, the settings prompt appears only when the status before the
        /// request was Denied. For example, Unknown followed by a refused request returns false
        /// with no prompt, while Denied followed by a refused request asks whether to open the app
        /// settings.
        /// </summary>
        private async Task<bool> CheckHasPermissionAsync()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            if (status != PermissionStatus.Granted)
            {
                var result = await Permissions.RequestAsync<Permissions.StorageWrite>();

                if (result != PermissionStatus.Granted)
                {
                    if (status == PermissionStatus.Denied)
                    {
                        var shouldShowSettings = await UserDialogs.AskSimpleQuestion(AppResources.ProductDocumentsScreenNoRightsForStorage);
                        if (shouldShowSettings)
                        {
                            AppInfo.ShowSettingsUI();
                        }
                    }

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// HasInternetConnection is updated in both outcomes so that an offline state stays
        /// visible. The reload interaction is raised only when the network check reports Internet
        /// access.
        /// </summary>
        private void OnTryLoadingInspiration()
        {
            HasInternetConnection = Connectivity.NetworkAccess == NetworkAccess.Internet;
            if (HasInternetConnection)
            {
                ReloadInspirationInteraction.Raise();
            }
        }

        /// <summary>
        /// The three sort handlers differ only in the value they store. Each one updates the stored
        /// record or creates one when none exists. It then sets AlbumSortingType, rebuilds the list
        /// and closes the menu, in that order.
        /// </summary>
        private async Task OnSortOldestFirstAsync()
        {
            var storedAlbumSortingType = await _pictureSortingRepository.GetPictureSortingAsync();
            if (storedAlbumSortingType != null)
            {
                storedAlbumSortingType.AlbumSortingType = AlbumSortingType.OldestFirst;
                await _pictureSortingRepository.AddOrUpdateAsync(storedAlbumSortingType);
            }
            else
            {
                await _pictureSortingRepository.AddOrUpdateAsync(new PictureSorting { AlbumSortingType = AlbumSortingType.OldestFirst });
            }

            AlbumSortingType = AlbumSortingType.OldestFirst;
            await GetCreatedAlbumsAsync(AlbumSortingType.OldestFirst);
            CloseSortAlbumMenu();
        }

        /// <summary>
        /// Same sequence as OnSortOldestFirstAsync with RecentFirst, which reverses the repository
        /// order in GetCreatedAlbumsAsync.
        /// </summary>
        private async Task OnSortRecentFirstAsync()
        {
            var storedAlbumSortingType = await _pictureSortingRepository.GetPictureSortingAsync();
            if (storedAlbumSortingType != null)
            {
                storedAlbumSortingType.AlbumSortingType = AlbumSortingType.RecentFirst;
                await _pictureSortingRepository.AddOrUpdateAsync(storedAlbumSortingType);
            }
            else
            {
                await _pictureSortingRepository.AddOrUpdateAsync(new PictureSorting { AlbumSortingType = AlbumSortingType.RecentFirst });
            }

            AlbumSortingType = AlbumSortingType.RecentFirst;
            await GetCreatedAlbumsAsync(AlbumSortingType.RecentFirst);
            CloseSortAlbumMenu();
        }

        /// <summary>
        /// Same sequence as OnSortOldestFirstAsync with AlbumName, which orders by name and then by
        /// newest creation date.
        /// </summary>
        private async Task OnSortByAlbumNameAsync()
        {
            var storedAlbumSortingType = await _pictureSortingRepository.GetPictureSortingAsync();
            if (storedAlbumSortingType != null)
            {
                storedAlbumSortingType.AlbumSortingType = AlbumSortingType.AlbumName;
                await _pictureSortingRepository.AddOrUpdateAsync(storedAlbumSortingType);
            }
            else
            {
                await _pictureSortingRepository.AddOrUpdateAsync(new PictureSorting { AlbumSortingType = AlbumSortingType.AlbumName });
            }

            AlbumSortingType = AlbumSortingType.AlbumName;
            await GetCreatedAlbumsAsync(AlbumSortingType.AlbumName);
            CloseSortAlbumMenu();
        }

        private void CloseSortAlbumMenu()
        {
            IsSortMenuOpen = false;
        }

        private void OpenSortAlbumMenu()
        {
            IsSortMenuOpen = true;
        }

        /// <summary>
        /// The list item carries only the numeric AlbumId. The album is looked up again so that its
        /// Guid can be passed to AlbumViewModel.
        /// </summary>
        private async Task OnSelectAlbumCommandAsync(AlbumItemViewModel album)
        {
            var selectedAlbum = await _albumsRepository.FindByIdAsync(album.AlbumId);
            await NavigationService.Navigate<AlbumViewModel, AlbumParameter, EmptyResult>(new AlbumParameter { AlbumGuid = selectedAlbum.Guid });
        }

        /// <summary>
        /// Opens the album creation screen with Guid.Empty in its parameter instead of an existing
        /// album's Guid.
        /// </summary>
        private async Task OnCreateAlbumCommandAsync()
        {
            var parameters = new CreateNewAlbumParameter
            {
                Guid = Guid.Empty,
            };

            await NavigationService.Navigate<CreateNewAlbumViewModel, CreateNewAlbumParameter, EmptyResult>(parameters);
        }

        /// <summary>
        /// AlbumsList is cleared first, so the view shows an empty list while the repository loads.
        /// RecentFirst and any unknown value reverse the repository order. OldestFirst keeps that
        /// order. AlbumName sorts by name and then by newest creation date. For example, albums B,
        /// A and A created on days 1, 2 and 3 become A(day 3), A(day 2), B(day 1).
        /// </summary>
        private async Task GetCreatedAlbumsAsync(AlbumSortingType sortingType)
        {
            AlbumsList = new MvxObservableCollection<AlbumItemViewModel>();
            var albums = await _albumsRepository.GetAllAsync();

            switch (sortingType)
            {
                case AlbumSortingType.RecentFirst:
                    AlbumSortingLabel = AppResources.ShowroomScreenRecentFirst;
                    albums = albums.Reverse();
                    break;
                case AlbumSortingType.AlbumName:
                    AlbumSortingLabel = AppResources.ShowroomScreenSortByAlbumName;
                    albums = albums.OrderBy(album => album.AlbumName).ThenByDescending(album => album.CreationDate);
                    break;
                case AlbumSortingType.OldestFirst:
                    AlbumSortingLabel = AppResources.ShowroomScreenOldestFirst;
                    break;
                default:
                    AlbumSortingLabel = AppResources.ShowroomScreenRecentFirst;
                    albums = albums.Reverse();
                    break;
            }

            // With no albums, the empty collection assigned at the top stays in place, but the
            // sort label is still updated.
            if (albums.Any())
            {
                var albumsList = new List<AlbumItemViewModel>();
                foreach (var album in albums)
                {
                    // Thumbnails are fetched per album. The description uses the singular text
                    // only for exactly one picture, so zero pictures read as "0" with the plural
                    // text. The image path is the first thumbnail, or empty when there is none.
                    var albumPictures = _albumService.GetAlbumThumbnailPictures(album.Guid, true);
                    albumsList.Add(
                        new AlbumItemViewModel
                        {
                            AlbumId = album.Id,
                            Name = album.AlbumName,
                            Description = albumPictures.Count() == 1 ?
                                $"{albumPictures.Count()} {AppResources.ShowroomScreenOnePictureText}" :
                                $"{albumPictures.Count()} {AppResources.ShowroomScreenMultiplePicturesText}",
                            ImagePath = albumPictures.Any() ? albumPictures.FirstOrDefault() : string.Empty,
                        });
                }

                // The whole ordered list is published in one assignment, giving one property
                // change for the rebuilt list.
                AlbumsList = new MvxObservableCollection<AlbumItemViewModel>(albumsList);
            }
         }

        /// <summary>
        /// Null messages are ignored. Error shows an error toast without an icon. Downloading shows
        /// a progress toast titled with the document name. Any other status produces no toast.
        /// </summary>
        private void OnDownloadStatusChangedMessage(DownloadStatusChangedMessage message)
        {
            if (message == null)
            {
                return;
            }

            if (message.DownloadStatus == DownloadStatus.Error)
            {
                var toastMessage = AppResources.ProductDocumentsScreenDownloadFailed;
                var title = AppResources.ProductDocumentsScreenDownloadOnMyDevice;
                _toastMessageService.ShowToastMessage(new ToastMessageConfig
                {
                    Icon = string.Empty,
                    Message = toastMessage,
                    Title = title,
                    IsErrorToast = true
                });
            }
            else if (message.DownloadStatus == DownloadStatus.Downloading)
            {
                var documentName = message.DocumentName;
                // Falls back to a generic localized name when the message carries no document
                // name, so the formatted title never has an empty slot.
                if (string.IsNullOrEmpty(documentName))
                {
                    documentName = AppResources.DocumentDownloadYourDocument;
                }

                var toastMessage = AppResources.WebViewDocumentDownloadInProgressMessage;
                // The localized title is a format string that receives the resolved document name
                // as its argument.
                var messageTitle = string.Format(AppResources.WebViewDocumentDownloadInProgressTitle, documentName);
                _toastMessageService.ShowToastMessage(new ToastMessageConfig
                {
                    Icon = "ToastCheck",
                    Message = toastMessage,
                    Title = messageTitle,
                    IsErrorToast = false
                });
            }
        }
    }
}
