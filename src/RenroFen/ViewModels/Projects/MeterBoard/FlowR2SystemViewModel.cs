/*
 * Shows the meter board's energy management setup for the current project. When the view appears
 * it reads the energy management system from the project state service's distribution board node
 * and fills the bindable properties from it. The storage kit values and the flattened flow tree
 * are loaded only when a storage kit product is present. The controller row is built only when a
 * controller is set and its rail product group is found in the current project. Without a current
 * project or a system nothing is touched, so earlier values stay.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DataLayer.Portable.Installation;
using MvvmCross.ViewModels;
using RenroFen.Models;
using System.Collections.Generic;
using System.Linq;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace RenroFen.ViewModels.Projects.MeterBoard
{
    public class FlowR2SystemViewModel : BaseNavigationViewModelResult<EmptyResult>
    {
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectService _projectService;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IProjectStateService _projectStateService;

        /// <summary>
        /// Set from the storage kit's capacity, or 0 when that capacity is null.
        /// </summary>
        private decimal _storagePower;
        /// <summary>
        /// When set, this holds exactly one locked row describing the energy management controller.
        /// </summary>
        private ObservableCollection<MeterProductItemViewModel> _energyManagementControllerItems;
        /// <summary>
        /// Every node of the flow tree in depth-first order, with each parent placed before its
        /// children, as built by AddItems.
        /// </summary>
        private ObservableCollection<TreeNodeModel> _flowNodes;
        private bool _isWithGridDisconnector;
        private bool _hasStorageKit;

        public FlowR2SystemViewModel(IMvxLogProvider logProvider
            , IMvxNavigationService navigationService, IUserDialogs userDialogs
            , IAnalyticsService analyticsService, ICurrentProjectService currentProjectService, IProjectService projectService
            , IMarketFeatureService marketFeatureService, IProjectStateService projectStateService
            ) : base(logProvider
                , navigationService
                , userDialogs
                , analyticsService
            )
        {
            _currentProjectService = currentProjectService;
            _projectService = projectService;
            _marketFeatureService = marketFeatureService;
            _projectStateService = projectStateService;
        }

        public decimal StoragePower
        {
            get => _storagePower;
            set => SetProperty(ref _storagePower, value);
        }

        public bool IsWithGridDisconnector
        {
            get => _isWithGridDisconnector;
            set => SetProperty(ref _isWithGridDisconnector, value);
        }

        public bool HasStorageKit
        {
            get => _hasStorageKit;
            set => SetProperty(ref _hasStorageKit, value);
        }

        public ObservableCollection<MeterProductItemViewModel> EnergyManagementControllerItems
        {
            get => _energyManagementControllerItems;
            set => SetProperty(ref _energyManagementControllerItems, value);
        }

        public ObservableCollection<TreeNodeModel> FlowNodes
        {
            get => _flowNodes;
            set => SetProperty(ref _flowNodes, value);
        }

        public override async void ViewAppearing()
        {
            base.ViewAppearing();

            // The pattern binds energyManagementSystem only when the whole chain is non-null, so a
            // missing project, node, configuration or system ends the method here.
            if (_currentProjectService.CurrentProjectModel?.Project == null ||
                _projectStateService.DistributionBoardNode?.MeterBoardConfiguration?.EnergyManagementSystem is {} energyManagementSystem == false)
                return;

            if (energyManagementSystem != null)
            {
                HasStorageKit = energyManagementSystem.StorageKitProduct != null;

                if (HasStorageKit)
                {
                    // The flow tree is fetched only for systems with a storage kit; otherwise
                    // FlowNodes keeps its previous value.
                    FlowNodes = await GetFlowNodesAsync();
                    StoragePower = energyManagementSystem.StorageKitProduct?.StorageKitCapacity ?? 0m;
                    IsWithGridDisconnector = energyManagementSystem.GridDisconnectorProduct != null;
                }

                if (energyManagementSystem.EnergyManagementController != null)
                {
                    // RailProductGroupGuid must have a value once a controller is set, because
                    // .Value is read directly. A group that is not found leaves
                    // EnergyManagementControllerItems unchanged.
                    var valvovanEnergyManagementControllerGroup = _projectService.FindRailProductGroupByGuid(_currentProjectService.CurrentProjectModel, energyManagementSystem.EnergyManagementController.RailProductGroupGuid!.Value);
                    if (valvovanEnergyManagementControllerGroup == null)
                        return;
                    // The title joins marking sort and number with no separator and then adds the
                    // appliance text, so sort "Q", number 3 and text "EMS" give "Q3 - EMS".
                    EnergyManagementControllerItems = new ObservableCollection<MeterProductItemViewModel>
                    {
                        new()
                        {
                            IsLocked = true,
                            ElectricSymbolFileName = valvovanEnergyManagementControllerGroup.Product.ElectricSymbolFileName,
                            Title = $"{valvovanEnergyManagementControllerGroup.MarkingSort}{valvovanEnergyManagementControllerGroup.MarkingNumber} - {valvovanEnergyManagementControllerGroup.ApplianceText}",
                            Description = valvovanEnergyManagementControllerGroup.Location
                        }
                    };
                }
            }
        }

        /// <summary>
        /// Gets the flow nodes under the current root tree node from the distribution tree service
        /// and returns them as one flat collection.
        /// </summary>
        private async Task<ObservableCollection<TreeNodeModel>> GetFlowNodesAsync()
        {
            var root = await _marketFeatureService.CreateDistributionTreeService().GetTreeNodesForFlowAsync(_currentProjectService.CurrentRootTreeNode);
            var treeNodesList = new List<TreeNodeModel>();

            AddItems(treeNodesList, root);

            return new ObservableCollection<TreeNodeModel>(treeNodesList);
        }

        /// <summary>
        /// Recursive pre-order walk: each node is appended before its children, so a root A with
        /// children B (which has child C) and D yields A, B, C, D. Null or empty Children end the
        /// descent.
        /// </summary>
        private void AddItems(List<TreeNodeModel> items, IEnumerable<TreeNodeModel> childrean)
        {
            foreach (var item in childrean)
            {
                items.Add(item);

                if (item.Children?.Any() == true)
                {
                    AddItems(items, item.Children);
                }
            }
        }
    }
}
