/*
 * Backs a room's photo gallery tab: it loads thumbnail paths for the current project and room from
 * the pictures service, wraps each in an item view model, and lets the user sort, add, open,
 * select, share and delete them. The sort order is read from and written to the sorting
 * repository, so RefreshPictures restores the last choice while the sort commands store a new one
 * and reload. Selection lives in two places that must stay in step, each item's IsSelected flag
 * and SelectedInventoryPicturesList, and they are matched by ImagePath because every reload
 * creates new item objects. CheckSelectedPictures derives the selection-mode, share and copy flags
 * from the selection count after each change.
 */
using Acr.UserDialogs;
using DataLayer.Valvovan.Device;
using DataLayer.Portable;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using static Message.Portable.Resources.AppResources;

namespace RenroFen.ViewModels.Projects.WiringAccessories.RoomsOverview
{
    public class PhotosViewModel : TabContentBaseViewModel
    {
        private readonly IProjectStateService _projectStateService;
        private readonly IPictureSortingRepository _pictureSortingRepository;
        private readonly IInventoryPicturesService _inventoryPicturesService;

        /// <summary>
        /// Mirrors the stored sorting choice; AddPictureAsync reads it to decide whether a new
        /// picture goes first or last.
        /// </summary>
        private PicturesSortingType _picturesSortingType;
        private bool _isPictureSortingOpen;
        private bool _isSelectionMode;
        private bool _isShareEnabled;
        private bool _isCopyEnabled;
        private bool _hasPictures;
        /// <summary>
        /// While true, OnEnableSelectionMode ignores the gesture, so a long press during a scroll
        /// does not start selection.
        /// </summary>
        private bool _isScrolling;

        private IMvxAsyncCommand _addPictureCommand;
        private IMvxCommand _openSortingPicturesCommand;
        private IMvxCommand _closeSortingPicturesCommand;
        private IMvxCommand _sortRecentCommand;
        private IMvxCommand _sortOldestCommand;
        private IMvxAsyncCommand<InventoryPictureItemViewModel> _goToPictureDetailsOrSelectPictureCommand;
        private IMvxCommand<InventoryPictureItemViewModel> _enableSelectionModeCommand;
        private IMvxCommand _closeSelectionModeCommand;
        private IMvxAsyncCommand _deleteSelectedPicturesCommand;
        private IMvxAsyncCommand _shareSelectedPictureCommand;

        /// <summary>
        /// Every item placed here is an InventoryPictureItemViewModel, which ClearSelection relies
        /// on when it casts each entry.
        /// </summary>
        private ObservableCollection<GenericPictureItemViewModel> _inventoryPicturesList;
        /// <summary>
        /// May hold item objects from an earlier load, so lookups into it and into the gallery
        /// compare ImagePath rather than object identity.
        /// </summary>
        private List<InventoryPictureItemViewModel> _selectedInventoryPicturesList;
        /// <summary>
        /// Raised after a picture is added or a confirmed delete, so the view can reset its scroll
        /// position.
        /// </summary>
        private MvxInteraction _resetScrollInteraction;

        public PhotosViewModel(
            IUserDialogs userDialogs,
            IMvxNavigationService navigationService,
            IAnalyticsService analyticsService,
            IProjectStateService projectStateService,
            IPictureSortingRepository pictureSortingRepository,
            IInventoryPicturesService inventoryPicturesService) : base(navigationService, userDialogs, analyticsService)
        {
            _projectStateService = projectStateService;
            _pictureSortingRepository = pictureSortingRepository;
            _inventoryPicturesService = inventoryPicturesService;

            // Both collections start non-null so LoadItems, ClearSelection and LoadPictures can
            // call Any or Clear without null checks.
            InventoryPicturesList = new ObservableCollection<GenericPictureItemViewModel>();
            SelectedInventoryPicturesList = new List<InventoryPictureItemViewModel>();

            ResetScrollInteraction = new MvxInteraction();
        }

        /// <summary>
        /// Read only when sharing on an iOS tablet, so it must be assigned before that path runs.
        /// </summary>
        public InventoryRoomsOverviewViewModel ParentViewModel { get; set; }

        public ObservableCollection<GenericPictureItemViewModel> InventoryPicturesList
        {
            get => _inventoryPicturesList;
            set => SetProperty(ref _inventoryPicturesList, value);
        }

