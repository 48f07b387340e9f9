/*
 * Shows one room of the current project at a time, with five tab view models (inventory, overview,
 * details, photos, notes) that all work on that room. Rooms are read from the project state
 * service into Rooms. Each change of CurrentRoomIndex first saves the notes and then hands the new
 * room to every tab and reloads the selected one. Commands that add, rename, delete or list rooms
 * save the project, reload Rooms and pick an index again. The class also runs a one-time opening
 * tutorial and a one-time details tutorial through option service flags. It keeps an
 * obsolete-product flag that is refreshed on initialize, on appearing and on every product change
 * message.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Resources;
using System.Threading.Tasks;
using System.Windows.Input;
using Message.Portable.Resources;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Messages;
using RenroFen.Models;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Controls.Popups;
using RenroFen.ViewModels.Options;
using RenroFen.ViewModels.Projects.WiringAccessories.Helpers;
using RenroFen.ViewModels.Projects.WiringAccessories.RoomsOverview;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Installation.WiringAccessoriesItems;
using IWiringAccessoriesItem = DataLayer.Portable.Installation.WiringAccessoriesItems.IWiringAccessoriesItem;
using DataLayer.Storage.Infrastructure;
using DataLayer.Storage.Installation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenroFen.ViewModels.Projects.WiringAccessories
{
    /// <summary>
    /// The tab view models created in the constructor share the current room through their Room
    /// property, which OnCurrentRoomIndexChanged sets on all of them at once.
    /// </summary>
    public class InventoryRoomsOverviewViewModel : BaseNavigationViewModelResult<EmptyResult>
    {
        /// <summary>
        /// Count of opening tutorial steps, so TutorialIndex runs from 0 to 3;
        /// OnNextTutorialCommand turns the button into "got it" on index 3 and hides the overlay on
        /// the press after that.
        /// </summary>
        private const int ConstantInventoryOpeningTutorialStepNumber = 4;
        
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectService _projectService;
        private readonly IProjectStateService _projectStateService;
        private readonly IProjectExportService _exportService;
        private readonly IPopupDialogService _popupDialogService;
        private readonly ILocalImageService _localImageService;
        private readonly IOptionService _optionService;
        private readonly IProductRepository _productRepository;
        private readonly ILocationRepository _locationRepository;
        private readonly ILocationGroupRepository _locationGroupRepository;
        private readonly IWiringAccessoriesRangeRepository _wiringAccessoriesRangeRepository;
        private readonly IBuildingLevelRepository _buildingLevelRepository;
        private readonly IWiringAccessoriesService _wiringAccessoriesService;
        private readonly IInventoryPicturesService _inventoryPicturesService;
        private readonly IDataFolderPath _dataFolderPath;
        /// <summary>
        /// Fixed order Inventory, Overview, Details, Photos, Notes; SelectedTabIndex is a position
        /// in this list, and every room change walks it to assign the new room.
        /// </summary>
        private readonly List<TabContentBaseViewModel> _viewModelTablist;
        private readonly IProjectRoomService _projectRoomService;
        private readonly IProjectStructureTreeService _projectStructureTreeService;

        /// <summary>
        /// Raised by UnselectTabs at the start of every tab switch, before any selection flag
        /// changes.
        /// </summary>
        private readonly MvxInteraction _unfocusEditorInteraction = new MvvmCross.ViewModels.MvxInteraction();
        /// <summary>
        /// Raised when the notes tab is opened and, on Android only, when the screen reappears with
        /// the inventory tab selected.
        /// </summary>
        private readonly MvxInteraction _roomSelectionViewInteraction = new MvxInteraction();
        
        public MvxInteraction CalculateShareIconBoundsInteraction { get; } = new MvxInteraction();
        
        public InventoryRoomsOverviewViewModel(IMvxLogProvider logProvider,
            ICurrentProjectService currentProjectService,
            IProjectService projectService,
            IProjectStateService projectStateService,
            IMvxNavigationService navigationService,
            IOptionService optionService,
            IPopupDialogService popupDialogService,
            IProductRepository productRepository,
            ILocationRepository locationRepository,
            ILocationGroupRepository locationGroupRepository,
            IUserDialogs userDialogs,
            IProjectExportService projectExportService,
            ILocalImageService localImageService,
            IWiringAccessoriesRangeRepository wiringAccessoriesRangeRepository,
            IAnalyticsService analyticsService,
            IBuildingLevelRepository buildingLevelRepository,
            IWiringAccessoriesService wiringAccessoriesService,
            IInventoryPicturesService inventoryPicturesService,
            IMvxMessenger messenger,
            IDataFolderPath dataFolderPath,
            IProjectRoomService projectRoomService,
            IProjectStructureTreeService projectStructureTreeService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _currentProjectService = currentProjectService;
            _projectService = projectService;
            _projectStateService = projectStateService;
            _popupDialogService = popupDialogService;
            _optionService = optionService;
            _productRepository = productRepository;
            _locationRepository = locationRepository;
            _locationGroupRepository = locationGroupRepository;
            _wiringAccessoriesRangeRepository = wiringAccessoriesRangeRepository;
            _buildingLevelRepository = buildingLevelRepository;
            _wiringAccessoriesService = wiringAccessoriesService;
            _exportService = projectExportService;
            _localImageService = localImageService;
            _inventoryPicturesService = inventoryPicturesService;
            _dataFolderPath = dataFolderPath;
            _projectRoomService = projectRoomService;
            _projectStructureTreeService = projectStructureTreeService;
            // IoCConstruct builds a new instance of each tab here, so every instance of this
            // screen owns its own tabs; PhotosViewModel also receives a reference back to this
            // parent.
            InventoryViewModel = Mvx.IoCProvider.IoCConstruct<InventoryViewModel>();
            OverviewViewModel = Mvx.IoCProvider.IoCConstruct<OverviewViewModel>();
            DetailsViewModel = Mvx.IoCProvider.IoCConstruct<DetailsViewModel>();
            PhotosViewModel = Mvx.IoCProvider.IoCConstruct<PhotosViewModel>();
            NotesViewModel = Mvx.IoCProvider.IoCConstruct<NotesViewModel>();
            PhotosViewModel.ParentViewModel = this;
            _wiringAccessoriesHelper = Mvx.IoCProvider.IoCConstruct<WiringAccessoriesHelper>();
            
            _viewModelTablist = new List<TabContentBaseViewModel>
            {
                InventoryViewModel, OverviewViewModel, DetailsViewModel, PhotosViewModel, NotesViewModel
            };

            // Read once and cached; DisplayDetailsTutorialIfNeeded updates the cache and the
            // stored option together. The opening tutorial flag is handled differently and is
            // re-read in every ViewAppearing.
            _isInventoryDetailsOpeningTutorialShownOnce = _optionService.IsInventoryDetailsOpeningTutorialShownOnce;

            _messenger = messenger;
            // The token is kept in a field because an MvvmCross messenger subscription lasts only
            // as long as its token is referenced; ViewDestroy releases it when the view is
            // finishing.
            _token = messenger.Subscribe<WiringAccessoriesProductChangeMessage>(async message =>
            {
                await OnWiringAccessoriesProductChangeMessage(message);
            });
        }

        public IMvxInteraction UnfocusEditorInteraction => _unfocusEditorInteraction;
        public IMvxInteraction RoomSelectionViewInteraction => _roomSelectionViewInteraction;

        private MvxObservableCollection<IRoom> _rooms;
        public MvxObservableCollection<IRoom> Rooms
        {
            get { return _rooms; }
            set { SetProperty(ref _rooms, value); }
        }

        private int _currentRoomIndex;
        public int CurrentRoomIndex
        {
            get => _currentRoomIndex;
            // Every assignment, even of the same value, saves the notes and reapplies the room,
            // because both hooks run whatever SetProperty returns. Callers rely on this after
            // LoadRoomsFromProject to push the freshly loaded room objects into the tabs.
            private set
            {
                // Runs before the field changes, so the notes are saved while the tabs still hold
                // the old room.
                OnBeforeChangeRoomIndex();
                SetProperty(ref _currentRoomIndex, value);
                OnCurrentRoomIndexChanged(value);
            }
        }
        
        private int _tutorialIndex;
        public int TutorialIndex
        {
            get => _tutorialIndex;
            private set => SetProperty(ref _tutorialIndex, value);
        }
        
        /// <summary>
        /// ElementAtOrDefault gives null for an index outside Rooms, and CurrentRoomLocation then
        /// looks up location id 0.
        /// </summary>
        public IRoom CurrentRoom => Rooms.ElementAtOrDefault(_currentRoomIndex);
        public ILocation CurrentRoomLocation => _locationRepository.FindById(CurrentRoom?.IdLocation ?? 0);

        private string _currentRoomName;
        public string CurrentRoomName
        {
            get => _currentRoomName; 
            private set => SetProperty(ref _currentRoomName, value);
        }
        
        private string _currentRoomImage;
        /// <summary>
        /// Holds the resolved photo file of the current room's location, or null when that location
        /// has no photo name.
        /// </summary>
        public string CurrentPhotoFileName
        {
            get => _currentRoomImage;
            set => SetProperty(ref _currentRoomImage, value);
        }

        private bool _isPreviousRoomVisible;
        public bool IsPreviousRoomVisible
        {
            get => _isPreviousRoomVisible;
            set => SetProperty(ref _isPreviousRoomVisible, value);
        }
        
        private bool _isNextRoomVisible;
        public bool IsNextRoomVisible
        {
            get => _isNextRoomVisible;
            set => SetProperty(ref _isNextRoomVisible, value);
        }
        
        private bool _isInventorySelected;
        public bool IsInventorySelected
        {
            get => _isInventorySelected;
            set => SetProperty(ref _isInventorySelected, value);
        }

        private bool _isOverviewSelected;
        public bool IsOverviewSelected
        {
            get => _isOverviewSelected;
            set => SetProperty(ref _isOverviewSelected, value);
        }

        private bool _isDetailsSelected;
        public bool IsDetailsSelected
        {
            get => _isDetailsSelected;
            set => SetProperty(ref _isDetailsSelected, value);
        }

        private bool _isPicturesSelected;
        public bool IsPicturesSelected
        {
            get => _isPicturesSelected;
            set => SetProperty(ref _isPicturesSelected, value);
        }

        private bool _isNotesSelected;
        public bool IsNotesSelected
        {
            get => _isNotesSelected;
            set => SetProperty(ref _isNotesSelected, value);
        }

        private bool _isThreeDotsMenuOpen;

        public bool IsThreeDotsMenuOpen
        {
            get => _isThreeDotsMenuOpen;
            set => SetProperty(ref _isThreeDotsMenuOpen, value);
        }

        private bool _isDetailsTutorialVisible;
        public bool IsDetailsTutorialVisible
        {
            get => _isDetailsTutorialVisible;
            set => SetProperty(ref _isDetailsTutorialVisible, value);
        }

        /// <summary>
        /// Cached copy of the stored details-tutorial flag, checked before each opening of the
        /// details tab.
        /// </summary>
        private bool _isInventoryDetailsOpeningTutorialShownOnce;

        /// <summary>
        /// Refreshed from options in ViewAppearing and read in ViewAppeared to decide whether to
        /// show the opening tutorial.
        /// </summary>
        private bool _isInventoryOpeningTutorialShownOnce;

        private bool _isTutorialVisible;
        public bool IsTutorialVisible
        {
            get => _isTutorialVisible;
            set => SetProperty(ref _isTutorialVisible, value);
        }
        
        private bool _isSkipVisible;
        public bool IsSkipVisible
        {
            get => _isSkipVisible;
            set => SetProperty(ref _isSkipVisible, value);
        }


        /// <summary>
        /// Queued by OnNewRoomCommand when the per-type room limit is reached; ViewAppeared shows
        /// it once and then clears it.
        /// </summary>
        private string _alertMessage;

        /// <summary>
        /// Starts as the "next" text in Initialize and becomes the "got it" text on the last
        /// tutorial step.
        /// </summary>
        private string _nextButtonText;
        
        private ICommand _nextRoomCommand;
        public ICommand NextRoomCommand
        {
            get => _nextRoomCommand;
            set => SetProperty(ref _nextRoomCommand, value);
        }
        
        private ICommand _previousRoomCommand;
        public ICommand PreviousRoomCommand
        {
            get => _previousRoomCommand;
            set => SetProperty(ref _previousRoomCommand, value);
        }
        
        private ICommand _inventoryCommand;
        public ICommand InventoryCommand
        {
            get => _inventoryCommand;
            set => SetProperty(ref _inventoryCommand, value);
        }

        private ICommand _overviewCommand;
        public ICommand OverviewCommand
        {
            get => _overviewCommand;
            set => SetProperty(ref _overviewCommand, value);
        }

        private ICommand _detailsCommand;
        public ICommand DetailsCommand
        {
            get => _detailsCommand;
            set => SetProperty(ref _detailsCommand, value);
        }

        private ICommand _photosCommand;
        public ICommand PhotosCommand
        {
            get => _photosCommand;
            set => SetProperty(ref _photosCommand, value);
        }

        private ICommand _notesCommand;
        public ICommand NotesCommand
        {
            get => _notesCommand;
            set => SetProperty(ref _notesCommand, value);
        }
        
        private ICommand _openThreeDotsMenuCommand;
        public ICommand OpenThreeDotsMenuCommand
        {
            get => _openThreeDotsMenuCommand;
            set => SetProperty(ref _openThreeDotsMenuCommand, value);
        }
        
        private ICommand _renameCommand;
        public ICommand RenameCommand
        {
            get => _renameCommand;
            set => SetProperty(ref _renameCommand, value);
        }
        
        private ICommand _deleteCommand;
        public ICommand DeleteCommand
        {
            get => _deleteCommand;
            set => SetProperty(ref _deleteCommand, value);
        }
        
        private ICommand _newRoomCommand;
        public ICommand NewRoomCommand
        {
            get => _newRoomCommand;
            set => SetProperty(ref _newRoomCommand, value);
        }
        
        private ICommand _listOfRoomCommand;
        public ICommand ListOfRoomCommand
        {
            get => _listOfRoomCommand;
            set => SetProperty(ref _listOfRoomCommand, value);
        }
        
        private ICommand _modifySiteCommand;
        public ICommand ModifySiteCommand
        {
            get => _modifySiteCommand;
            set => SetProperty(ref _modifySiteCommand, value);
        }

        private ICommand _csvExportCommand;
        public ICommand CSVExportCommand
        {
            get => _csvExportCommand;
            set => SetProperty(ref _csvExportCommand, value);
        }

        private ICommand _validateCommand;
        public ICommand ValidateCommand
        {
            get => _validateCommand;
            set => SetProperty(ref _validateCommand, value);
        }

        private ICommand _gotItCommand;
        public ICommand GotItCommand
        {
            get => _gotItCommand;
            set => SetProperty(ref _gotItCommand, value);
        }
        
        private ICommand _nextTutorialCommand;
        public ICommand NextTutorialCommand
        {
            get => _nextTutorialCommand;
            set => SetProperty(ref _nextTutorialCommand, value);
        }

        private ICommand _skipTutorialCommand;
        public ICommand SkipCommand
        {
            get => _skipTutorialCommand;
            set => SetProperty(ref _skipTutorialCommand, value);
        }

        public InventoryViewModel InventoryViewModel { get; set; }
        public OverviewViewModel OverviewViewModel { get; set; }
        public DetailsViewModel DetailsViewModel { get; set; }
        public PhotosViewModel PhotosViewModel { get; set; }
        public NotesViewModel NotesViewModel { get; set; }
        
        /// <summary>
        /// Replaced with OverviewViewModel.Items whenever the overview tab is opened or the room
        /// changes while it is selected; with other tabs it keeps its last value.
        /// </summary>
        private ObservableCollection<MvxNotifyPropertyChanged> _items;
        public ObservableCollection<MvxNotifyPropertyChanged> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }
        
        private TabContentBaseViewModel _selectedTabViewModel;
        public TabContentBaseViewModel SelectedTabViewModel
        {
            get => _selectedTabViewModel;
            set
            {
                // IsTabList is computed from this field, so its change is raised here; the
                // RaisePropertyChanged override also saves the notes on this property.
                SetProperty(ref _selectedTabViewModel, value);
                RaisePropertyChanged(() => IsTabList);
            }
        }

        public bool IsTabList => _selectedTabViewModel is TabListContentBaseViewModel;

        private int _selectedTabIndex;
        public int SelectedTabIndex
        {
            get => _selectedTabIndex; 
            set => SetProperty(ref _selectedTabIndex, value);
        }

        public string NextButtonText
        {
            get => _nextButtonText;
            set => SetProperty(ref _nextButtonText, value);
        }

        private bool _isAnyInventoryProductObsolete;
        public bool IsAnyInventoryProductObsolete
        {
            get => _isAnyInventoryProductObsolete;
            set => SetProperty(ref _isAnyInventoryProductObsolete, value);
        }

        private IMvxMessenger _messenger;
        private MvxSubscriptionToken _token;
        private WiringAccessoriesHelper _wiringAccessoriesHelper;

        /// <summary>
        /// Rooms must be loaded before CurrentRoomIndex is set, because the setter reads
        /// Rooms[index]; the screen therefore needs at least one room.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            NextButtonText = AppResources.GlobalNext;
            TutorialIndex = 0;
            Items = new ObservableCollection<MvxNotifyPropertyChanged>();

            LoadRoomsFromProject();
            CurrentRoomIndex = 0;
            
            // Selects the inventory tab after the room has been handed to every tab, so it loads
            // items for room 0.
            OnInventoryCommand();
            
            // Awaited last, after the rooms and the first tab are ready.
            IsAnyInventoryProductObsolete = 
                await _wiringAccessoriesHelper.CheckIfAnyObsoleteProductInInventoryAsync();
        }

        /// <summary>
        /// Every change of SelectedTabViewModel passes through here, so leaving any tab saves the
        /// notes; SaveNotesAsync runs without the caller waiting for it.
        /// </summary>
        public override async Task RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
        {
            await base.RaisePropertyChanged(changedArgs);

            if (changedArgs.PropertyName == nameof(SelectedTabViewModel))
            {
                SaveNotesAsync();
            }
        }

        /// <summary>
        /// Only the inventory tab is forwarded the destroy call. The message subscription is
        /// dropped only when the view is finishing, so a view destroyed without finishing keeps
        /// reacting to product changes.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            InventoryViewModel.ViewDestroy(viewFinishing);
            
            if (viewFinishing && _token != null)
            {
                _messenger.Unsubscribe<WiringAccessoriesProductChangeMessage>(_token);
                _token = null;
            }
        }
        
        public override void ViewAppeared()
        {
            // A screen already closed skips all appear handling, including the tutorial and queued
            // alerts.
            if (IsClosed)
            {
                return;
            }
            
            base.ViewAppeared();

            // The option is saved as soon as the tutorial is shown, not when it is finished, so it
            // is shown only once even if the user leaves mid-way.
            if (!_isInventoryOpeningTutorialShownOnce)
            {
                IsTutorialVisible = true;
                IsSkipVisible = true;
                _optionService.IsInventoryOpeningTutorialShownOnce = true;
                _optionService.Save();
            }

            // Shows an alert queued while another screen, such as the room picker, was on top.
            if (!string.IsNullOrEmpty(_alertMessage))
            {
                UserDialogs.Alert(_alertMessage);
                _alertMessage = null;
            }

            // Reappearing with the inventory tab selected re-runs its appear logic; the room
            // selection interaction is raised on Android only.
            if (SelectedTabViewModel is InventoryViewModel inventoryViewModel)
            {
                inventoryViewModel.OnViewAppeared();
                
                if (Device.RuntimePlatform == Device.Android)
                {
                    _roomSelectionViewInteraction.Raise();
                }
            }
            
            // Any tab of the list kind re-reads the room textures on every appearance.
            if (SelectedTabViewModel is TabListContentBaseViewModel tabListContentBaseViewModel)
            {
                tabListContentBaseViewModel.OnRoomTexturesChanged();
            }
        }
        
        public override void ViewAppearing()
        {
            if (IsClosed)
            {
                return;
            }
            
            base.ViewAppearing();

            // Subscribed here and removed in ViewDisappearing, so display changes are handled only
            // while the screen is showing.
            DeviceDisplay.MainDisplayInfoChanged += OnMainDisplayInfoChanged;
            
            // The check runs on a thread pool task and this method waits for its result before
            // going on. The result is then copied into DetailsViewModel, which otherwise receives
            // it only when the details tab opens.
            IsAnyInventoryProductObsolete =
                Task.Run(async () => await _wiringAccessoriesHelper.
                    CheckIfAnyObsoleteProductInInventoryAsync()).
                    GetAwaiter().GetResult();
            
            DetailsViewModel.IsAnyInventoryProductObsolete = IsAnyInventoryProductObsolete;

            // Read on every appearance so ViewAppeared sees the value saved by an earlier showing
            // of the tutorial.
            _isInventoryOpeningTutorialShownOnce = _optionService.IsInventoryOpeningTutorialShownOnce;
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            
            DeviceDisplay.MainDisplayInfoChanged -= OnMainDisplayInfoChanged;
        }

        /// <summary>
        /// Maps a tab view model to an analytics event name; anything that is not one of the five
        /// tabs is tracked as "None".
        /// </summary>
        public void ActivatedViewModel(TabContentBaseViewModel viewModel)
        {
            string eventName = "None";
            
            if (viewModel == InventoryViewModel)
            {
                eventName = "WiringAccessories_Inventory";
            }
            else if (viewModel == OverviewViewModel)
            {
                eventName = "WiringAccessories_Overview";
            }
            else if (viewModel == DetailsViewModel)
            {
                eventName = "WiringAccessories_Details";
            }
            else if (viewModel == PhotosViewModel)
            {
                eventName = "WiringAccessories_Photos";
            }
            else if (viewModel == NotesViewModel)
            {
                eventName = "WiringAccessories_Notes";
            }
            
            AnalyticsService.TrackEvent(eventName);
        }

        /// <summary>
        /// All commands share the base CanExecute; base.SetupCommands runs after the assignments.
        /// </summary>
        protected override void SetupCommands()
        {
            NextRoomCommand = new MvxCommand(OnNextRoomCommand, CanExecute);
            PreviousRoomCommand = new MvxCommand(OnPreviousRoomCommand, CanExecute);
            InventoryCommand = new MvxCommand(OnInventoryCommand, CanExecute);
            OverviewCommand = new MvxCommand(OnOverviewCommand, CanExecute);
            DetailsCommand = new MvxCommand(OnDetailsCommand, CanExecute);
            PhotosCommand = new MvxCommand(OnPhotosCommand, CanExecute);
            NotesCommand = new MvxCommand(OnNotesCommand, CanExecute);
            OpenThreeDotsMenuCommand = new MvxCommand(OpenThreeDotsMenu, CanExecute);
            RenameCommand = new MvxCommand(OnRenameCommand, CanExecute);
            DeleteCommand = new MvxAsyncCommand(OnDeleteCommand, CanExecute);
            NewRoomCommand = new MvxAsyncCommand(OnNewRoomCommand, CanExecute);
            ListOfRoomCommand = new MvxAsyncCommand(OnListOfRoomCommand, CanExecute);
            ModifySiteCommand = new MvxAsyncCommand(OnModifySiteCommand, CanExecute);
            CSVExportCommand = new MvxAsyncCommand(DoCSVExportCommandAsync, CanExecute);
            ValidateCommand = new MvxAsyncCommand(OnValidateCommand, CanExecute);
            GotItCommand = new MvxCommand(OnGotItCommand, CanExecute);
            SkipCommand = new MvxCommand(OnSkipCommand, CanExecute);
            NextTutorialCommand = new MvxCommand(OnNextTutorialCommand, CanExecute);
            base.SetupCommands();
        }

        /*- COMMANDS -------------------------------------------------------------------------------------------------*/

        private void OnNextRoomCommand()
        {
            // The visibility flag doubles as the bound check: it is true only when the index is
            // below Rooms.Count - 1, so the index never passes the last room.
            if (IsNextRoomVisible)
            {
                CurrentRoomIndex++;
            }
        }

        private void OnPreviousRoomCommand()
        {
            // Likewise only true when the index is above 0, so the index never goes negative.
            if (IsPreviousRoomVisible)
            {
                CurrentRoomIndex--;
            }
        }

        private void OpenThreeDotsMenu()
        {
            IsThreeDotsMenuOpen = true;
        }

        private void CloseThreeDotsMenu()
        {
            IsThreeDotsMenuOpen = false;
        }

        /// <summary>
        /// Asks the user only when write storage is not yet granted; the result is true only if the
        /// final status is Granted.
        /// </summary>
        private async Task<bool> CheckStoragePermission()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();

            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Permissions.StorageWrite>();
            }

            return status == PermissionStatus.Granted;
        }
        
        private async Task DoCSVExportCommandAsync()
        {
            // The menu is closed first, so it is also closed when permission is refused.
            CloseThreeDotsMenu();

            if (!await CheckStoragePermission())
            {
                await UserDialogs.AlertAsync(AppResources.AccountInformationsStoragePermissionSettings);
                return;
            }

            var project = _currentProjectService.CurrentProjectModel;

            StringBuilder exportedFileContent = await _exportService.BuildExportedFileContentAsync(
                _projectStateService.Project, false, true, false, false, false);
            
            // The file name comes from a format resource and the project name; the existence check
            // looks in the local storage folder.
            string fileName = string.Format(AppResources.ProjectExportFileNameCSV, _projectStateService.Project.Name);

            if (System.IO.File.Exists(System.IO.Path.Combine(_dataFolderPath.LocalStorageFolderPath, fileName)))
            {
                // An existing file is replaced only after the user confirms; answering no ends the
                // export with nothing saved.
                if (await UserDialogs.ConfirmAsync(string.Format(AppResources.FileExportFileExistMessage, fileName),
                    okText: AppResources.GlobalYes, cancelText: AppResources.GlobalNo))
                {
                    _exportService.SaveAndOpenFile(exportedFileContent, fileName);
                }
            }
            else
            {
                _exportService.SaveAndOpenFile(exportedFileContent, fileName);
            }
        }

        /// <summary>
        /// Each tab command follows the same order: clear every flag, set its own flag, set
        /// SelectedTabViewModel (which saves notes through the RaisePropertyChanged override),
        /// store the list index, then load. The inventory tab also runs its appear logic.
        /// </summary>
        private void OnInventoryCommand()
        {
            UnselectTabs();
            IsInventorySelected = true;
            SelectedTabViewModel = InventoryViewModel;
            SelectedTabIndex = _viewModelTablist.IndexOf(SelectedTabViewModel);
            InventoryViewModel.LoadItems();
            InventoryViewModel.OnViewAppeared();
        }

        private void OnOverviewCommand()
        {
            UnselectTabs();
            IsOverviewSelected = true;
            SelectedTabViewModel = OverviewViewModel;
            SelectedTabIndex = _viewModelTablist.IndexOf(SelectedTabViewModel);
            OverviewViewModel.LoadItems();
            // Items is given the overview's own collection, so the view shows exactly what
            // LoadItems filled.
            Items = OverviewViewModel.Items;
        }

        private async void OnDetailsCommand()
        {
            UnselectTabs();
            IsDetailsSelected = true;
            SelectedTabViewModel = DetailsViewModel;
            SelectedTabIndex = _viewModelTablist.IndexOf(SelectedTabViewModel);
            // The obsolete flag is copied before LoadItems so the loaded details can take it into
            // account; the tutorial check then runs after loading.
            DetailsViewModel.IsAnyInventoryProductObsolete = IsAnyInventoryProductObsolete;
            DetailsViewModel.LoadItems();
            DisplayDetailsTutorialIfNeeded();
        }

        private void OnPhotosCommand()
        {
            UnselectTabs();
            IsPicturesSelected = true;
            SelectedTabViewModel = PhotosViewModel;
            SelectedTabIndex = _viewModelTablist.IndexOf(SelectedTabViewModel);
            PhotosViewModel.LoadItems();
        }

        private void OnNotesCommand()
        {
            // The notes tab calls no LoadItems; it raises the room selection interaction before
            // the usual tab switch.
            _roomSelectionViewInteraction.Raise();
            UnselectTabs();
            IsNotesSelected = true;
            SelectedTabViewModel = NotesViewModel;
            SelectedTabIndex = _viewModelTablist.IndexOf(SelectedTabViewModel);
        }

        private void OnRenameCommand()
        {
            CloseThreeDotsMenu();

            // The prompt gets the location label, the current name and the whole Rooms collection;
            // each rename builds a new prompt and attaches RenameViewModelOnFinished to it.
            RoomRenameViewModel viewModel = Mvx.IoCProvider.IoCConstruct<RoomRenameViewModel>();
            viewModel.Finished += RenameViewModelOnFinished;
            viewModel.Location = CurrentRoomLocation.Label;
            viewModel.CurrentName = CurrentRoomName;
            viewModel.Rooms = Rooms;
            _popupDialogService.ShowInputPrompt(viewModel);
        }

        private void RenameViewModelOnFinished(object sender, object e)
        {
            // The event argument is read as the new name; when it is not a string, newName is
            // null.
            var newName = e as string;

            // The room is renamed on the object, the save is started, and Rooms is reloaded before
            // the index is looked up.
            CurrentRoom.Name = newName;
            CurrentRoomName = newName;
            _projectService.SaveProjectAsync(_projectStateService.Project);
            LoadRoomsFromProject();
            // The index is found by exact, case-sensitive name match on the reloaded list; with
            // duplicate names the first match wins, and First throws when no room has the name.
            CurrentRoomIndex = Rooms.Select((room, index) => new { room, index })
                                    .First(r => r.room.Name.Equals(newName)).index;
        }

        /// <summary>
        /// Clears all five flags so that, after each tab command, only the flag it sets is true.
        /// </summary>
        private void UnselectTabs()
        {
            _unfocusEditorInteraction.Raise();
            IsInventorySelected = false;
            IsOverviewSelected = false;
            IsDetailsSelected = false;
            IsPicturesSelected = false;
            IsNotesSelected = false;
        }

        private async Task OnDeleteCommand()
        {
            CloseThreeDotsMenu();

            // A project with a single room cannot lose it, so Rooms is never empty after a delete
            // and the index stays valid.
            if (Rooms.Count < 2)
            {
                return;
            }

            ConfirmConfig confirmConfig = new ConfirmConfig
            {
                CancelText = AppResources.GlobalNo,
                Message = AppResources.RoomsOverviewRemoveRoomConfirm,
                OkText = AppResources.GlobalYes,
                Title = _selectedTabViewModel.Room.Name
            };

            if (await UserDialogs.ConfirmAsync(confirmConfig))
            {
                // Pictures are removed first, keyed by the project guid and the room's unique id.
                _inventoryPicturesService.DeleteInventoryPicturesByProjectGuidAndRoomUniqueId(
                    _projectStateService.Project.Guid, CurrentRoom.UniqueId);
                
                // Iterates over a snapshot made with ToList, so changes that RemoveItemFromRoom
                // makes to the room's item list do not disturb the loop.
                foreach (IWiringAccessoriesItem wiringAccessoriesItem in 
                    _selectedTabViewModel.Room.WiringAccessoriesItems.ToList())
                {
                    _wiringAccessoriesService.RemoveItemFromRoom(
                        _selectedTabViewModel.Room, wiringAccessoriesItem);
                }

                // Collects every mechanism association of the room's plate function items after
                // its own items are removed.
                var wiringAccessoriesItemMechanismAssociationToMove =
                    _selectedTabViewModel.Room.PlateFunctionItems.SelectMany(
                        (plateFunctionItem => plateFunctionItem.WiringAccessoriesItemMechanismAssociations))
                        .ToList();
                
                // Except is lazy, so this room list is built again for each association in the
                // outer loop.
                var otherRooms = _projectRoomService.GetRooms(_projectStateService.Project).
                    Except(new []{_selectedTabViewModel.Room});
                
                foreach (var wiringAccessoriesItemMechanismAssociation in
                    wiringAccessoriesItemMechanismAssociationToMove)
                {
                    foreach (var otherRoom in otherRooms)
                    {
                        // An association moves to every other room that has an item listing its
                        // id; for example, with id 7 and another room holding an item with ids {7,
                        // 9}, the association is moved into that room.
                        if (Enumerable.Contains(
                            otherRoom.WiringAccessoriesItems.SelectMany(item => item.WiringAccessoriesItemMechanismAssociationIds),
                    wiringAccessoriesItemMechanismAssociation.IdWiringAccessoriesItemMechanismAssociation))
                        {
                            await _wiringAccessoriesService.MoveMechanismToRoomAsync(
                                _selectedTabViewModel.Room, otherRoom, wiringAccessoriesItemMechanismAssociation);
                        }
                    }
                }
                
                // The room leaves the project only after its pictures, items and shared
                // associations are handled.
                _projectRoomService.RemoveRoom(_projectStateService.Project, _selectedTabViewModel.Room);

                await _projectService.SaveProjectAsync(_projectStateService.Project);
                LoadRoomsFromProject();
                // Keeps the same position, which now shows the room that followed; if the last
                // room was deleted it steps back. For example, 3 rooms at index 2 leave 2 rooms, 2
                // < 2 is false, so the index becomes 1.
                CurrentRoomIndex = (CurrentRoomIndex < Rooms.Count())
                    ? CurrentRoomIndex
                    : CurrentRoomIndex - 1;
                await _projectService.SaveProjectAsync(_projectStateService.Project);
            }
        }

        private async Task OnNewRoomCommand()
        {
            CloseThreeDotsMenu();

            // One picker group per location group of Room type, ordered by Order; each group lists
            // its locations with none preselected.
            List<GroupedListPickerValueModel> availableValues = new List<GroupedListPickerValueModel>();

            var locationGroups =
                await _locationGroupRepository.GetAllAsync();

            foreach (var locationGroup in locationGroups
                .Where(l => l.LocationGroupType == LocationGroupType.Room)
                .OrderBy(l => l.Order))
            {
                var locations = _locationGroupRepository.GetLocations(locationGroup.Id);

                var valueModels = new List<ListPickerValueModel>();

                foreach (var location in locations)
                {
                    var model = new ListPickerValueModel
                    {
                        Value = location.Id,
                        Label = location.Label,
                        IsSelected = false
                    };
                    valueModels.Add(model);
                }

                var valueGroup = new GroupedListPickerValueModel(locationGroup.Label, valueModels);

                availableValues.Add(valueGroup);
            }

            var parameter = new GroupedListPickerParameter
            {
                AvailableValues = availableValues,
                Title = AppResources.RoomTypesNewTitle,
                CanUseClose = true,
                IsSilentModeEnabled = true
            };
            
            ListPickerResult pickedValue = await NavigationService.SelectFromGroupedListAsync(parameter);

            if (pickedValue != null)
            {
                int selectedLocationId = pickedValue.Value;
                ILocation locationSelected = _locationRepository.FindById(selectedLocationId);
                // Rooms already using this location count against the per-type maximum.
                var room = Rooms.Where(r => r.IdLocation == locationSelected.Id).ToList();

                if (room.Count < Wizard.RoomsViewModel.ConstantMaximumNumberOfRoomsPerType)
                {
                    var nameNewRoomAdded = string.Empty;
                    // The new index is the smallest free number from 1 upward, below the maximum.
                    // For example, taken indexes {1, 2, 4} give 3. With no free number the index
                    // is last + 1, and with no rooms of that type it is 1.
                    var roomIndexes = room.Select(r => r.Index).OrderBy(idx => idx).ToList();
                    int roomIndex = 0;

                    if (roomIndexes.Any())
                    {
                        for (int i = 1; i < Wizard.RoomsViewModel.ConstantMaximumNumberOfRoomsPerType; i++)
                        {
                            if (roomIndexes.Contains(i) == false)
                            {
                                roomIndex = i;
                                break;
                            }
                        }

                        if (roomIndex == 0)
                        {
                            roomIndex = roomIndexes.Last() + 1;
                        }
                    }
                    else
                    {
                        roomIndex = 1;
                    }

                    // Index 0 or 1 gives the bare label and higher indexes append a space and the
                    // number, so the third room of a "Kitchen" location is named "Kitchen 3".
                    nameNewRoomAdded = $"{locationSelected.Label}{(roomIndex < 2 ? string.Empty : $" {roomIndex}")}";

                    // The new room takes its range and default plate and rocker textures from the
                    // default wiring accessories range.
                    IWiringAccessoriesRange wiringAccessoriesRange = _wiringAccessoriesRangeRepository.GetDefaultWiringAccessoriesRange();
                    
                    var newRoom = new Room
                    {
                        IdLocation = locationSelected.Id,
                        Name = nameNewRoomAdded,
                        Index = roomIndex,
                        IdPlateTexture = wiringAccessoriesRange.IdTexturePlateDefault,
                        IdRockerTexture = wiringAccessoriesRange.IdTextureRockerDefault,
                        IdWiringAccessoriesRange = wiringAccessoriesRange.Id
                    };

                    // Flush is chosen whenever the range's available mounting types include it,
                    // otherwise Surface; the product type likewise prefers ColorControl over
                    // InRoom.
                    newRoom.MountingType = wiringAccessoriesRange.AvailableMountingTypes
                            .HasFlag(MountingType.Flush)
                            ? MountingType.Flush
                            : MountingType.Surface;

                    newRoom.ProductType = wiringAccessoriesRange.AvailableProductTypes
                        .HasFlag(WiringAccessoriesProductType.ColorControl)
                            ? WiringAccessoriesProductType.ColorControl
                            : WiringAccessoriesProductType.InRoom;

                    // Textures are limited to visible plates only for locations whose type is
                    // Room.
                    newRoom.AreTexturesAppliedOnlyForVisiblePlates
                        = locationSelected.LocationType == LocationType.Room;

                    // The visibility list is resolved from the container here and passed to
                    // FillRoom in repository order, with the wizard's comfort level (0 when none)
                    // and the unit's options.
                    IList<IWiringAccessoriesItemVisibility> orderedWiringAccessoriesItemVisibilities =
                        (await Mvx.IoCProvider.Resolve<IWiringAccessoriesItemVisibilityRepository>()
                            .GetAllAsync()).ToList();

                    var projectBuildingUnitNode =
                        _projectStructureTreeService.GetProjectBuildingUnitNode(
                            _projectStateService.Project);
                    
                    _wiringAccessoriesService.FillRoom(newRoom,
                        projectBuildingUnitNode.WiringAccessoriesWizard.IdComfortLevel ?? 0,
                        projectBuildingUnitNode.WiringAccessoriesOptions,
                        orderedWiringAccessoriesItemVisibilities);

                    // The level picker may add the room itself. A true result means the user
                    // closed the picker, and the filled room is then dropped without any save.
                    bool shouldCancelCreateRoom = await SelectBuildingLevelForNewRoomAsync(newRoom);

                    if (!shouldCancelCreateRoom)
                    {
                        // A null level means the project has no building levels, so the picker
                        // step was skipped and the room has not been added yet.
                        if (newRoom.IdBuildingLevel == null)
                        {
                            _projectRoomService.AddRoom(_projectStateService.Project, newRoom);
                        }
                        LoadRoomsFromProject();
                        // The new room is found by name on the reloaded list, where the
                        // index-based naming makes its name unique among rooms of the same
                        // location.
                        CurrentRoomIndex = Rooms.Select((room, index) => new { room, index })
                            .First(r => r.room.Name.Equals(nameNewRoomAdded)).index;
                        await _projectService.SaveProjectAsync(_projectStateService.Project);
                    }
                }
                else
                {
                    // Only queued here; ViewAppeared shows it once the picker has closed and the
                    // screen appears again.
                    _alertMessage = AppResources.RoomsOverviewMaximum25Reached + " " + locationSelected.Label;
                }
            }
        }

        private async Task OnListOfRoomCommand()
        {
            CloseThreeDotsMenu();

            var previousRoom = CurrentRoom;
            // The list screen may reorder, rename or delete rooms. After returning, the previous
            // room is found by reference. If it was deleted, IndexOf gives -1, and the first room
            // is shown instead.
            await NavigationService.Navigate<InventoryRoomsListViewModel, EmptyResult>();
            LoadRoomsFromProject();
            CurrentRoomIndex = Math.Max(0, Rooms.IndexOf(previousRoom));
        }

        private async Task OnModifySiteCommand()
        {
            await UserDialogs.AlertAsync("Not implemented");
        }
        
        private async Task OnValidateCommand()
        {
            // With no selected tab, the notes are not copied, but the project is still saved and
            // the screen closed.
            var selectedRoom = _selectedTabViewModel?.Room;
            if (selectedRoom != null)
            {
                // The notes text is written straight onto the room before the save, so it is
                // stored even if the notes tab's own save has not finished.
                selectedRoom.Notes = NotesViewModel.Notes;
            }
            
            await _projectService.SaveProjectAsync(_projectStateService.Project);
            await NavigationService.Close(this);
        }

        private void OnGotItCommand()
        {
            IsDetailsTutorialVisible = false;
        }

        private void DisplayDetailsTutorialIfNeeded()
        {
            // Shown only the first time the details tab is opened on this device's options; the
            // flag is saved right away.
            if (_isInventoryDetailsOpeningTutorialShownOnce == true)
                return;

            IsDetailsTutorialVisible = true;
            
            _isInventoryDetailsOpeningTutorialShownOnce = true;
            _optionService.IsInventoryDetailsOpeningTutorialShownOnce = true;
            _optionService.Save();
        }

        private void OnSkipCommand()
        {
            // Only hides the overlay; the option was already stored in ViewAppeared, so skipping
            // also counts as seen.
            IsTutorialVisible = false;
        }
        
        private void OnNextTutorialCommand()
        {
            // With 4 steps, presses move the index 0 to 1 to 2 to 3; a press at 3 gives 3 + 1 >= 4
            // and hides everything. TutorialIndex is not reset.
            if (TutorialIndex + 1 >= ConstantInventoryOpeningTutorialStepNumber)
            {
                IsTutorialVisible = false;
                IsSkipVisible = false;
                return;
            }
            
            TutorialIndex++;
            
            // Reaching the last step switches the button to "got it" and hides Skip.
            if (TutorialIndex == ConstantInventoryOpeningTutorialStepNumber - 1)
            {
                NextButtonText = AppResources.TutorialGotIt;
                IsSkipVisible = false;
            }
        }

        /*------------------------------------------------------------------------------------------------------------*/
        
        private void OnCurrentRoomIndexChanged(int newIndex)
        {
            // Rooms[newIndex] throws for an index outside the list, so callers must set a valid
            // index.
            var room = Rooms[newIndex];

            CurrentRoomName = room.Name;
            ILocation roomLocation = _locationRepository.FindById(room.IdLocation);

            // A blank photo name gives null; otherwise the local image service resolves the file
            // name for its image location.
            CurrentPhotoFileName = string.IsNullOrWhiteSpace(roomLocation.PhotoFileName)
                ? null
                : _localImageService.GetFileName(
                    roomLocation.PhotoFileName, _localImageService.ImageLocation);

            // These flags also serve as the bounds checks in the next and previous room commands.
            IsPreviousRoomVisible = newIndex > 0;
            IsNextRoomVisible = newIndex < Rooms.Count - 1;

            // Every tab gets the room, but only the selected tab reloads now; the others load when
            // their tab command runs.
            foreach (var viewModel in _viewModelTablist)
            {
                viewModel.Room = room;
            }
            
            _selectedTabViewModel?.LoadItems();
            
            if (IsOverviewSelected)
            {
                Items = OverviewViewModel.Items;
            }
        }

        private void OnBeforeChangeRoomIndex()
        {
            // Runs while the tabs still point at the room being left.
            SaveNotesAsync();
        }

        /// <summary>
        /// Builds a new collection on every call, replacing the Rooms instance that bindings and
        /// index lookups use.
        /// </summary>
        private void LoadRoomsFromProject()
        {
            IList<IRoom> rooms =
                _projectRoomService.GetRooms(_projectStateService.Project).ToList();
            
            Rooms = new MvxObservableCollection<IRoom>(rooms);
        }

        /// <summary>
        /// Callers do not wait for the save; any exception is logged and not rethrown, so a failed
        /// save never interrupts a room or tab change.
        /// </summary>
        private async void SaveNotesAsync()
        {
            try
            {
                await NotesViewModel.SaveAsync();
            }
            catch (Exception exception)
            {
                Logger.AddError(exception, "Error while saving the Notes");
            }
        }

        /// <summary>
        /// Returns true only when the project has building levels and the user closes the picker
        /// without choosing. With no levels it returns false and leaves adding the room to the
        /// caller.
        /// </summary>
        private async Task<bool> SelectBuildingLevelForNewRoomAsync(IRoom newRoom)
        {
            bool shouldCancelCreateRoom = false;
            
            var projectBuildingUnitNode =
                _projectStructureTreeService.GetProjectBuildingUnitNode(_projectStateService.Project);
            
            if (projectBuildingUnitNode.BuildingLevelIds?.Any() == true)
            {
                IEnumerable<IBuildingLevel> buildingLevels = await _buildingLevelRepository.GetAllAsync();
                
                // Finds the highest floor among the levels the project already uses;
                // lastFloorLevel is 0 when none of them is a floor.
                var lastBuildingLevel = buildingLevels
                    .Where(buildingLevel => 
                        projectBuildingUnitNode.BuildingLevelIds.Contains(buildingLevel.Id) == true &&
                        buildingLevel.BuildingLevelType == BuildingLevelType.Floor)
                    .OrderBy(buildingLevel => buildingLevel.Level)
                    .LastOrDefault();
                
                var lastFloorLevel = lastBuildingLevel?.Level ?? 0;
                
                // && binds tighter than ||, so every non-floor level is offered, plus floors up to
                // one above the highest used; with floors 0 and 1 in use, floors up to 2 are
                // offered. Levels already in the project are preselected.
                var availableValues = buildingLevels
                    .Where(buildingLevel =>
                        buildingLevel.BuildingLevelType != BuildingLevelType.Floor
                        || buildingLevel.BuildingLevelType == BuildingLevelType.Floor
                        && buildingLevel.Level <= lastFloorLevel + 1)
                    .Select(buildingLevel =>
                        new ListPickerValueModel
                        {
                            Value = buildingLevel.Id,
                            Label = buildingLevel.Label,
                            IsSelected = projectBuildingUnitNode.BuildingLevelIds.Contains(buildingLevel.Id)
                        });

                ListPickerResult pickedValue =
                    await NavigationService.Navigate<ListPickerViewModel, ListPickerParameter, ListPickerResult>(
                        new ListPickerParameter
                        {
                            AvailableValues = availableValues,
                            Title = AppResources.SelectTheFloor,
                            CanUseClose = true,
                            IsSilentModeEnabled = true
                        });
                if (pickedValue != null)
                {
                    var pickedBuildingLevel = 
                        buildingLevels.FirstOrDefault(buildingLevel => buildingLevel.Id == pickedValue.Value);
                    
                    // A level new to the project is added, and the id list is then rebuilt in the
                    // order of each level's Order value.
                    if (projectBuildingUnitNode.BuildingLevelIds.Contains(pickedBuildingLevel.Id) == false)
                    {
                        projectBuildingUnitNode.BuildingLevelIds.Add(pickedBuildingLevel.Id);
                        projectBuildingUnitNode.BuildingLevelIds = 
                            buildingLevels
                                .Where(buildingLevel =>
                                    projectBuildingUnitNode.BuildingLevelIds.Contains(buildingLevel.Id))
                                .OrderBy(buildingLevel => buildingLevel.Order)
                                .Select(buildingLevel => buildingLevel.Id)
                                .ToList();
                    }

                    newRoom.IdBuildingLevel = pickedValue.Value;
                    
                    // The room is added here, and then all rooms are regrouped floor by floor
                    // following BuildingLevelIds. Rooms whose level id is not in that list,
                    // including rooms with no level, go with the first level, as the list of
                    // rooms shows them, so SetRooms keeps them.
                    _projectRoomService.AddRoom(_projectStateService.Project, newRoom);

                    var rooms = new List<IRoom>();
                    // For example, with BuildingLevelIds [A, B] and rooms r1 on A, r2 with no
                    // level and r3 on B, the pass for A yields r1 and r2, the pass for B yields
                    // r3, and SetRooms receives [r1, r2, r3]. Within a floor, rooms keep the order
                    // GetRooms returns.
                    foreach (var idBuildingLevel in projectBuildingUnitNode.BuildingLevelIds)
                    {
                        IEnumerable<IRoom> roomsInFloor =
                            _projectRoomService.GetRooms(_projectStateService.Project)
                                .Where(room => room.IdBuildingLevel == idBuildingLevel || idBuildingLevel == projectBuildingUnitNode.BuildingLevelIds.First() && projectBuildingUnitNode.BuildingLevelIds.All(id => id != room.IdBuildingLevel));
                        rooms.AddRange(roomsInFloor);
                    }
                    
                    _projectRoomService.SetRooms(_projectStateService.Project, rooms);
                }
                else
                {
                    shouldCancelCreateRoom = true;
                }
            }

            return shouldCancelCreateRoom;
        }

        private void OnMainDisplayInfoChanged(object sender, DisplayInfoChangedEventArgs e)
        {
            // A display change, such as rotation, re-runs the photos tab command only while that
            // tab is selected, reloading its items.
            if (IsPicturesSelected)
            {
                OnPhotosCommand();
            }
        }

        private async Task OnWiringAccessoriesProductChangeMessage(WiringAccessoriesProductChangeMessage message)
        {
            // The message content is not read; any product change triggers a fresh obsolete check
            // of the inventory.
            IsAnyInventoryProductObsolete =
                await _wiringAccessoriesHelper.CheckIfAnyObsoleteProductInInventoryAsync();
        }
    }
}
