/*
 * Shows each outgoing of a rail product group as a numbered location row and lets the user edit
 * one row at a time. Prepare takes the group model from the navigation parameter store and keeps
 * the board view model passed in the parameter. Initialize then builds one row per outgoing node
 * counted by the repository, filling in saved locations. Choosing a row opens
 * EditLocationViewModel for that outgoing index; on a result the model is updated, the board tree
 * is rebuilt, a modification message is published, the project is saved and the board rules are
 * checked again. Prepare must run before Initialize.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using RenroFen.Models;
using RenroFen.Parameters;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using RenroFen.Messages;

namespace RenroFen.ViewModels.Projects.DistributionBoard
{
    public class EditMultiOutgoingLocationViewModel : BaseNavigationViewModel<RailProductGroupModelParameter, ChangeLocation>
    {
        #region Fields

        private readonly INavigationParameterService _navigationParameterService;
        private readonly ICompositionElectricalNodeRepository _compositionElectricalNodeRepository;
        private readonly IProjectStateService _projectStateService;
        private readonly IProjectBoardNodeService _projectBoardNodeService;
        private readonly Services.IProjectService _projectService;
        private readonly IMvxMessenger _messenger;
        /// <summary>
        /// Group model being edited; set only in Prepare and null when the lookup there found
        /// nothing.
        /// </summary>
        private RailProductGroupModel _currentRailProductGroupModel;
        private ObservableCollection<MultiOutgoingItemViewModel> _availableValues;
        private string _title;
        private bool _canUseClose;
        private ICommand _itemSelectedCommand;
        /// <summary>
        /// Number of outgoing nodes the repository reports for the product; this sets the row
        /// count, not the number of saved locations.
        /// </summary>
        private int _outgoingsCount;
        /// <summary>
        /// Board view model that is asked to rebuild its electrical tree after a location changes.
        /// </summary>
        private BaseRailedBoardMainViewModel _distributionBoardViewModel;
        #endregion Fields

        #region Constructor

        public EditMultiOutgoingLocationViewModel(IProjectService projectService, IProjectBoardNodeService projectBoardNodeService,
            IMvxMessenger messenger, IMvxLogProvider logProvider, IMvxNavigationService navigationService,
            INavigationParameterService navigationParameterService, ICompositionElectricalNodeRepository compositionElectricalNodeRepository,
            IUserDialogs userDialogs, IAnalyticsService analyticsService, IProjectStateService projectStateService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _projectService = projectService;
            _projectBoardNodeService = projectBoardNodeService;
            _navigationParameterService = navigationParameterService;
            _compositionElectricalNodeRepository = compositionElectricalNodeRepository;
            _projectStateService = projectStateService;
            _messenger = messenger;
        }

        #endregion Constructor

        #region Properties

        public ObservableCollection<MultiOutgoingItemViewModel> AvailableValues
        {
            get => _availableValues;
            set => SetProperty(ref _availableValues, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public bool CanUseClose
        {
            get => _canUseClose;
            set => SetProperty(ref _canUseClose, value);
        }

        public ICommand ItemSelectedCommand
        {
            get => _itemSelectedCommand;
            set => SetProperty(ref _itemSelectedCommand, value);
        }

        #endregion Properties



        public override void Prepare(RailProductGroupModelParameter parameter)
        {
            // The model is looked up by the Guid key carried in the parameter; a missing model is
            // only logged here.
            _currentRailProductGroupModel = _navigationParameterService.GetAndRemoveParameter<RailProductGroupModel>(parameter.Id);
            _distributionBoardViewModel = parameter.DistributionViewModel;
            if (_currentRailProductGroupModel == null)
            {
                Logger.AddLog(nameof(EditMultiOutgoingLocationViewModel), $"CurrentRailProductGroupModel was not found after navigation.", true);
            }
        }

        public override async Task Initialize()
        {
            // Without a model nothing is built, and base.Initialize is skipped as well, so
            // AvailableValues and Title stay unset.
            if (_currentRailProductGroupModel == null)
            {
                return;
            }

            var product = _currentRailProductGroupModel.Product;
            var productLocations = _currentRailProductGroupModel.OutgoingLocations;
            _outgoingsCount = _compositionElectricalNodeRepository.GetOutgoingNodesCount(product.Id);

            // More saved locations than outgoing nodes is only logged; the extra entries are never
            // shown, because the loop below stops at _outgoingsCount.
            if (productLocations != null && _outgoingsCount < productLocations.Count)
            {
                Logger.AddLog("EditMultiOutgoingApplianceViewModel", $"Something went wrong with the MultiOutgoingAppliances: there were more appliances saved for the project than the expected count.", true);
            }

            var allLocations = new MultiOutgoingItemViewModel[_outgoingsCount];
            for (int i = 0; i < _outgoingsCount; i++)
            {
                // Labels are one-based while OutgoingIndex stays zero-based; for example, i = 0
                // gives the label suffix " 1" and OutgoingIndex 0, which is the index sent to the
                // edit screen.
                allLocations[i] = new MultiOutgoingItemViewModel { Label = AppResources.MultiOutgoingLocationsScrenLocation + $" {i + 1}", OutgoingIndex = i };

                // Rows past the end of the saved list, or whose saved entry is null, keep no
                // Description; for example, with 3 outgoings and 1 saved location, rows 2 and 3
                // are blank.
                if (productLocations != null && i < productLocations.Count)
                {
                    if (productLocations[i] != null)
                    {
                        allLocations[i].Description = productLocations[i];
                    }
                }
            }

            AvailableValues = new ObservableCollection<MultiOutgoingItemViewModel>(allLocations);
            Title = AppResources.MultiOutgoingLocationsScreenTitle;

            await base.Initialize();
        }

        protected override void SetupCommands()
        {
            // Whether a row can be chosen is decided by the base class's CanExecute.
            ItemSelectedCommand = new MvxAsyncCommand<MultiOutgoingItemViewModel>(OnItemSelectedCommandAsync, CanExecute);
            base.SetupCommands();
        }

        private async Task OnItemSelectedCommandAsync(MultiOutgoingItemViewModel itemClicked)
        {
            // The model is stored under a new key because EditLocationViewModel receives it the
            // same way this view model did, by Guid through the parameter service.
            var guid = _navigationParameterService.AddParameter(_currentRailProductGroupModel);

            var param = new RailProductGroupModelParameter()
            {
                Id = guid,
                OutgoingIndex = itemClicked.OutgoingIndex
            };

            var newLocation = await NavigationService.Navigate<EditLocationViewModel, RailProductGroupModelParameter, ChangeLocation>(param);
            // A cancelled edit or an empty result changes nothing and saves nothing.
            if (newLocation?.Location is null)
            {
                return;
            }

            // The model is updated first, so the tree rebuild and the published message both work
            // from the new location.
            _currentRailProductGroupModel.UpdateOutgoingLocation(itemClicked.OutgoingIndex, newLocation.Location);
            _distributionBoardViewModel.RequestToRebuildElectricalTree();
            _messenger.Publish(new RailProductGroupModificationMessage(_currentRailProductGroupModel)
            {
                RailProductGroupGuid = _currentRailProductGroupModel.RailProductGroup.Guid
            });
            // Only the chosen row's text is updated in place; the list is not rebuilt.
            itemClicked.Description = newLocation.Location;
            // The project is saved before the real-time rules are run on the board node.
            await _projectService.SaveProjectAsync(_projectStateService.Project);
            _projectBoardNodeService.ValidateRealTimeRules(_projectStateService.DistributionBoardNode);
        }
    }
}