        public List<InventoryPictureItemViewModel> SelectedInventoryPicturesList
        {
            get => _selectedInventoryPicturesList;
            set => SetProperty(ref _selectedInventoryPicturesList, value);
        }

        public bool HasPictures
        {
            get => _hasPictures;
            set => SetProperty(ref _hasPictures, value);
        }

        public bool IsShareEnabled
        {
            get => _isShareEnabled;
            set => SetProperty(ref _isShareEnabled, value);
        }

        public bool IsCopyEnabled
        {
            get => _isCopyEnabled;
            set => SetProperty(ref _isCopyEnabled, value);
        }

        public bool IsSelectionMode
        {
            get => _isSelectionMode;
            set => SetProperty(ref _isSelectionMode, value);
        }

        public bool IsScrolling
        {
            get => _isScrolling;
            set => SetProperty(ref _isScrolling, value);
        }

        public PicturesSortingType PicturesSortingType
        {
            get => _picturesSortingType;
            set => SetProperty(ref _picturesSortingType, value);
        }

        public bool IsPictureSortingOpen
        {
            get => _isPictureSortingOpen;
            set => SetProperty(ref _isPictureSortingOpen, value);
        }

        /// <summary>
        /// Each command is created on first read and cached in its backing field, so a binding
        /// always receives the same instance.
        /// </summary>
        public ICommand OpenSortingPicturesCommand => _openSortingPicturesCommand ?? (_openSortingPicturesCommand = new MvxCommand(OpenSortingPictures));

        public ICommand CloseSortingPicturesCommand => _closeSortingPicturesCommand ?? (_closeSortingPicturesCommand = new MvxCommand(CloseSortingPictures));

        public ICommand SortRecentPicturesCommand => _sortRecentCommand ?? (_sortRecentCommand = new MvxCommand(SortRecentPictures));

        public ICommand SortOldestPicturesCommand => _sortOldestCommand ?? (_sortOldestCommand = new MvxCommand(SortOldestPictures));

        public ICommand AddPictureCommand => _addPictureCommand ?? (_addPictureCommand = new MvxAsyncCommand(AddPictureAsync));

        public ICommand GoToPictureDetailsOrSelectPictureCommand
            => _goToPictureDetailsOrSelectPictureCommand ?? (_goToPictureDetailsOrSelectPictureCommand = new MvxAsyncCommand<InventoryPictureItemViewModel>(OnGoToPictureDetailsOrSelectPictureCommandAsync));

        public ICommand EnableSelectionModeCommand
            => _enableSelectionModeCommand ?? (_enableSelectionModeCommand = new MvxCommand<InventoryPictureItemViewModel>(OnEnableSelectionMode));

        public ICommand CloseSelectionModeCommand
            => _closeSelectionModeCommand ?? (_closeSelectionModeCommand = new MvxCommand(OnCloseSelectionMode));

        public ICommand DeleteSelectedPicturesCommand => _deleteSelectedPicturesCommand ?? (_deleteSelectedPicturesCommand = new MvxAsyncCommand(OnDeleteSelectedPicturesAsync));

        public ICommand ShareSelectedPictureCommand => _shareSelectedPictureCommand ?? (_shareSelectedPictureCommand = new MvxAsyncCommand(OnShareSelectedPictureAsync));

        public MvxInteraction ResetScrollInteraction
        {
            get => _resetScrollInteraction;
            set => SetProperty(ref _resetScrollInteraction, value);
        }

        /// <summary>
        /// LoadItems rebuilds the gallery when the tab is shown or the room changes. A selection
        /// made before the reload is dropped, so it never points at another room's pictures.
        /// </summary>
        public override async void LoadItems()
        {
            if (IsSelectionMode)
            {
                ClearSelection();
            }

            IsPictureSortingOpen = false;

            // Awaited so the selection check below runs against the rebuilt list. Because
            // LoadItems is async void, its callers cannot await it or observe an exception from
            // this call.
            await RefreshPictures();

            // After ClearSelection the list is empty, so this branch runs only when selection mode
            // was already off but selections were still kept; the mode and the share and copy
            // flags are then restored from the count.
            if (SelectedInventoryPicturesList.Any())
            {
                IsSelectionMode = true;
                CheckSelectedPictures();
            }
        }

