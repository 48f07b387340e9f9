/*
 * Drives the project pictures screen, which lists a project's own pictures and its per-room
 * inventory pictures in one grid. On each appearance it reads the saved sort choice from the
 * sorting repository and rebuilds PicturesList. The list is either one flat group ordered by
 * creation time or one "other" group plus one group per room. SelectedProjectPicturesList outlives
 * these rebuilds, so every reload marks matching thumbnails as selected again by image path.
 * Selection mode, share, copy and delete all work from that list, and CheckSelectedPictures turns
 * its count into the IsSelectionMode, IsShareEnabled and IsCopyEnabled flags.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Valvovan.Device;
using DataLayer.Portable.Installation;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using Xamarin.Essentials;

namespace RenroFen.ViewModels.Projects
{
    public class ProjectPicturesViewModel : BaseNavigationViewModel<ProjectPicturesParameter, EmptyResult>
    {
        private readonly IProjectPicturesService _projectPicturesService;
        private readonly IInventoryPicturesService _inventoryPicturesService;
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IPictureSortingRepository _pictureSortingRepository;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IProjectRoomService _projectRoomService;
        private readonly IProjectStateService _projectStateService;

        /// <summary>
        /// Current sort order; ViewAppearing sets it from the saved repository value and the three
        /// sort commands set it when the user picks an order. GroupHeaderPictures reads it to
        /// decide whether a header tap opens the sorting panel.
        /// </summary>
        private PicturesSortingType _picturesSortingType;
        private string _picturesSortingTypeText;
        private bool _isPictureSortingOpen;
        private bool _isSelectionMode;
        private bool _isShareEnabled;
        private bool _isCopyEnabled;
        private bool _hasPictures;
        private bool _isScrolling;
        private bool _isPicturesGrouped;
        private bool _hasInventoryTool;

        private Guid _projectGuid;

        private ICommand _addPictureCommand;
        private ICommand _openSortingPicturesCommand;
        private ICommand _closeSortingPicturesCommand;
        private ICommand _sortRecentCommand;
        private ICommand _sortOldestCommand;
        private ICommand _sortByRoomPicturesCommand;
        private ICommand _goToPictureDetailsOrSelectPictureCommand;
        private ICommand _enableSelectionModeCommand;
        private ICommand _closeSelectionModeCommand;
        private ICommand _deleteSelectedPicturesCommand;
        private ICommand _shareSelectedPictureCommand;
        private ICommand _groupHeaderPicturesCommand;

        /// <summary>
        /// The groups the grid shows. In Recent or Oldest mode it has at most one group, with an
        /// empty title. In room mode it has an "other" group for project pictures and then one
        /// group per room that has inventory pictures. The delete flow edits groups in place and
        /// drops groups that become empty.
        /// </summary>
        private MvxObservableCollection<GenericPicturesGroupModel> _picturesList;

        private MvxObservableCollection<ProjectPictureItemViewModel> _projectPicturesList;
        private MvxObservableCollection<InventoryPictureItemViewModel> _inventoryPicturesList;
        /// <summary>
        /// Thumbnails the user has marked, which can be project and inventory items mixed. It is
        /// kept when the view reappears, and the loaders compare each new thumbnail path against it
        /// to restore IsSelected on freshly built item view models.
        /// </summary>
        private List<GenericPictureItemViewModel> _selectedProjectPicturesList;

        /// <summary>
        /// Raised only when sharing on an iOS tablet, so the subscribing view is told that share
        /// icon bounds are needed; DisplaySharePopupAsync takes such bounds as its rectangle
        /// argument.
        /// </summary>
        public MvxInteraction CalculateShareIconBoundsInteraction { get; } = new MvxInteraction();

        public ProjectPicturesViewModel(
            IMvxLogProvider logProvider,
            IUserDialogs userDialogs,
            IMvxNavigationService navigationService,
            IAnalyticsService analyticsService,
            IProjectPicturesService projectPicturesService,
            IInventoryPicturesService inventoryPicturesService,
            ICurrentProjectService currentProjectService,
            IPictureSortingRepository pictureSortingRepository,
            IMarketFeatureService marketFeatureService,
            IProjectRoomService projectRoomService, IProjectStateService projectStateService) :
            base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _projectPicturesService = projectPicturesService;
            _inventoryPicturesService = inventoryPicturesService;
            _currentProjectService = currentProjectService;
            _pictureSortingRepository = pictureSortingRepository;
            _marketFeatureService = marketFeatureService;
            _projectRoomService = projectRoomService;
            _projectStateService = projectStateService;

            ProjectPicturesList = new MvxObservableCollection<ProjectPictureItemViewModel>();
            InventoryPicturesList = new MvxObservableCollection<InventoryPictureItemViewModel>();
            // Starts empty rather than null, because ViewAppearing, the loaders and
            // CheckSelectedPictures call Any, Count and FirstOrDefault on it without a null check.
            SelectedProjectPicturesList = new List<GenericPictureItemViewModel>();
        }

        #region Properties

        public MvxObservableCollection<GenericPicturesGroupModel> PicturesList
        {
            get => _picturesList;
            set => SetProperty(ref _picturesList, value);
        }


        public MvxObservableCollection<ProjectPictureItemViewModel> ProjectPicturesList
        {
            get => _projectPicturesList;
            set => SetProperty(ref _projectPicturesList, value);
        }

        public MvxObservableCollection<InventoryPictureItemViewModel> InventoryPicturesList
        {
            get => _inventoryPicturesList;
            set => SetProperty(ref _inventoryPicturesList, value);
        }

        public List<GenericPictureItemViewModel> SelectedProjectPicturesList
        {
            get => _selectedProjectPicturesList;
            set => SetProperty(ref _selectedProjectPicturesList, value);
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

        /// <summary>
        /// Checked by OnEnableSelectionMode, which ignores a selection start while this is true.
        /// </summary>
        public bool IsScrolling
        {
            get => _isScrolling;
            set => SetProperty(ref _isScrolling, value);
        }

        /// <summary>
        /// True only in GroupByRoom mode; the three sort commands and ViewAppearing set it together
        /// with PicturesSortingType.
        /// </summary>
        public bool IsPicturesGrouped
        {
            get => _isPicturesGrouped;
            set => SetProperty(ref _isPicturesGrouped, value);
        }

        public PicturesSortingType PicturesSortingType
        {
            get => _picturesSortingType;
            set => SetProperty(ref _picturesSortingType, value);
        }

        public string PicturesSortingTypeText
        {
            get => _picturesSortingTypeText;
            set => SetProperty(ref _picturesSortingTypeText, value);
        }

        public Guid ProjectGuid
        {
            get => _projectGuid;
            set => SetProperty(ref _projectGuid, value);
        }

        public bool IsPictureSortingOpen
        {
            get => _isPictureSortingOpen;
            set => SetProperty(ref _isPictureSortingOpen, value);
        }

        public bool HasInventoryTool
        {
            get => _hasInventoryTool;
            set => SetProperty(ref _hasInventoryTool, value);
        }

        #endregion

        #region Commands

        public ICommand OpenSortingPicturesCommand
        {
            get => _openSortingPicturesCommand;
            set => SetProperty(ref _openSortingPicturesCommand, value);
        }

        public ICommand GroupHeaderPicturesCommand
        {
            get => _groupHeaderPicturesCommand;
            set => SetProperty(ref _groupHeaderPicturesCommand, value);
        }

        public ICommand CloseSortingPicturesCommand
        {
            get => _closeSortingPicturesCommand;
            set => SetProperty(ref _closeSortingPicturesCommand, value);
        }

        public ICommand SortRecentPicturesCommand
        {
            get => _sortRecentCommand;
            set => SetProperty(ref _sortRecentCommand, value);
        }


        public ICommand SortOldestPicturesCommand
        {
            get => _sortOldestCommand;
            set => SetProperty(ref _sortOldestCommand, value);
        }

        public ICommand SortByRoomPicturesCommand
        {
            get => _sortByRoomPicturesCommand;
            set => SetProperty(ref _sortByRoomPicturesCommand, value);
        }

        public ICommand AddPictureCommand
        {
            get => _addPictureCommand;
            set => SetProperty(ref _addPictureCommand, value);
        }

        public ICommand GoToPictureDetailsOrSelectPictureCommand
        {
            get => _goToPictureDetailsOrSelectPictureCommand;
            set => SetProperty(ref _goToPictureDetailsOrSelectPictureCommand, value);
        }

        public ICommand EnableSelectionModeCommand
        {
            get => _enableSelectionModeCommand;
            set => SetProperty(ref _enableSelectionModeCommand, value);
        }

        public ICommand CloseSelectionModeCommand
        {
            get => _closeSelectionModeCommand;
            set => SetProperty(ref _closeSelectionModeCommand, value);
        }

        public ICommand DeleteSelectedPicturesCommand
        {
            get => _deleteSelectedPicturesCommand;
            set => SetProperty(ref _deleteSelectedPicturesCommand, value);
        }

        public ICommand ShareSelectedPictureCommand
        {
            get => _shareSelectedPictureCommand;
            set => SetProperty(ref _shareSelectedPictureCommand, value);
        }

        #endregion

        /// <summary>
        /// Stores the project id from the navigation parameter. Every thumbnail lookup, full-size
        /// path lookup and delete in this class passes this id to the picture services.
        /// </summary>
        public override void Prepare(ProjectPicturesParameter parameter)
        {
            ProjectGuid = parameter.ProjectGuid;
        }

        /// <summary>
        /// Fully rebuilds the list on every appearance, including returning from add-picture or
        /// details screens, so files added or removed elsewhere show up. Selection mode is turned
        /// off first and then turned back on at the end if any selection was kept.
        /// </summary>
        public override async void ViewAppearing()
        {
            if (IsClosed)
            {
                return;
            }

            base.ViewAppearing();

            IsSelectionMode = false;
            IsPictureSortingOpen = false;
            IsPicturesGrouped = false;
            // Feeds HasInventoryTool straight from the market feature flag each time the view
            // appears.
            HasInventoryTool = _marketFeatureService.HasWiringAccessories;

            // refresh pictures
            var pictureSortingType = await _pictureSortingRepository.GetPictureSortingAsync();

            // A missing record or an Undefined value falls back to Recent, the same as any value
            // that is neither Oldest nor GroupByRoom in the else branch below.
            if (pictureSortingType == null || pictureSortingType.ProjectPictureSortingType == PicturesSortingType.Undefined)
            {   // no sorting
                PicturesSortingType = PicturesSortingType.Recent;
                PicturesSortingTypeText = AppResources.ProjectPicturesSortingRecent;
                LoadAllPictures(true);
            }
            else
            {
                if (pictureSortingType.ProjectPictureSortingType == PicturesSortingType.Oldest)
                {   // sort by oldest
                    PicturesSortingType = PicturesSortingType.Oldest;
                    PicturesSortingTypeText = AppResources.ProjectPicturesSortingOldest;
                    LoadAllPictures(false);
                }
                else if (pictureSortingType.ProjectPictureSortingType == PicturesSortingType.GroupByRoom)
                {   // sort by room
                    PicturesSortingType = PicturesSortingType.GroupByRoom;
                    PicturesSortingTypeText = AppResources.ProjectPicturesSortingByRoom;
                    IsPicturesGrouped = true;
                    LoadAllPicturesByRoom();
                }
                else
                {   // sort by recent
                    PicturesSortingType = PicturesSortingType.Recent;
                    PicturesSortingTypeText = AppResources.ProjectPicturesSortingRecent;
                    LoadAllPictures(true);
                }
            }

            // Restores selection mode when the user comes back with items still selected;
            // CheckSelectedPictures then sets share and copy for that count.
            if (SelectedProjectPicturesList.Any())
            {
                IsSelectionMode = true;
                CheckSelectedPictures();
            }
        }

        /// <summary>
        /// Turns off selection mode, unmarks every item in every group (placeholders included), and
        /// empties the shared selection list. PicturesList must already be set, because it is
        /// enumerated without a null check.
        /// </summary>
        public void ClearSelection()
        {
            IsSelectionMode = false;
            foreach (var group in PicturesList)
            {
                foreach (var item in group)
                {
                    item.IsSelected = false;
                }
            }
            SelectedProjectPicturesList.Clear();
        }

        /// <summary>
        /// Shares the full-size file behind the first selected thumbnail. Project and inventory
        /// items resolve their paths through different services, and inventory lookups also need
        /// the room id. The rectangle becomes PresentationSourceBounds; OnShareSelectedPictureAsync
        /// passes Rectangle.Empty on non-tablet devices.
        /// </summary>
        public async Task DisplaySharePopupAsync(Rectangle rectangle)
        {
            var imagePath = string.Empty;

            if (_selectedProjectPicturesList.FirstOrDefault() is ProjectPictureItemViewModel)
            {
                imagePath = _projectPicturesService.GetProjectPictureFromThumbnail(ProjectGuid, _selectedProjectPicturesList.FirstOrDefault().ImagePath);
            }
            else if (_selectedProjectPicturesList.FirstOrDefault() is InventoryPictureItemViewModel inventoryPictureItemViewModel)
            {
                imagePath = _inventoryPicturesService.GetInventoryPictureFromThumbnail(ProjectGuid, _selectedProjectPicturesList.FirstOrDefault().ImagePath, inventoryPictureItemViewModel.UniqueRoomId);
            }

            await Share.RequestAsync(new ShareFileRequest
            {
                Title = "Braroren.jpg",
                File = new ShareFile(imagePath),
                PresentationSourceBounds = rectangle
            });
        }

        /// <summary>
        /// Every command except the picture tap command is created with CanExecute as its guard;
        /// the tap command has no guard.
        /// </summary>
        protected override void SetupCommands()
        {
            AddPictureCommand = new MvxAsyncCommand(AddPictureAsync, CanExecute);
            OpenSortingPicturesCommand = new MvxCommand(OpenSortingPictures, CanExecute);
            CloseSortingPicturesCommand = new MvxCommand(CloseSortingPictures, CanExecute);
            SortRecentPicturesCommand = new MvxAsyncCommand(SortRecentPicturesAsync, CanExecute);
            SortOldestPicturesCommand = new MvxAsyncCommand(SortOldestPicturesAsync, CanExecute);
            SortByRoomPicturesCommand = new MvxAsyncCommand(SortByRoomPicturesAsync, CanExecute);
            EnableSelectionModeCommand = new MvxCommand<GenericPictureItemViewModel>(OnEnableSelectionMode,
                CanExecute);
            CloseSelectionModeCommand = new MvxCommand(OnCloseSelectionMode, CanExecute);
            GoToPictureDetailsOrSelectPictureCommand = new MvxAsyncCommand<GenericPictureItemViewModel>(OnGoToPictureDetailsOrSelectPictureCommandAsync);
            DeleteSelectedPicturesCommand = new MvxAsyncCommand(OnDeleteSelectedPicturesAsync, CanExecute);
            ShareSelectedPictureCommand = new MvxAsyncCommand(OnShareSelectedPictureAsync, CanExecute);
            GroupHeaderPicturesCommand = new MvxCommand(GroupHeaderPictures, CanExecute);

            base.SetupCommands();
        }

        /// <summary>
        /// Back first leaves selection mode; only a second back, with nothing selected, closes the
        /// screen through the navigation service.
        /// </summary>
        protected override async Task OnCloseCommandAsync()
        {
            if (IsSelectionMode)
            {
                ClearSelection();
                return;
            }

            await NavigationService.Close(this);
        }

        private void OnCloseSelectionMode()
        {
            ClearSelection();
        }

        /// <summary>
        /// Builds the flat view. Both source lists are reloaded from the services, then merged and
        /// sorted by Created, ascending for oldest-first and descending when isAntichronological is
        /// true. For example, project pictures made at 10:00 and 12:00 and an inventory picture
        /// made at 11:00 come out as 12:00, 11:00, 10:00 in Recent mode. The result is wrapped in a
        /// single untitled group, or in no group when nothing exists.
        /// </summary>
        private void LoadAllPictures(bool isAntichronological)
        {
            // Resets both lists so the emptiness checks below always pass and every call reloads
            // from storage rather than reusing earlier results.
            ProjectPicturesList = new MvxObservableCollection<ProjectPictureItemViewModel>();
            InventoryPicturesList = new MvxObservableCollection<InventoryPictureItemViewModel>();

            if (!ProjectPicturesList.Any())
            {
                LoadProjectPictures(ProjectGuid, isAntichronological);
            }

            if (!InventoryPicturesList.Any())
            {
                LoadInventoryPictures(ProjectGuid, isAntichronological);
            }

            ObservableCollection<GenericPictureItemViewModel> mergedList;

            if (!isAntichronological)
            {
                mergedList = new ObservableCollection<GenericPictureItemViewModel>(ProjectPicturesList.Cast<GenericPictureItemViewModel>().Concat(InventoryPicturesList.Cast<GenericPictureItemViewModel>()).ToList().OrderBy(picture => picture.Created));
            }
            else
            {
                mergedList = new ObservableCollection<GenericPictureItemViewModel>(ProjectPicturesList.Cast<GenericPictureItemViewModel>().Concat(InventoryPicturesList.Cast<GenericPictureItemViewModel>()).ToList().OrderByDescending(picture => picture.Created));
            }

            ObservableCollection<GenericPicturesGroupModel> modelList = new ObservableCollection<GenericPicturesGroupModel>();

            if (mergedList.Any())
            {
                // One real picture is padded with a placeholder item so the group holds two cells.
                // The details and delete flows filter these placeholders back out by type.
                if (mergedList.Count == 1)
                {
                    // Add an empty overlay to avoid that the picture takes the whole screen
                    mergedList.Add(new ProjectEmptyPictureItemViewModel());
                }

                modelList.Add(new GenericPicturesGroupModel(string.Empty, new ObservableCollection<GenericPictureItemViewModel>(mergedList)));
            }

            PicturesList = new MvxObservableCollection<GenericPicturesGroupModel>(modelList);

            // HasPictures mirrors whether any group was produced; a group exists only when at
            // least one real picture was loaded.
            if (PicturesList.Any())
            {
                HasPictures = true;
            }
            else
            {
                HasPictures = false;
            }
        }

        /// <summary>
        /// Builds the grouped view. Both lists are loaded newest-first. Project pictures become one
        /// group titled with the "other" resource string and placed first. Then, for each room in
        /// the order GetRooms returns, the inventory pictures whose UniqueRoomId matches that room
        /// form a group titled with the room name. Rooms with no pictures get no group, and a group
        /// with one picture gets a placeholder.
        /// </summary>
        private void LoadAllPicturesByRoom()
        {
            ProjectPicturesList = new MvxObservableCollection<ProjectPictureItemViewModel>();
            InventoryPicturesList = new MvxObservableCollection<InventoryPictureItemViewModel>();

            if (!ProjectPicturesList.Any())
            {
                LoadProjectPictures(ProjectGuid, true);
            }

            if (!InventoryPicturesList.Any())
            {
                LoadInventoryPictures(ProjectGuid, true);
            }

            var modelList = new ObservableCollection<GenericPicturesGroupModel>();

            if (ProjectPicturesList.Any())
            {
                var picturesByOtherList = new ObservableCollection<GenericPictureItemViewModel>(ProjectPicturesList);
                if (picturesByOtherList.Count == 1)
                {
                    // Add an empty overlay to avoid that the picture takes the whole screen
                    picturesByOtherList.Add(new ProjectEmptyPictureItemViewModel());
                }

                modelList.Add(new GenericPicturesGroupModel(AppResources.ProjectPicturesSortingByRoomOther, picturesByOtherList));
            }

            // Inventory pictures whose room id matches none of the rooms returned here are left
            // out of the grouped view.
            foreach (var room in _projectRoomService.GetRooms(_projectStateService.Project))
            {
                var picturesList = new ObservableCollection<InventoryPictureItemViewModel>(InventoryPicturesList
                    .Where(picture => picture.UniqueRoomId == room.UniqueId));

                if (picturesList != null && picturesList.Any())
                {
                    var inventoryPicturesList = new ObservableCollection<GenericPictureItemViewModel>(picturesList);

                    if (inventoryPicturesList.Count == 1)
                    {
                        // Add an empty overlay to avoid that the picture takes the whole screen
                        inventoryPicturesList.Add(new ProjectEmptyPictureItemViewModel());
                    }

                    modelList.Add(new GenericPicturesGroupModel(room.Name, inventoryPicturesList));
                }
            }

            PicturesList = new MvxObservableCollection<GenericPicturesGroupModel>(modelList);

            if (PicturesList.Any())
            {
                HasPictures = true;
            }
            else
            {
                HasPictures = false;
            }
        }

        #region Private Methods

        /// <summary>
        /// Turns the service's thumbnail paths into item view models. Created is read from the
        /// thumbnail file's creation time, and that value is what LoadAllPictures sorts on. A null
        /// or empty path list leaves ProjectPicturesList empty.
        /// </summary>
        private void LoadProjectPictures(Guid projectGuid, bool isAntichronologicalSort)
        {
            var picturesPath = _projectPicturesService.GetProjectPicturesThumbnails(projectGuid, isAntichronologicalSort);

            if (picturesPath == null || picturesPath.Count == 0)
            {
                ProjectPicturesList = new MvxObservableCollection<ProjectPictureItemViewModel>();
            }
            else
            {
                var projectPictures = new List<ProjectPictureItemViewModel>();
                foreach (var item in picturesPath)
                {
                    var projectPicture = new ProjectPictureItemViewModel
                    {
                        ImagePath = item,
                        Created = System.IO.File.GetCreationTime(item)
                    };

                    // Matches by path against the kept selection so a reload keeps earlier marks.
                    // The check is skipped when nothing is selected, so new items keep their
                    // default IsSelected.
                    if (SelectedProjectPicturesList.Any())
                    {
                        projectPicture.IsSelected = SelectedProjectPicturesList.FirstOrDefault(picture => picture.ImagePath == item) != null;
                    }

                    projectPictures.Add(projectPicture);
                }

                ProjectPicturesList = new MvxObservableCollection<ProjectPictureItemViewModel>(projectPictures);
            }
        }

        /// <summary>
        /// Gathers inventory thumbnails room by room into a dictionary keyed by the room's
        /// UniqueId. It then flattens them into one list, with each item carrying its room id so
        /// later path lookups and deletes can find the right room folder.
        /// </summary>
        private void LoadInventoryPictures(Guid projectGuid, bool isAntichronologicalSort)
        {
            var picturesPath = new Dictionary<int, List<string>>();
            if (_projectRoomService.GetRooms(_projectStateService.Project)?.Any() == true)
            {
                // GetRooms is called again here after the emptiness check above, so both calls
                // must return the same rooms. Room UniqueIds must be distinct, because
                // Dictionary.Add throws ArgumentException on a repeated key.
                foreach (var room in _projectRoomService.GetRooms(_projectStateService.Project))
                {
                    picturesPath.Add(room.UniqueId, _inventoryPicturesService.GetInventoryPicturesThumbnails(projectGuid, isAntichronologicalSort, room.UniqueId));
                }
            }

            // The dictionary is never null at this point; it is empty only when the project has no
            // rooms, in which case the list is reset to empty.
            if (picturesPath == null || picturesPath.Count() == 0)
            {
                InventoryPicturesList = new MvxObservableCollection<InventoryPictureItemViewModel>();
            }
            else
            {
                var inventoryPictures = new List<InventoryPictureItemViewModel>();
                foreach (var images in picturesPath)
                {
                    // Rooms whose thumbnail list is null or empty still have a dictionary entry
                    // but add no items.
                    if (images.Value != null && images.Value.Any())
                    {
                        foreach (var imagePath in images.Value)
                        {
                            var inventoryPicture = new InventoryPictureItemViewModel
                            {
                                ImagePath = imagePath,
                                UniqueRoomId = images.Key,
                                Created = System.IO.File.GetCreationTime(imagePath)
                            };

                            if (SelectedProjectPicturesList.Any())
                            {
                                inventoryPicture.IsSelected = SelectedProjectPicturesList.FirstOrDefault(picture => picture.ImagePath == imagePath) != null;
                            }

                            inventoryPictures.Add(inventoryPicture);
                        }
                    }
                }

                InventoryPicturesList = new MvxObservableCollection<InventoryPictureItemViewModel>(inventoryPictures);
            }
        }

        /// <summary>
        /// Saves Oldest as the sort choice before reloading, so the next ViewAppearing reuses it,
        /// and then rebuilds the flat list ascending. When selection mode is on, the flags are
        /// refreshed from the kept selection, and the sorting panel is closed last.
        /// </summary>
        private async Task SortOldestPicturesAsync()
        {
            IsPicturesGrouped = false;
            await _pictureSortingRepository.AddOrUpdateAsync(new PictureSorting { ProjectPictureSortingType = PicturesSortingType.Oldest });

            PicturesSortingType = PicturesSortingType.Oldest;
            PicturesSortingTypeText = AppResources.ProjectPicturesSortingOldest;
            LoadAllPictures(false);

            if (IsSelectionMode)
            {
                CheckSelectedPictures();
            }

            IsPictureSortingOpen = false;
        }

        /// <summary>
        /// Same steps as the oldest sort, but it saves Recent and rebuilds the flat list
        /// newest-first.
        /// </summary>
        private async Task SortRecentPicturesAsync()
        {
            IsPicturesGrouped = false;
            await _pictureSortingRepository.AddOrUpdateAsync(new PictureSorting { ProjectPictureSortingType = PicturesSortingType.Recent });

            PicturesSortingType = PicturesSortingType.Recent;
            PicturesSortingTypeText = AppResources.ProjectPicturesSortingRecent;
            LoadAllPictures(true);

            if (IsSelectionMode)
            {
                CheckSelectedPictures();
            }

            IsPictureSortingOpen = false;
        }

        /// <summary>
        /// Saves GroupByRoom and switches to the grouped view. IsPicturesGrouped is set before the
        /// save is awaited, so the view can change layout before the reload finishes.
        /// </summary>
        private async Task SortByRoomPicturesAsync()
        {
            IsPicturesGrouped = true;
            await _pictureSortingRepository.AddOrUpdateAsync(new PictureSorting { ProjectPictureSortingType = PicturesSortingType.GroupByRoom });

            PicturesSortingType = PicturesSortingType.GroupByRoom;
            PicturesSortingTypeText = AppResources.ProjectPicturesSortingByRoom;
            LoadAllPicturesByRoom();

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

        /// <summary>
        /// A tap on a group header opens the sorting panel only in the flat modes; room headers do
        /// nothing.
        /// </summary>
        private void GroupHeaderPictures()
        {
            if (PicturesSortingType != PicturesSortingType.GroupByRoom)
            {
                IsPictureSortingOpen = true;
            }
        }

        private async Task AddPictureAsync()
        {
            await NavigationService.Navigate<AddPictureViewModel>();
        }

        /// <summary>
        /// In selection mode a tap toggles the item and keeps SelectedProjectPicturesList in step,
        /// removing by path so an equal-path instance from an earlier load is also dropped.
        /// Otherwise it opens the details screen on the tapped picture with the full-size paths of
        /// every displayed picture, and afterwards removes whatever that screen reports as deleted.
        /// </summary>
        private async Task OnGoToPictureDetailsOrSelectPictureCommandAsync(GenericPictureItemViewModel selectedPicture)
        {
            if (IsSelectionMode)
            {
                selectedPicture.IsSelected = !selectedPicture.IsSelected;

                if (selectedPicture.IsSelected)
                {
                    SelectedProjectPicturesList.Add(selectedPicture);
                }
                else
                {
                    // Removal goes by ImagePath rather than by reference, because after a reload
                    // the tapped item is a new instance that is not the one stored in the list.
                    SelectedProjectPicturesList.Remove(SelectedProjectPicturesList.FirstOrDefault(picture => picture.ImagePath == selectedPicture.ImagePath));
                }

                CheckSelectedPictures();

                return;
            }

            var projectPicture = string.Empty;

            if (selectedPicture is ProjectPictureItemViewModel)
            {
                projectPicture = _projectPicturesService.GetProjectPictureFromThumbnail(ProjectGuid, selectedPicture.ImagePath);
            }
            else if (selectedPicture is InventoryPictureItemViewModel inventoryPictureItemViewModel)
            {
                projectPicture = _inventoryPicturesService.GetInventoryPictureFromThumbnail(ProjectGuid, selectedPicture.ImagePath, inventoryPictureItemViewModel.UniqueRoomId);
            }
            else
            {
                return;
            }

            // Placeholders are filtered out so the pager only sees real pictures. picturesPath is
            // built from this same sequence in the same order, so the index of the tapped item
            // here is also its position in the full-size list. For example, [A, B] in "other" and
            // [C, placeholder] in a room become [A, B, C], and tapping C gives position 2.
            List<GenericPictureItemViewModel> thumbnailsPicturesListToDisplay = PicturesList.SelectMany(x => x.Where(v => v.GetType() != typeof(ProjectEmptyPictureItemViewModel))).ToList();
            var picturesPath = new List<GenericPictureItemViewModel>();
            foreach (var item in thumbnailsPicturesListToDisplay)
            {
                if (item is ProjectPictureItemViewModel)
                {
                    picturesPath.Add(new ProjectPictureItemViewModel
                    {
                        ImagePath = _projectPicturesService.GetProjectPictureFromThumbnail(ProjectGuid, item.ImagePath),
                    });
                }
                else if (item is InventoryPictureItemViewModel inventoryPictureItemViewModel)
                {
                    picturesPath.Add(new InventoryPictureItemViewModel
                    {
                        ImagePath = _inventoryPicturesService.GetInventoryPictureFromThumbnail(ProjectGuid, item.ImagePath, inventoryPictureItemViewModel.UniqueRoomId),
                        UniqueRoomId = inventoryPictureItemViewModel.UniqueRoomId
                    });
                }
            }

            var parameter = new PictureDetailsParameter
            {
                PicturePosition = thumbnailsPicturesListToDisplay.IndexOf(selectedPicture),
                Pictures = picturesPath
            };

            // Awaits the details screen's result; a null result, for example when it closes
            // without one, skips the list update.
            var result = await NavigationService.Navigate<PictureDetailsViewModel, PictureDetailsParameter, PictureDetailsResult>(parameter);

            if (result != null)
            {
                var oldProjectPicturesPath = thumbnailsPicturesListToDisplay.Select(item => item.ImagePath);

                // Decided by the ContainsSameItems extension: when the deleted list matches every
                // displayed thumbnail path, the whole grid is replaced with an empty collection
                // instead of being pruned group by group.
                if (result.DeletedProjectPicturesList.ContainsSameItems(oldProjectPicturesPath))
                {
                    PicturesList = new MvxObservableCollection<GenericPicturesGroupModel>();
                }
                else
                {
                    foreach (var image in result.DeletedProjectPicturesList)
                    {
                        PicturesList.ForEach(group => group.ToList().RemoveAll(picture => picture.ImagePath == image));
                    }
                }

                // Recomputed from the group count, so an empty collection hides the grid.
                HasPictures = PicturesList.Any();
            }
        }

        /// <summary>
        /// Starts selection, typically from a long press, with the pressed picture as the first
        /// item, and turns share and copy on before CheckSelectedPictures sets them for the real
        /// count. The Contains check stops the same instance from being added twice.
        /// </summary>
        private void OnEnableSelectionMode(GenericPictureItemViewModel selectedPicture)
        {
            // Ignored while scrolling, and ignored once selection is already on, where taps are
            // handled by the tap command instead.
            if (IsScrolling || IsSelectionMode)
            {
                return;
            }

            selectedPicture.IsSelected = true;

            IsSelectionMode = true;
            IsCopyEnabled = true;
            IsShareEnabled = true;
            if (!SelectedProjectPicturesList.Contains(selectedPicture))
            {
                SelectedProjectPicturesList.Add(selectedPicture);
            }
            
            CheckSelectedPictures();
        }

        /// <summary>
        /// Sharing only runs with exactly one picture selected, which matches CheckSelectedPictures
        /// enabling share only for a count of 1. On iOS tablets the bounds interaction is raised
        /// instead of sharing directly.
        /// </summary>
        private async Task OnShareSelectedPictureAsync()
        {
            if (_selectedProjectPicturesList.Count == 1)
            {
                if (DeviceInfo.Platform == DevicePlatform.iOS && DeviceInfo.Idiom == DeviceIdiom.Tablet)
                {
                    CalculateShareIconBoundsInteraction.Raise();
                }
                else
                {
                    await DisplaySharePopupAsync(Rectangle.Empty);
                }
            }
        }

        /// <summary>
        /// Asks for confirmation with the single or the multiple message; the multiple message has
        /// the selected count formatted into it. On confirm, each selected picture's full-size file
        /// is deleted through its service and the picture is taken out of the grid. On cancel the
        /// selection is cleared.
        /// </summary>
        private async Task OnDeleteSelectedPicturesAsync()
        {
            var doDeletePictures = _selectedProjectPicturesList.Count == 1
                                       ? await UserDialogs.ConfirmAsync(AppResources.ProjectPicturesDeletePictureText, null,
                                           AppResources.GlobalDelete, AppResources.GlobalCancel)
                                       : await UserDialogs.ConfirmAsync(string.Format(AppResources.ProjectPicturesDeleteMultiplePicturesText, _selectedProjectPicturesList.Count), null,
                                           AppResources.GlobalDelete, AppResources.GlobalCancel);

            if (doDeletePictures)
            {
                foreach (var picture in _selectedProjectPicturesList)
                {
                    var path = string.Empty;

                    if (picture is ProjectPictureItemViewModel)
                    {
                        _projectPicturesService.GetProjectPictureFromThumbnail(ProjectGuid, picture.ImagePath);
                        _projectPicturesService.DeletePicture(ProjectGuid, _projectPicturesService.GetProjectPictureFromThumbnail(ProjectGuid, picture.ImagePath));
                    }
                    else if (picture is InventoryPictureItemViewModel inventoryPictureItemViewModel)
                    {
                        _inventoryPicturesService.GetInventoryPictureFromThumbnail(ProjectGuid, picture.ImagePath, inventoryPictureItemViewModel.UniqueRoomId);
                        _inventoryPicturesService.DeletePicture(ProjectGuid, _inventoryPicturesService.GetInventoryPictureFromThumbnail(ProjectGuid, picture.ImagePath, inventoryPictureItemViewModel.UniqueRoomId), inventoryPictureItemViewModel.UniqueRoomId);
                    }
                    else
                    {
                        // Items that are neither project nor inventory pictures end the whole
                        // method here, before selection mode is turned off.
                        return;
                    }

                    // Iterates over a snapshot of the groups, because emptied groups are removed
                    // from PicturesList inside the loop, and changing a collection during its own
                    // foreach throws InvalidOperationException.
                    var pictureGroupsToEvaluate = PicturesList.ToList();

                    foreach (var group in pictureGroupsToEvaluate)
                    {
                        // The group's placeholder is taken out first, then the deleted path is
                        // removed, and padding is recalculated. For example, [A, B] losing A
                        // becomes [B] plus a new placeholder, [A, placeholder] losing A becomes
                        // empty and the group is dropped, and [A, B, C] losing A stays [B, C].
                        var groupEmptyRoomPicture = group.Where(picture => picture.GetType() == typeof(ProjectEmptyPictureItemViewModel)).FirstOrDefault();
                        group.Remove(groupEmptyRoomPicture);
                        foreach (var existingPicture in group.ToList())
                        {
                            if (existingPicture.ImagePath == picture.ImagePath)
                            {
                                group.Remove(existingPicture);
                            }
                        }

                        if (!group.Any())
                        {
                            PicturesList.Remove(group);
                        }
                        else if(group.Count() == 1)
                        {
                            group.Add(new ProjectEmptyPictureItemViewModel());
                        }
                    }
                }

                // Selection ends after a confirmed delete; HasPictures is only switched off, since
                // deleting cannot add pictures.
                IsSelectionMode = false;
                _selectedProjectPicturesList.Clear();

                if (!PicturesList.Any())
                {
                    HasPictures = false;
                }
            }
            else
            {
                // Cancelling the confirmation also leaves selection mode and unmarks everything.
                ClearSelection();
            }
        }

        /// <summary>
        /// Maps the number of selected pictures to toolbar state: 0 leaves selection mode, 1
        /// enables share and copy, 2 to 10 enable copy only, and more than 10 disable both. For
        /// example, 11 selected pictures disable both share and copy. A count of 0 leaves the share
        /// and copy flags as they were.
        /// </summary>
        private void CheckSelectedPictures()
        {
            switch (SelectedProjectPicturesList.Count)
            {
                case 0:
                    IsSelectionMode = false;
                    break;
                case 1:
                    IsShareEnabled = true;
                    IsCopyEnabled = true;
                    break;
                case int number when (number >= 2 && number <= 10):
                    IsShareEnabled = false;
                    IsCopyEnabled = true;
                    break;
                case int number when (number > 10):
                    IsShareEnabled = false;
                    IsCopyEnabled = false;
                    break;
            }
        }

        #endregion
    }
}
