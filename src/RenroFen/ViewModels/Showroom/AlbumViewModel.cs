/*
 * Shows the pictures of one album as thumbnail items, lets the user sort them newest or oldest
 * first, select pictures to copy, share or delete, and rename or delete the album. Prepare
 * receives the album Guid and any picture paths just loaded from a project. ViewAppearing then
 * reads the stored sort order, builds the list through LoadPictures when it is empty, restores
 * selection mode and shows a toast for project pictures. _selectedAlbumPicturesList holds the
 * selection for the tap, long-press, share, copy, delete and clear paths, and
 * CheckSelectedPictures turns its count into the Share and Copy flags. The sort commands save the
 * choice, reload the list and close the sort panel, and a display change replays the current sort
 * through them.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Valvovan.Device;
using Message.Portable.Resources;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Attributes;
using RenroFen.Extensions;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using Xamarin.Essentials;

namespace RenroFen.ViewModels.Showroom
{
    [TabType(TabType = TabType.Showroom)]
    public class AlbumViewModel : BaseNavigationViewModel<AlbumParameter, EmptyResult>
    {
        private readonly IAlbumService _albumService;
        private readonly IPictureSortingRepository _pictureSortingRepository;
        private readonly IInAppReviewService _inAppReviewService;
        private readonly IOptionService _optionService;
        private readonly IPopupDialogService _popupDialogService;
        /// <summary>
        /// Items the user has selected. The list outlives reloads, so LoadPictures and
        /// ViewAppearing can mark them again, and its count drives CheckSelectedPictures.
        /// </summary>
        private readonly List<AlbumPictureItemViewModel> _selectedAlbumPicturesList;

        private string _albumTitle;
        private bool _isAlbumPictureSortingOpen;
        private bool _isThreeDotsMenuOpen;
        private bool _isSelectionMode;
        private bool _isShareEnabled;
        private bool _isCopyEnabled;
        private bool _hasPictures;
        private bool _isScrolling;
        /// <summary>
        /// True means newest first. Only ViewAppearing sets it, from the stored sort type, before
        /// passing it to LoadPictures.
        /// </summary>
        private bool _isAntichronological;
        private Guid _albumGuid;
        /// <summary>
        /// Paths handed over by Prepare. ViewAppearing shows one toast for them and then swaps in
        /// an empty list, so the toast does not repeat on the next appearance.
        /// </summary>
        private List<string> _picturePathsLoadedFromProject;
        private PicturesSortingType _albumPicturesSortingType;
        private ICommand _addPictureCommand;
        private ICommand _openSortingAlbumPicturesCommand;
        private ICommand _closeSortingAlbumPicturesCommand;
        private ICommand _sortRecentAlbumPicturesCommand;
        private ICommand _sortOldestAlbumPicturesCommand;
        private ICommand _goToPictureDetailsOrSelectPictureCommand;
        private ICommand _openThreeDotsMenuCommand;
        private ICommand _renameAlbumCommand;
        private ICommand _deleteAlbumCommand;
        private ICommand _enableSelectionModeCommand;
        private ICommand _deleteSelectedPicturesCommand;
        private ICommand _shareSelectedPicturesCommand;
        private ICommand _copySelectedPicturesCommand;
        private ICommand _toastCommand;
        private ObservableCollection<GenericPictureItemViewModel> _albumPicturesList;

        public AlbumViewModel(
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            IAlbumService albumService,
            IPictureSortingRepository pictureSortingRepository,
            IInAppReviewService inAppReviewService,
            IOptionService optionService,
            IPopupDialogService popupDialogService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _albumService = albumService;
            _pictureSortingRepository = pictureSortingRepository;
            _inAppReviewService = inAppReviewService;
            _optionService = optionService;
            _popupDialogService = popupDialogService;
            _selectedAlbumPicturesList = new List<AlbumPictureItemViewModel>();
            _picturePathsLoadedFromProject = new List<string>();
            // Starting empty matters, because ViewAppearing loads pictures only while this
            // collection has no items.
            AlbumPictureList = new ObservableCollection<GenericPictureItemViewModel>();
        }

        /// <summary>
        /// When true, tapping a picture toggles its selection instead of opening details, and the
        /// close command clears the selection instead of leaving the screen.
        /// </summary>
        public bool IsSelectionMode
        {
            get => _isSelectionMode;
            set => SetProperty(ref _isSelectionMode, value, nameof(IsSelectionMode));
        }

        /// <summary>
        /// After CheckSelectedPictures this is true only for exactly one selected picture, which
        /// matches OnShareSelectedPicturesAsync sharing only in that case.
        /// </summary>
        public bool IsShareEnabled
        {
            get => _isShareEnabled;
            set => SetProperty(ref _isShareEnabled, value, nameof(IsShareEnabled));
        }

        /// <summary>
        /// After CheckSelectedPictures this is true for one to ten selected pictures and false for
        /// more than ten.
        /// </summary>
        public bool IsCopyEnabled
        {
            get => _isCopyEnabled;
            set => SetProperty(ref _isCopyEnabled, value, nameof(IsCopyEnabled));
        }

        public bool HasPictures
        {
            get => _hasPictures;
            set => SetProperty(ref _hasPictures, value, nameof(HasPictures));
        }

        /// <summary>
        /// Only read in this class, by OnEnableSelectionMode, so that a long press made during a
        /// scroll is ignored.
        /// </summary>
        public bool IsScrolling
        {
            get => _isScrolling;
            set => SetProperty(ref _isScrolling, value, nameof(IsScrolling));
        }

        public string AlbumTitle
        {
            get => _albumTitle;
            set => SetProperty(ref _albumTitle, value, nameof(AlbumTitle));
        }

        public Guid AlbumGuid
        {
            get => _albumGuid;
            set => SetProperty(ref _albumGuid, value, nameof(AlbumGuid));
        }

        public bool IsAlbumPictureSortingOpen
        {
            get => _isAlbumPictureSortingOpen;
            set => SetProperty(ref _isAlbumPictureSortingOpen, value, nameof(IsAlbumPictureSortingOpen));
        }

        public bool IsThreeDotsMenuOpen
        {
            get => _isThreeDotsMenuOpen;
            set => SetProperty(ref _isThreeDotsMenuOpen, value, nameof(IsThreeDotsMenuOpen));
        }

        /// <summary>
        /// Decides whether newly added pictures go to the top (Recent) or the bottom (Oldest), and
        /// which sort OnMainDisplayInfoChangedAsync replays.
        /// </summary>
        public PicturesSortingType AlbumPicturesSortingType
        {
            get => _albumPicturesSortingType;
            set => SetProperty(ref _albumPicturesSortingType, value, nameof(AlbumPicturesSortingType));
        }

        /// <summary>
        /// LoadPictures replaces this collection as a whole, and so does the details path when
        /// every picture was deleted. The other handlers add and remove items in place.
        /// </summary>
        public ObservableCollection<GenericPictureItemViewModel> AlbumPictureList
        {
            get => _albumPicturesList;
            set => SetProperty(ref _albumPicturesList, value, nameof(AlbumPictureList));
        }

        public ICommand AddPictureCommand
        {
            get => _addPictureCommand;
            set => SetProperty(ref _addPictureCommand, value, nameof(AddPictureCommand));
        }

        public ICommand GoToPictureDetailsOrSelectPictureCommand
        {
            get => _goToPictureDetailsOrSelectPictureCommand;
            set => SetProperty(ref _goToPictureDetailsOrSelectPictureCommand, value, nameof(GoToPictureDetailsOrSelectPictureCommand));
        }

        public ICommand EnableSelectionModeCommand
        {
            get => _enableSelectionModeCommand;
            set => SetProperty(ref _enableSelectionModeCommand, value, nameof(EnableSelectionModeCommand));
        }

        public ICommand OpenSortingAlbumPicturesCommand
        {
            get => _openSortingAlbumPicturesCommand;
            set => SetProperty(ref _openSortingAlbumPicturesCommand, value, nameof(OpenSortingAlbumPicturesCommand));
        }

        public ICommand CloseSortingAlbumPicturesCommand
        {
            get => _closeSortingAlbumPicturesCommand;
            set => SetProperty(ref _closeSortingAlbumPicturesCommand, value, nameof(CloseSortingAlbumPicturesCommand));
        }

        public ICommand OpenThreeDotsMenuCommand
        {
            get => _openThreeDotsMenuCommand;
            set => SetProperty(ref _openThreeDotsMenuCommand, value, nameof(OpenThreeDotsMenuCommand));
        }

        public ICommand ToastCommand
        {
            get => _toastCommand;
            set => SetProperty(ref _toastCommand, value, nameof(ToastCommand));
        }

        public ICommand RenameAlbumCommand
        {
            get => _renameAlbumCommand;
            set => SetProperty(ref _renameAlbumCommand, value, nameof(RenameAlbumCommand));
        }

        public ICommand DeleteAlbumCommand
        {
            get => _deleteAlbumCommand;
            set => SetProperty(ref _deleteAlbumCommand, value, nameof(DeleteAlbumCommand));
        }

        public ICommand ShareSelectedPicturesCommand
        {
            get => _shareSelectedPicturesCommand;
            set => SetProperty(ref _shareSelectedPicturesCommand, value, nameof(ShareSelectedPicturesCommand));
        }

        public ICommand DeleteSelectedPicturesCommand
        {
            get => _deleteSelectedPicturesCommand;
            set => SetProperty(ref _deleteSelectedPicturesCommand, value, nameof(DeleteSelectedPicturesCommand));
        }

        public ICommand SortRecentAlbumPicturesCommand
        {
            get => _sortRecentAlbumPicturesCommand;
            set => SetProperty(ref _sortRecentAlbumPicturesCommand, value, nameof(SortRecentAlbumPicturesCommand));
        }

        public ICommand SortOldestAlbumPicturesCommand
        {
            get => _sortOldestAlbumPicturesCommand;
            set => SetProperty(ref _sortOldestAlbumPicturesCommand, value, nameof(SortOldestAlbumPicturesCommand));
        }

        public ICommand CopySelectedPicturesCommand
        {
            get => _copySelectedPicturesCommand;
            set => SetProperty(ref _copySelectedPicturesCommand, value, nameof(CopySelectedPicturesCommand));
        }

        /// <summary>
        /// AlbumGuid is set before the await. The title and the project picture paths are assigned
        /// only after the name lookup completes, because an async void method returns to its caller
        /// at the first await.
        /// </summary>
        public override async void Prepare(AlbumParameter parameter)
        {
            AlbumGuid = parameter.AlbumGuid;
            AlbumTitle = await _albumService.GetAlbumNameByGuidAsync(AlbumGuid).ConfigureAwait(true);
            _picturePathsLoadedFromProject = parameter.PicturePathsLoadedFromProject;
        }

        public override async void ViewAppearing()
        {
            // A closed screen returns here, so it does not reload or subscribe to display changes
            // again.
            if (IsClosed)
            {
                return;
            }

            base.ViewAppearing();
            // The handler is added on every appearance and removed in ViewDisappearing, so at most
            // one subscription from this path is active.
            DeviceDisplay.MainDisplayInfoChanged += OnMainDisplayInfoChangedAsync;
            // Resets the selection flag and the sort panel. Selection mode is turned back on below
            // if any items are still selected.
            IsSelectionMode = false;
            IsAlbumPictureSortingOpen = false;

            // With no stored record, Recent is saved as the default so that later sort commands
            // find a record to update. Any stored value other than Oldest is treated as Recent.
            PictureSorting? pictureSortingType = await _pictureSortingRepository.GetPictureSortingAsync().ConfigureAwait(true);
            if (pictureSortingType == null)
            {
                await _pictureSortingRepository.AddOrUpdateAsync(new PictureSorting { AlbumPictureSortingType = PicturesSortingType.Recent }).ConfigureAwait(true);
                AlbumPicturesSortingType = PicturesSortingType.Recent;
                _isAntichronological = true;
            }
            else if (pictureSortingType.AlbumPictureSortingType == PicturesSortingType.Oldest)
            {
                AlbumPicturesSortingType = PicturesSortingType.Oldest;
                _isAntichronological = false;
            }
            else
            {
                AlbumPicturesSortingType = PicturesSortingType.Recent;
                _isAntichronological = true;
            }

            // Pictures load only while the list is empty, such as on first appearance. On return
            // from another screen the existing list is kept, and the command handlers have already
            // updated it.
            if (!AlbumPictureList.Any())
            {
                LoadPictures(AlbumGuid, _isAntichronological);
            }

            //// Required to sync the screen with data that may have changed in the meantime
            if (_selectedAlbumPicturesList.Any())
            {
                IsSelectionMode = true;
                CheckSelectedPictures();
            }

            // The ?.Any() == true test skips both a null list and an empty one. Null can arrive
            // through the navigation parameter.
            if (_picturePathsLoadedFromProject?.Any() == true)
            {
                await DisplayToastLoadedFromProjectPicturesAsync(_picturePathsLoadedFromProject.Count).ConfigureAwait(true);
                _picturePathsLoadedFromProject = new List<string>();
            }
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            DeviceDisplay.MainDisplayInfoChanged -= OnMainDisplayInfoChangedAsync;
        }

        /// <summary>
        /// Every command shares the same CanExecute predicate. base.SetupCommands runs after these
        /// assignments.
        /// </summary>
        protected override void SetupCommands()
        {
            AddPictureCommand = new MvxAsyncCommand(OnAddPictureCommandAsync, CanExecute);
            EnableSelectionModeCommand = new MvxCommand<AlbumPictureItemViewModel>(OnEnableSelectionMode, CanExecute);
            GoToPictureDetailsOrSelectPictureCommand = new MvxAsyncCommand<AlbumPictureItemViewModel>(OnGoToPictureDetailsOrSelectPictureCommandAsync, CanExecute);
            OpenSortingAlbumPicturesCommand = new MvxCommand(OpenSortingAlbumPictures, CanExecute);
            CloseSortingAlbumPicturesCommand = new MvxCommand(CloseSortingAlbumPictures, CanExecute);
            SortRecentAlbumPicturesCommand = new MvxAsyncCommand(SortRecentAlbumPicturesAsync, CanExecute);
            SortOldestAlbumPicturesCommand = new MvxAsyncCommand(SortOldestAlbumPicturesAsync, CanExecute);
            OpenThreeDotsMenuCommand = new MvxCommand(OpenThreeDotsMenu, CanExecute);
            RenameAlbumCommand = new MvxCommand(OnRenameAlbum, CanExecute);
            DeleteAlbumCommand = new MvxAsyncCommand(OnDeleteAlbumAsync, CanExecute);
            DeleteSelectedPicturesCommand = new MvxAsyncCommand(OnDeleteSelectedPicturesAsync, CanExecute);
            ShareSelectedPicturesCommand = new MvxAsyncCommand(OnShareSelectedPicturesAsync, CanExecute);
            CopySelectedPicturesCommand = new MvxAsyncCommand(OnCopySelectedPicturesAsync, CanExecute);
            base.SetupCommands();
        }

        /// <summary>
        /// In selection mode, back only leaves the selection, and a second back closes the screen.
        /// </summary>
        protected override async Task OnCloseCommandAsync()
        {
            if (IsSelectionMode)
            {
                ClearSelection();
            }
            else
            {
                await NavigationService.Close(this).ConfigureAwait(true);
            }
        }

        private async Task OnGoToPictureDetailsOrSelectPictureCommandAsync(AlbumPictureItemViewModel selectedPicture)
        {
            if (IsSelectionMode)
            {
                // The item is toggled first, and then the selection list is updated to match.
                selectedPicture.IsSelected = !selectedPicture.IsSelected;
                if (selectedPicture.IsSelected)
                {
                    _selectedAlbumPicturesList.Add(selectedPicture);
                }
                else
                {
                    // Removal matches by ImagePath rather than by reference. A selected item from
                    // before a reload is still found when its freshly created replacement is
                    // tapped.
                    _selectedAlbumPicturesList.Remove(_selectedAlbumPicturesList.FirstOrDefault(picture => picture.ImagePath == selectedPicture.ImagePath));
                }

                CheckSelectedPictures();
            }
            else
            {
                // Builds a separate list for the details screen that maps each thumbnail path to
                // its full picture path through GetAlbumPictureFromThumbnail. The grid items keep
                // their thumbnail paths. Both lists share one order, so the tapped item's index in
                // AlbumPictureList is also its position in this list.
                List<GenericPictureItemViewModel> picturesList = AlbumPictureList.Select(albumPictureItemViewModel => (GenericPictureItemViewModel)new AlbumPictureItemViewModel
                {
                    ImagePath = _albumService.GetAlbumPictureFromThumbnail(_albumGuid, albumPictureItemViewModel.ImagePath),
                    Guid = AlbumGuid
                }).ToList();

                PictureDetailsResult? pictureDetailsResult = await NavigationService
                    .Navigate<PictureDetailsViewModel, PictureDetailsParameter, PictureDetailsResult>(
                        new PictureDetailsParameter { PicturePosition = AlbumPictureList.IndexOf(selectedPicture), Pictures = picturesList })
                    .ConfigureAwait(true);

                // A null result leaves the grid as it was.
                if (pictureDetailsResult != null)
                {
                    IEnumerable<string> initialPictureImageList = AlbumPictureList.Select(item => item.ImagePath);

                    // If ContainsSameItems reports that the deleted paths match all current
                    // thumbnail paths, the collection is replaced with an empty one. Otherwise
                    // each deleted path is removed one at a time.
                    if (pictureDetailsResult.DeletedProjectPicturesList.ContainsSameItems(initialPictureImageList))
                    {
                        AlbumPictureList = new ObservableCollection<GenericPictureItemViewModel>();
                    }
                    else
                    {
                        foreach (string image in pictureDetailsResult.DeletedProjectPicturesList)
                        {
                            // For a path that is not in the grid, FirstOrDefault gives null,
                            // Remove finds nothing to remove, and the collection stays unchanged.
                            AlbumPictureList.Remove(AlbumPictureList.FirstOrDefault(x => x.ImagePath == image));
                        }
                    }

                    HasPictures = AlbumPictureList.Any();
                }
            }
        }

        private void OnEnableSelectionMode(AlbumPictureItemViewModel selectedPicture)
        {
            //// It may happen to be in IsScrolling mode and the user presses and holds at the same time on one picture. In this case we did not fire the command.
            if (IsScrolling || IsSelectionMode)
            {
                return;
            }

            selectedPicture.IsSelected = true;
            IsSelectionMode = true;
            // Both flags are set to true at once. CheckSelectedPictures then corrects them from
            // the final count, which is normally one here, so both stay true.
            IsCopyEnabled = true;
            IsShareEnabled = true;

            // This check keeps the same item from being added twice when the long press follows a
            // tap on it.
            if (!_selectedAlbumPicturesList.Contains(selectedPicture))
            {
                _selectedAlbumPicturesList.Add(selectedPicture);
            }

            CheckSelectedPictures();
        }

        private async Task OnDeleteAlbumAsync()
        {
            // The confirmation title shows the album name inside quotes. Confirming deletes the
            // album through the service and closes this screen. Cancelling only closes the menu.
            if (await UserDialogs.ConfirmAsync(AppResources.AlbumScreenDeletePopupText, AppResources.AlbumScreenDeletePopupTitle + " \" " + AlbumTitle + " \"", AppResources.GlobalDelete, AppResources.GlobalCancel).ConfigureAwait(true))
            {
                await _albumService.DeleteAlbumByGuidAsync(AlbumGuid).ConfigureAwait(true);
                await NavigationService.Close(this).ConfigureAwait(true);
            }
            else
            {
                IsThreeDotsMenuOpen = false;
            }
        }

        private async Task OnCopySelectedPicturesAsync()
        {
            // The selection list object itself is passed to the copy screen, so ClearSelection
            // after the return empties that same list.
            var copyAlbumPicturesParameter = new CopyAlbumPicturesParameter
            {
                PictureList = _selectedAlbumPicturesList,
                AlbumGuid = AlbumGuid
            };

            CopyAlbumPicturesResult? copyAlbumPicturesResult = await NavigationService.Navigate<CopyAlbumPicturesViewModel, CopyAlbumPicturesParameter, CopyAlbumPicturesResult>(copyAlbumPicturesParameter).ConfigureAwait(true);

            // Selection is cleared and a toast is shown only when the copy screen returns a
            // result.
            if (copyAlbumPicturesResult != null)
            {
                ClearSelection();
                // More than one copied picture uses the plural message. For example, 3 fills the
                // plural format with "3" and the target album name, while 1 uses the singular one.
                string toastMessage = copyAlbumPicturesResult.PictureNumber > 1
                    ? string.Format(AppResources.AlbumCopyMultiplePicturesToastMessage, copyAlbumPicturesResult.PictureNumber.ToString(), copyAlbumPicturesResult.AlbumName)
                    : string.Format(AppResources.AlbumCopyPictureToastMessage, copyAlbumPicturesResult.PictureNumber.ToString(), copyAlbumPicturesResult.AlbumName);
                // ToastCommand is not created in SetupCommands, so the toast appears only after
                // the command has been assigned through its public setter.
                ToastCommand?.Execute(toastMessage);
            }
        }

        private async Task OnShareSelectedPicturesAsync()
        {
            // Sharing runs only for exactly one selected picture, and any other count returns
            // without sharing. The full picture is shared, found from the thumbnail path.
            if (_selectedAlbumPicturesList.Count == 1)
            {
                string selectedPicturePath = _albumService.GetAlbumPictureFromThumbnail(AlbumGuid, _selectedAlbumPicturesList.FirstOrDefault()!.ImagePath);

                await Share.RequestAsync(new ShareFileRequest
                {
                    Title = "Braroren.jpg",
                    File = new ShareFile(selectedPicturePath)
                }).ConfigureAwait(false);
            }
        }

        private async Task OnDeleteSelectedPicturesAsync()
        {
            bool deleteConfirmation;
            // The prompt text depends on whether one picture or several are selected.
            if (_selectedAlbumPicturesList.Count == 1)
            {
                deleteConfirmation = await UserDialogs.ConfirmAsync(AppResources.ShowroomDeleteAlbumPictureText, null, AppResources.GlobalDelete, AppResources.GlobalCancel).ConfigureAwait(true);
            }
            else
            {
                deleteConfirmation = await UserDialogs.ConfirmAsync(AppResources.ShowroomDeleteAlbumMultiplePicturesText, null, AppResources.GlobalDelete, AppResources.GlobalCancel).ConfigureAwait(true);
            }

            if (deleteConfirmation)
            {
                // Each picture is deleted through the service by its full path, and its thumbnail
                // item is then removed from the grid by matching ImagePath.
                foreach (AlbumPictureItemViewModel albumPicture in _selectedAlbumPicturesList)
                {
                    _albumService.DeletePicture(AlbumGuid, _albumService.GetAlbumPictureFromThumbnail(AlbumGuid, albumPicture.ImagePath));
                    AlbumPictureList.Remove(AlbumPictureList.FirstOrDefault(picture => picture.ImagePath == albumPicture.ImagePath));
                }

                // Selection mode ends and the list is emptied without resetting IsSelected,
                // because the selected items have just been removed.
                IsSelectionMode = false;
                _selectedAlbumPicturesList.Clear();
                HasPictures = AlbumPictureList.Any();
            }
            else
            {
                // Cancelling also leaves selection mode and clears IsSelected on every grid item.
                ClearSelection();
            }
        }

        private void OnRenameAlbum()
        {
            // The rename popup's view model is built through the IoC container and given the
            // current title and Guid. Its Finished event feeds the new title back through
            // RenameViewModelOnFinished.
            var viewModel = Mvx.IoCProvider.IoCConstruct<RenameAlbumViewModel>();
            viewModel.Finished += RenameViewModelOnFinished;
            viewModel.AlbumTitle = AlbumTitle;
            viewModel.AlbumGuid = AlbumGuid;
            _popupDialogService.ShowInputPrompt(viewModel);
        }

        private void RenameViewModelOnFinished(object sender, object e)
        {
            IsThreeDotsMenuOpen = false;
            // If the event argument is not a string, the title becomes empty.
            AlbumTitle = e as string ?? string.Empty;
        }

        private void LoadPictures(Guid albumGuid, bool isAntichronological)
        {
            // The service returns thumbnail paths already ordered, with true meaning newest first.
            List<string> albumPictures = _albumService.GetAlbumThumbnailPictures(albumGuid, isAntichronological);

            // A null or empty result sets HasPictures to false and returns without touching
            // AlbumPictureList, so any items already there stay.
            if (albumPictures == null || albumPictures.Count == 0)
            {
                HasPictures = false;
                return;
            }

            HasPictures = true;

            // A new collection is filled and then assigned once, so bindings see a single property
            // change instead of one per item.
            var pictureItems = new ObservableCollection<GenericPictureItemViewModel>();

            foreach (string item in albumPictures)
            {
                var viewModel = new AlbumPictureItemViewModel
                {
                    ImagePath = item,
                    Guid = albumGuid
                };

                // New item objects are created on every load, so selection is restored by matching
                // ImagePath against the selected items.
                if (_selectedAlbumPicturesList.Any())
                {
                    viewModel.IsSelected = _selectedAlbumPicturesList.FirstOrDefault(picture => picture.ImagePath == item) != null;
                }

                pictureItems.Add(viewModel);
            }

            AlbumPictureList = pictureItems;
        }

        private async Task DisplayToastLoadedFromProjectPicturesAsync(int pictureCount)
        {
            // The album name is read again from the service here instead of taken from AlbumTitle.
            // A count of 1 uses the singular message and anything above 1 uses the plural one.
            string album = await _albumService.GetAlbumNameByGuidAsync(AlbumGuid).ConfigureAwait(true);
            string toastMessage = pictureCount > 1
                ? string.Format(AppResources.AlbumLoadMultipleProjectPicturesToastMessage, pictureCount.ToString(), album)
                : string.Format(AppResources.AlbumLoadProjectPictureToastMessage, pictureCount.ToString(), album);
            ToastCommand?.Execute(toastMessage);
        }

        private async Task SortOldestAlbumPicturesAsync()
        {
            // The existing sort record is updated when there is one, and a new record is written
            // otherwise. Oldest is then applied by reloading with isAntichronological set to
            // false.
            PictureSorting? oldPictureSorting = await _pictureSortingRepository.GetPictureSortingAsync().ConfigureAwait(true);

            if (oldPictureSorting != null)
            {
                oldPictureSorting.AlbumPictureSortingType = PicturesSortingType.Oldest;
                await _pictureSortingRepository.AddOrUpdateAsync(oldPictureSorting).ConfigureAwait(true);
            }
            else
            {
                await _pictureSortingRepository.AddOrUpdateAsync(new PictureSorting { AlbumPictureSortingType = PicturesSortingType.Oldest }).ConfigureAwait(true);
            }

            AlbumPicturesSortingType = PicturesSortingType.Oldest;
            LoadPictures(AlbumGuid, false);

            // LoadPictures has already marked the selected items again. Rechecking keeps the Share
            // and Copy flags in step with the count.
            if (IsSelectionMode)
            {
                CheckSelectedPictures();
            }

            IsAlbumPictureSortingOpen = false;
        }

        private async Task SortRecentAlbumPicturesAsync()
        {
            // This mirrors SortOldestAlbumPicturesAsync but applies Recent and reloads newest
            // first.
            PictureSorting? oldPictureSorting = await _pictureSortingRepository.GetPictureSortingAsync().ConfigureAwait(true);

            if (oldPictureSorting != null)
            {
                oldPictureSorting.AlbumPictureSortingType = PicturesSortingType.Recent;
                await _pictureSortingRepository.AddOrUpdateAsync(oldPictureSorting).ConfigureAwait(true);
            }
            else
            {
                await _pictureSortingRepository.AddOrUpdateAsync(new PictureSorting { AlbumPictureSortingType = PicturesSortingType.Recent }).ConfigureAwait(true);
            }
            AlbumPicturesSortingType = PicturesSortingType.Recent;
            LoadPictures(AlbumGuid, true);

            if (IsSelectionMode)
            {
                CheckSelectedPictures();
            }

            IsAlbumPictureSortingOpen = false;
        }

        private void CloseSortingAlbumPictures()
        {
            IsAlbumPictureSortingOpen = false;
        }

        private void OpenSortingAlbumPictures()
        {
            IsAlbumPictureSortingOpen = true;
        }

        private void OpenThreeDotsMenu()
        {
            IsThreeDotsMenuOpen = true;
        }

        /// <summary>
        /// Opens the add-picture screen for this album and updates the grid from its result, which
        /// can be null.
        /// </summary>
        private async Task OnAddPictureCommandAsync()
        {
            AddAlbumPictureResult? result = await NavigationService.Navigate<AddAlbumPictureViewModel, AddAlbumPictureParameter, AddAlbumPictureResult>(new AddAlbumPictureParameter
            {
                Guid = AlbumGuid,
                IsFromCreatingAlbum = false
            }).ConfigureAwait(true);

            // The thumbnail list is read only to learn whether the album has any pictures now. Its
            // order does not matter here.
            List<string> initialPictureList = _albumService.GetAlbumThumbnailPictures(AlbumGuid, false);
            // This case covers an album that now has pictures while the grid is still empty. With
            // project pictures it only shows the toast and returns. The grid is filled later by
            // ViewAppearing, which loads whenever the list is empty.
            if (initialPictureList.Count != 0 && !AlbumPictureList.Any())
            {
                if (result?.PicturePathsLoadedFromProject?.Any() == true)
                {
                    await DisplayToastLoadedFromProjectPicturesAsync(result.PicturePathsLoadedFromProject.Count).ConfigureAwait(true);
                    return;
                }
            }

            // Project paths not already in the grid go to the top under Recent or to the end under
            // Oldest. These items are created without a Guid.
            if (AlbumPictureList.Any() && result?.PicturePathsLoadedFromProject?.Any() == true)
            {
                foreach (string picturePath in result.PicturePathsLoadedFromProject)
                {
                    if (AlbumPictureList.FirstOrDefault(picture => picture.ImagePath == picturePath) == null)
                    {
                        if (AlbumPicturesSortingType == PicturesSortingType.Recent)
                        {
                            AlbumPictureList.Insert(0, new AlbumPictureItemViewModel { ImagePath = picturePath });
                        }
                        else
                        {
                            AlbumPictureList.Add(new AlbumPictureItemViewModel { ImagePath = picturePath });
                        }
                    }
                }

                // The toast counts every returned path, duplicates included. For example, if 3
                // paths return and 1 is already shown, 2 are added and the toast says 3.
                await DisplayToastLoadedFromProjectPicturesAsync(result.PicturePathsLoadedFromProject.Count).ConfigureAwait(true);
                return;
            }

            // A single added picture is inserted only when the grid already has items and does not
            // contain that path yet.
            if (AlbumPictureList.Any() && result != null && AlbumPictureList.FirstOrDefault(picture => picture.ImagePath == result.ImagePath) == null)
            {
                if (AlbumPicturesSortingType == PicturesSortingType.Recent)
                {
                    AlbumPictureList.Insert(0, new AlbumPictureItemViewModel
                    {
                        ImagePath = result.ImagePath,
                        Guid = AlbumGuid
                    });
                }
                else
                {
                    AlbumPictureList.Add(new AlbumPictureItemViewModel
                    {
                        ImagePath = result.ImagePath,
                        Guid = AlbumGuid
                    });
                }
            }

            // The review prompt is considered only after at least five pictures have been added to
            // any album and the review service allows it. The two early returns above skip this
            // check.
            if (_optionService.TotalNumberOfPicturesAddedToAnyAlbum >= 5 && _inAppReviewService.ShouldDisplayInAppReview())
            {
                await _inAppReviewService.DisplayInAppReviewAsync().ConfigureAwait(true);
            }
        }

        private void CheckSelectedPictures()
        {
            // Examples: 0 leaves selection mode and keeps the flags, 1 enables both, 2 to 10
            // enable only Copy, and 11 or more disable both.
            switch (_selectedAlbumPicturesList.Count)
            {
                case 0:
                    IsSelectionMode = false;
                    break;
                case 1:
                    IsShareEnabled = true;
                    IsCopyEnabled = true;
                    break;
                default:
                    // A list count cannot be negative, and 0 and 1 are handled above, so this
                    // branch only sees 2 or more and the else branch means more than ten.
                    if (_selectedAlbumPicturesList.Count is >= 2 and <= 10)
                    {
                        IsShareEnabled = false;
                        IsCopyEnabled = true;
                    }
                    else
                    {
                        IsShareEnabled = false;
                        IsCopyEnabled = false;
                    }

                    break;
            }
        }

        private void ClearSelection()
        {
            IsSelectionMode = false;
            // Every item added to the grid in this class is an AlbumPictureItemViewModel, so the
            // cast holds for those items.
            foreach (GenericPictureItemViewModel picture in AlbumPictureList)
            {
                ((AlbumPictureItemViewModel)picture).IsSelected = false;
            }

            _selectedAlbumPicturesList.Clear();
        }

        /// <summary>
        /// A display change re-runs the current sort. That writes the sort record again, reloads
        /// the list, rechecks the selection flags and closes the sort panel.
        /// </summary>
        private async void OnMainDisplayInfoChangedAsync(object sender, DisplayInfoChangedEventArgs e)
        {
            if (AlbumPicturesSortingType == PicturesSortingType.Oldest)
            {
                await SortOldestAlbumPicturesAsync().ConfigureAwait(true);
            }
            else if (AlbumPicturesSortingType == PicturesSortingType.Recent)
            {
                await SortRecentAlbumPicturesAsync().ConfigureAwait(true);
            }
        }
    }
}