        public void ClearSelection()
        {
            IsSelectionMode = false;

            // The cast throws if any entry is not an InventoryPictureItemViewModel.
            foreach (var picture in InventoryPicturesList)
            {
                ((InventoryPictureItemViewModel)picture).IsSelected = false;
            }

            SelectedInventoryPicturesList.Clear();
        }

        public async Task DisplaySharePopupAsync(Rectangle rectangle)
        {
            // Uses the first selected item and turns its thumbnail path into the full picture
            // path. With an empty selection FirstOrDefault returns null and the member access
            // throws, so callers must have at least one picture selected.
            var selectedPicturePath = _inventoryPicturesService.GetInventoryPictureFromThumbnail(_projectStateService.Project.Guid, _selectedInventoryPicturesList.FirstOrDefault().ImagePath, Room.UniqueId);

            // PresentationSourceBounds anchors the share popover on iPad; callers on other devices
            // pass Rectangle.Empty.
            await Share.RequestAsync(new ShareFileRequest
            {
                Title = "Braroren.jpg",
                File = new ShareFile(selectedPicturePath),
                PresentationSourceBounds = rectangle
            });
        }

        private void OnCloseSelectionMode()
        {
            ClearSelection();
        }

        private async Task RefreshPictures()
        {
            var picturesSortingAntichronologicalValue = await _pictureSortingRepository.GetPictureSortingAsync();

            // A missing stored setting counts as Recent. For example, a stored Oldest yields
            // Oldest, while null or a stored Recent yields Recent.
            PicturesSortingType = picturesSortingAntichronologicalValue == null || picturesSortingAntichronologicalValue.ProjectPictureSortingType == PicturesSortingType.Recent
                ? PicturesSortingType.Recent
                : PicturesSortingType.Oldest;

            // True means newest first, the form LoadPictures and the pictures service take.
            var pictureSortingType = PicturesSortingType == PicturesSortingType.Recent;
            LoadPictures(_projectStateService.Project.Guid, pictureSortingType);
        }

        private void LoadPictures(Guid projectGuid, bool isAntichronologicalSort)
        {
            // Returns thumbnail paths already ordered by the service for this project and room.
            var albumPictures = _inventoryPicturesService.GetInventoryPicturesThumbnails(projectGuid, isAntichronologicalSort, Room.UniqueId);
            // A null or empty result leaves an empty gallery and sets HasPictures to false.
            if (albumPictures is null || albumPictures.Count == 0)
            {
                HasPictures = false;
                InventoryPicturesList = new ObservableCollection<GenericPictureItemViewModel>();
                return;
            }

            var inventoryPictures = new List<InventoryPictureItemViewModel>();

            foreach (var item in albumPictures)
            {
                var inventoryPictureItemViewModel = new InventoryPictureItemViewModel()
                {
                    ImagePath = item,
                    UniqueRoomId = Room.UniqueId
                };

                // Reloads build new item objects, so earlier selections are carried over by
                // matching ImagePath.
                if (SelectedInventoryPicturesList.Any())
                {
                    inventoryPictureItemViewModel.IsSelected = SelectedInventoryPicturesList.FirstOrDefault(picture => picture.ImagePath == item) != null;
                }

                inventoryPictures.Add(inventoryPictureItemViewModel);
            }

            // The whole collection is replaced, raising one property change instead of one event
            // per added item.
            InventoryPicturesList = new ObservableCollection<GenericPictureItemViewModel>(inventoryPictures);

            HasPictures = true;
        }

        private void SortOldestPictures()
        {
            // The stored choice is what RefreshPictures reads on the next load; the returned task
            // is not awaited, so the reload goes ahead at once.
            _pictureSortingRepository.AddOrUpdateAsync(new PictureSorting() { ProjectPictureSortingType = PicturesSortingType.Oldest });
            PicturesSortingType = PicturesSortingType.Oldest;
            LoadPictures(_projectStateService.Project.Guid, false);

            // Items were rebuilt, so the share, copy and mode flags are recomputed from the
            // surviving selection.
            if (IsSelectionMode)
            {
                CheckSelectedPictures();
            }

            IsPictureSortingOpen = false;
        }

