/*
 * Shows one entry for each outgoing node of a rail product group's product and lets the user
 * change the appliance on each. Prepare takes the model from the navigation parameter service by
 * Guid and keeps the board view model. Initialize builds the entries from the outgoing node count
 * and fills in any saved appliances. Selecting an entry opens EditApplianceViewModel for that
 * index. A meaningful result then updates the entry and the model, rebuilds the board's electrical
 * tree, publishes a modification message, saves the project and re-runs the real-time rules.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using DataLayer.Portable.Catalog;
using RenroFen.Messages;
using RenroFen.Models;
using RenroFen.Parameters;
using RenroFen.Services;
using System.Collections.ObjectModel;
using MvvmCross.Plugin.Messenger;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Extensions;
using DataLayer.Portable.Infrastructure.DistributionBoard;
using RenroFen.ViewModels.Items;
using Acr.UserDialogs;

namespace RenroFen.ViewModels.Projects.DistributionBoard
{
    public class EditMultiOutgoingApplianceViewModel : BaseNavigationViewModel<RailProductGroupModelParameter, ChangeAppliance>
    {
        private readonly IProjectBoardNodeService _projectBoardNodeService;
        private readonly IProjectService _projectService;
        private readonly IProjectStateService _projectStateService;
        private readonly INavigationParameterService _navigationParameterService;
        private readonly ICompositionElectricalNodeRepository _compositionElectricalNodeRepository;
        private readonly IApplianceRepository _applianceRepository;
        private readonly ILocalImageService _localImageService;
        private readonly IMvxMessenger _messenger;

        private RailProductGroupModel _currentRailProductGroupModel;
        private BaseRailedBoardMainViewModel _distributionBoardViewModel;
        private ObservableCollection<MultiOutgoingItemViewModel> _availableValues;
        private string _title;
        private bool _canUseClose;
        /// <summary>
        /// Outgoing node count for the product, as reported by the repository; it fixes how many
        /// entries are built.
        /// </summary>
        private int _outgoingsCount;
        private ICommand _itemSelectedCommand;

        public EditMultiOutgoingApplianceViewModel(IMvxLogProvider logProvider,
            IMvxMessenger messenger,
            IProjectBoardNodeService projectBoardNodeService,
            IProjectService projectService,
            IProjectStateService projectStateService,
            IApplianceRepository applianceRepository,
            ILocalImageService localImageService,
            IMvxNavigationService navigationService,
            INavigationParameterService navigationParameterService,
            ICompositionElectricalNodeRepository compositionElectricalNodeRepository,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService) : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _projectBoardNodeService = projectBoardNodeService;
            _projectService = projectService;
            _projectStateService = projectStateService;
            _applianceRepository = applianceRepository;
            _localImageService = localImageService;
            _navigationParameterService = navigationParameterService;
            _compositionElectricalNodeRepository = compositionElectricalNodeRepository;
            _messenger = messenger;
        }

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

        public override void Prepare(RailProductGroupModelParameter parameter)
        {
            _currentRailProductGroupModel = _navigationParameterService.GetAndRemoveParameter<RailProductGroupModel>(parameter.Id);
            _distributionBoardViewModel = parameter.DistributionViewModel;

            // The null is only logged here; Initialize then skips all work, leaving
            // AvailableValues and Title unset and not calling base.Initialize.
            if (_currentRailProductGroupModel == null)
            {
                Logger.AddLog(nameof(EditMultiOutgoingApplianceViewModel), $"CurrentRailProductGroupModel was not found after navigation.", true);
            }
        }

        public override async Task Initialize()
        {
            if (_currentRailProductGroupModel != null)
            {
                var product = _currentRailProductGroupModel.Product;
                var appliances = _currentRailProductGroupModel.OutgoingAppliances;

                // The repository count decides how many entries appear, not the number of saved
                // appliances.
                _outgoingsCount = _compositionElectricalNodeRepository.GetOutgoingNodesCount(product.Id);

                // Saved appliances beyond the node count are logged and never shown; 3 nodes with
                // 4 saved appliances gives 3 entries.
                if (appliances != null && _outgoingsCount < appliances.Count)
                {
                    Logger.AddLog(nameof(EditMultiOutgoingApplianceViewModel), $"Something went wrong with the MultiOutgoingAppliances: there were more appliances saved for the project than the expected count.", true);
                }

                var itemList = new MultiOutgoingItemViewModel[_outgoingsCount];

                for (int outgoingIndex = 0; outgoingIndex < _outgoingsCount; outgoingIndex++)
                {
                    itemList[outgoingIndex] = new MultiOutgoingItemViewModel
                    {
                        Label = AppResources.MultiOutgoingApplianceScrenAppliance + $" {outgoingIndex + 1}",
                        OutgoingIndex = outgoingIndex
                    };

                    // Missing or null saved appliances leave an entry with no Description or
                    // Appliance; 4 nodes with 2 saved appliances gives empty entries at indexes 2
                    // and 3.
                    if (appliances != null && outgoingIndex < appliances.Count && appliances[outgoingIndex] != null)
                    {
                        itemList[outgoingIndex].Description = appliances[outgoingIndex].ApplianceText;
                        // The appliance lookups are awaited one at a time, in index order.
                        itemList[outgoingIndex].Appliance = await _applianceRepository.FindByIdAsync(appliances[outgoingIndex].IdAppliance);
                    }
                }

                AvailableValues = new ObservableCollection<MultiOutgoingItemViewModel>(itemList);

                Title = AppResources.ApplianceScreenTitle;
                // Base initialization runs only after the entries and title are set.
                await base.Initialize();
            }
        }

        protected override void SetupCommands()
        {
            ItemSelectedCommand = new MvxAsyncCommand<MultiOutgoingItemViewModel>(OnItemSelectedCommandAsync, CanExecute);
            base.SetupCommands();
        }

        private async Task OnItemSelectedCommandAsync(MultiOutgoingItemViewModel itemClicked)
        {
            // The model is registered again on each selection and passed by Guid, together with
            // the selected entry's index.
            var guid = _navigationParameterService.AddParameter(_currentRailProductGroupModel);
            var parameters = new RailProductGroupModelParameter { Id = guid, OutgoingIndex = itemClicked.OutgoingIndex };
            var changeAppliance = await NavigationService.Navigate<EditApplianceViewModel, RailProductGroupModelParameter, ChangeAppliance>(parameters);

            // A null result leaves the entry, the model and the project unchanged.
            if (changeAppliance != null)
            {
                // Either a non-zero id or some text is needed; a result with id 0 and empty text
                // is ignored.
                if (changeAppliance.ApplianceId != 0 || !string.IsNullOrEmpty(changeAppliance.ApplianceText))
                {
                    // The appliance is reloaded only when the id is non-zero and differs from the
                    // current one; id 0 with text keeps the current Appliance and changes only the
                    // text.
                    if (changeAppliance.ApplianceId != 0 && changeAppliance.ApplianceId != itemClicked.Appliance?.Id)
                    {
                        itemClicked.Appliance = await _applianceRepository.FindByIdAsync(changeAppliance.ApplianceId);
                    }

                    // The returned text replaces the description even when it is empty, for
                    // example a new id with no text.
                    itemClicked.Description = changeAppliance.ApplianceText;

                    // The model is updated before the tree rebuild, the message and the save, so
                    // each of them sees the new appliance.
                    _currentRailProductGroupModel.UpdateOutgoingAppliance(itemClicked.OutgoingIndex, itemClicked.Appliance, changeAppliance.ApplianceText);
                    _distributionBoardViewModel.RequestToRebuildElectricalTree();
                    _messenger.Publish(new RailProductGroupModificationMessage(_currentRailProductGroupModel)
                    { RailProductGroupGuid = _currentRailProductGroupModel.RailProductGroup.Guid });
                    // The whole project from the state service is saved before the rules are
                    // validated on the board node.
                    await _projectService.SaveProjectAsync(_projectStateService.Project);
                    _projectBoardNodeService.ValidateRealTimeRules(_projectStateService.DistributionBoardNode);
                }
            }
        }
    }
}