        private void SortRecentPictures()
        {
            // Same steps as SortOldestPictures, with Recent and a newest-first load.
            _pictureSortingRepository.AddOrUpdateAsync(new PictureSorting() { ProjectPictureSortingType = PicturesSortingType.Recent });
            PicturesSortingType = PicturesSortingType.Recent;
            LoadPictures(_projectStateService.Project.Guid, true);

            if (IsSelectionMode)
            {
                CheckSelectedPictures();
            }

            IsPictureSortingOpen = false;
        }

        private void CloseSortingPictures()
        {
            IsPictureSortingOpen = false;
        }

        private void OpenSortingPictures()
        {
            IsPictureSortingOpen = true;
        }

        private async Task AddPictureAsync()
        {
            // Waits until the add page closes; a null result means no picture was added.
            var result = await NavigationService.Navigate<InventoryAddPictureViewModel, InventoryAddPictureParameter, InventoryAddPictureResult>(new InventoryAddPictureParameter
            {
                RoomUniqueId = Room.UniqueId,
            });

            // A non-empty gallery is patched in place rather than reloaded; HasPictures is already
            // true in this case.
            if (InventoryPicturesList.Any())
            {
                // Skips the insert when a tile with the same ImagePath already exists.
                if (result != null && InventoryPicturesList.FirstOrDefault(picture => picture.ImagePath == result.ImagePath) is null)
                {
                    // The insert position follows the current order: with Recent a new picture
                    // becomes index 0; with Oldest it is appended after, say, the existing five
                    // tiles at index 5.
                    if (_picturesSortingType == PicturesSortingType.Recent)
                    {
                        InventoryPicturesList.Insert(0, new InventoryPictureItemViewModel()
                        {
                            ImagePath = result.ImagePath,
                            UniqueRoomId = Room.UniqueId,
                        });
                    }
                    else
                    {
                        InventoryPicturesList.Add(new InventoryPictureItemViewModel()
                        {
                            ImagePath = result.ImagePath,
                            UniqueRoomId = Room.UniqueId,
                        });
                    }
                }
            }
            else
            {
                // An empty gallery is fully reloaded, which also sets HasPictures to true when the
                // service now returns thumbnails.
                await RefreshPictures();
            }

            ResetScrollInteraction.Raise();
        }

        private async Task OnGoToPictureDetailsOrSelectPictureCommandAsync(InventoryPictureItemViewModel selectedPicture)
        {
            // In selection mode a tap toggles the item instead of opening the details page.
            if (IsSelectionMode)
            {
                selectedPicture.IsSelected = !selectedPicture.IsSelected;

                if (selectedPicture.IsSelected)
                {
                    SelectedInventoryPicturesList.Add(selectedPicture);
                }
                else
                {
                    // Removal matches on ImagePath because the stored entry can be a different
                    // object from the tapped one after a reload.
                    SelectedInventoryPicturesList.Remove(SelectedInventoryPicturesList.FirstOrDefault(picture => picture.ImagePath == selectedPicture.ImagePath));
                }

                CheckSelectedPictures();
                return;
            }

            // The details page gets full-size paths built from each thumbnail, in the gallery's
            // current order.
            List<GenericPictureItemViewModel> inventoryPictures = InventoryPicturesList.Select(
                inventoryPictureItemViewModel => new InventoryPictureItemViewModel()
                {
                    ImagePath = _inventoryPicturesService.GetInventoryPictureFromThumbnail(_projectStateService.Project.Guid, inventoryPictureItemViewModel.ImagePath, Room.UniqueId),
                    UniqueRoomId = Room.UniqueId,
                }).Cast<GenericPictureItemViewModel>().ToList();

            var result = await NavigationService.Navigate<PictureDetailsViewModel, PictureDetailsParameter, PictureDetailsResult>(new PictureDetailsParameter
            {
                PicturePosition = InventoryPicturesList.IndexOf(selectedPicture),
                Pictures = inventoryPictures,
            });

            if (result != null)
            {
                var itemsToCompare = InventoryPicturesList.Select(item => item.ImagePath);

                // When the deleted paths match every current tile, the gallery is replaced by an
                // empty collection instead of removing tiles one by one.
                if (result.DeletedProjectPicturesList.ContainsSameItems(itemsToCompare))
                {
                    InventoryPicturesList = new ObservableCollection<GenericPictureItemViewModel>();
                }
                else
                {
                    foreach (var image in result.DeletedProjectPicturesList)
                    {
                        // A deleted path with no matching tile passes null to Remove, which
                        // removes nothing.
                        InventoryPicturesList.Remove(InventoryPicturesList.FirstOrDefault(picture => picture.ImagePath == image));
                    }
                }

                HasPictures = InventoryPicturesList.Any();
            }
        }

        private void OnEnableSelectionMode(InventoryPictureItemViewModel selectedPicture)
        {
            // Ignored while scrolling or when selection is already active; in selection mode, taps
            // go through OnGoToPictureDetailsOrSelectPictureCommandAsync instead.
            if (IsScrolling || IsSelectionMode)
            {
                return;
            }

            selectedPicture.IsSelected = true;

            IsSelectionMode = true;
            IsCopyEnabled = true;
            IsShareEnabled = true;

            // Prevents the same item from being added to the selection twice.
            if (!SelectedInventoryPicturesList.Contains(selectedPicture))
            {
                SelectedInventoryPicturesList.Add(selectedPicture);
            }

            CheckSelectedPictures();
        }

        private async Task OnShareSelectedPictureAsync()
        {
            // Sharing is offered only for exactly one picture, matching CheckSelectedPictures,
            // which enables share only at a count of 1.
            if (_selectedInventoryPicturesList.Count == 1)
            {
                // On iOS tablets the parent's interaction is raised instead of showing the popup
                // here, since the popover needs the share icon's bounds.
                if (DeviceInfo.Platform == DevicePlatform.iOS && DeviceInfo.Idiom == DeviceIdiom.Tablet)
                {
                    ParentViewModel.CalculateShareIconBoundsInteraction.Raise();
                }
                else
                {
                    await DisplaySharePopupAsync(Rectangle.Empty);
                }
            }
        }

        private async Task OnDeleteSelectedPicturesAsync()
        {
            bool result;
            // One picture gets the single-picture prompt; otherwise the count is formatted into
            // the plural prompt, for example "3" for three selected.
            if (_selectedInventoryPicturesList.Count == 1)
            {
                result = await UserDialogs.ConfirmAsync(ProjectPicturesDeletePictureText, null, GlobalDelete, GlobalCancel);
            }
            else
            {
                result = await UserDialogs.ConfirmAsync(string.Format(ProjectPicturesDeleteMultiplePicturesText, _selectedInventoryPicturesList.Count.ToString()), null,
                                                            GlobalDelete, GlobalCancel);
            }

            if (result)
            {
                foreach (var projectPicture in _selectedInventoryPicturesList)
                {
                    // Deletes the full-size picture, whose path is derived from the thumbnail
                    // path, then removes the matching tile by ImagePath.
                    _inventoryPicturesService.DeletePicture(_projectStateService.Project.Guid, _inventoryPicturesService.GetInventoryPictureFromThumbnail(_projectStateService.Project.Guid, projectPicture.ImagePath, Room.UniqueId), Room.UniqueId);
                    InventoryPicturesList.Remove(InventoryPicturesList.FirstOrDefault(picture => picture.ImagePath == projectPicture.ImagePath));
                }

                // The deleted tiles are gone, so the selection is emptied directly rather than
                // through ClearSelection.
                IsSelectionMode = false;

                _selectedInventoryPicturesList.Clear();

                if (!InventoryPicturesList.Any())
                {
                    HasPictures = false;
                }

                ResetScrollInteraction.Raise();
            }
            else
            {
                // Cancelling also leaves selection mode and unmarks every picture.
                ClearSelection();
            }
        }

        private void CheckSelectedPictures()
        {
            var selectedPicturesCount = SelectedInventoryPicturesList.Count;

            // Maps the count to flags: 0 leaves selection mode, 1 allows share and copy, 2 to 10
            // allow copy only, and 11 or more allow neither; for example, 4 selected gives
            // IsShareEnabled false and IsCopyEnabled true.
            switch (selectedPicturesCount)
            {
                case 0:
                    IsSelectionMode = false;
                    break;
                case 1:
                    IsShareEnabled = true;
                    IsCopyEnabled = true;
                    break;
                default:
                    if (selectedPicturesCount >= 2 && selectedPicturesCount <= 10)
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
    }
}
