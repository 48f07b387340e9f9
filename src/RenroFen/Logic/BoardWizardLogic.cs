/*
 * Runs a two-page distribution board wizard. A page index of 0 or 1 picks which page view model
 * supplies Items, Title and selection handling, and which navigation moves are allowed.
 * InitializeAsync must run first: it copies the current board's cable, caliber, pole-derived
 * network type and voltage indicator presence into properties, then builds both pages from the IoC
 * container. Each page gets a back-reference to this object and is initialized in turn.
 * TerminateAsync strips the board's earlier mandatory products from its rails and board nodes from
 * the workspace tree, lets both pages save, stores the Polish wizard settings and saves the
 * project.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Infrastructure.DistributionBoard;
using Message.Portable.Resources;
using MvvmCross;
using MvvmCross.ViewModels;
using RenroFen.Attributes;
using RenroFen.Models;
using RenroFen.Services;
using RenroFen.ViewModels.Projects;
using RenroFen.ViewModels.Projects.DistributionBoard.Wizard;

namespace RenroFen.Logic
{
    public class BoardWizardLogic : IWizardLogic
    {
        /// <summary>
        /// Sentinel for a missing product id. Ids equal to it are dropped from the removal list,
        /// and rail groups with no product map to it, so they never match.
        /// </summary>
        private const int ConstantInvalidProductId = 0;

        private readonly ICurrentProjectService _currentProjectService;

        private readonly IProjectService _projectService;

        /// <summary>
        /// Both page view models are created in InitializeAsync and stay null until then, so Items,
        /// SelectionChanged and TerminateAsync need initialization first.
        /// </summary>
        private BoardWizardFirstPageViewModel _firstPage;

        private BoardWizardSecondPageViewModel _secondPage;

        /// <summary>
        /// The current page is 0 for the first and 1 for the second. It starts at 0, and only
        /// GoNextAsync and GoPreviousAsync change it, which keeps it within that range.
        /// </summary>
        private int _indexPage;

        private NetworkType _networkType;

        public BoardWizardLogic(
            ICurrentProjectService currentProjectService,
            IProjectService projectService)
        {
            this._currentProjectService = currentProjectService;
            this._projectService = projectService;
        }

        public MvxObservableCollection<MvxNotifyPropertyChanged> Items
        {
            get
            {
                if (this._indexPage == 0)
                {
                    return this._firstPage.Items;
                }

                return this._secondPage.Items;
            }
        }

        /// <summary>
        /// The navigation flags follow the page index. Next works only from the first page, and
        /// previous and finish only from the second, so the wizard can be terminated only after
        /// moving forward.
        /// </summary>
        public bool CanGoNext => this._indexPage == 0;

        public bool CanGoPrevious => this._indexPage == 1;

        public bool CanTerminate => this._indexPage == 1;

        public WizardViewModel ParentViewModel { get; set; }

        public string Title
        {
            get
            {
                if (this._indexPage == 0)
                {
                    return AppResources.DistributionBoardInstallationConfigurationTitle;
                }

                return AppResources.DistributionBoardInstallationConfigurationSurgeProtectionDevice;
            }
        }

        public ICable Cable { get; set; }

        public int Caliber { get; set; }

        /// <summary>
        /// Setting the network type asks the second page to refresh its surge protection device.
        /// The null-conditional call skips this while the second page does not exist, as during
        /// InitializeAsync, which sets this value before building the pages.
        /// </summary>
        public NetworkType NetworkType
        {
            get => this._networkType;
            set
            {
                this._networkType = value;
                this._secondPage?.UpdateSurgeProtectionDevice();
            }
        }

        public bool IsVoltageIndicatorPresent { get; set; }

        public PowerLineType PowerLineType { get; set; }

        public bool IsLpsPresent { get; set; }

        public bool IsSpdPresent { get; set; }

        public bool IsEconomic { get; set; }

        public async Task InitializeAsync()
        {
            // The properties are seeded from the current board before either page exists, which
            // requires the board to have a main incoming device.
            this.Cable = this._currentProjectService.CurrentBoard.Cable;
            this.Caliber = (int)this._currentProjectService.CurrentBoard.MainIncomingDevice.Caliber;
            // A four-pole main incoming device gives a tetrapolar network, and any other pole
            // count, such as 2 or 3, gives bipolar.
            this.NetworkType = this._currentProjectService.CurrentBoard.MainIncomingDevice.NumberPole == 4 ? NetworkType.Tetrapolar : NetworkType.Bipolar;
            this.IsVoltageIndicatorPresent = (this._currentProjectService.CurrentBoard.VoltageIndicatorProduct != null) ? true : false;
            // Each page is constructed, linked back to this logic and fully initialized before the
            // second page is constructed.
            this._firstPage = Mvx.IoCProvider.IoCConstruct<BoardWizardFirstPageViewModel>();
            this._firstPage.BoardWizardLogic = this;
            await this._firstPage.Initialize();
            this._secondPage = Mvx.IoCProvider.IoCConstruct<BoardWizardSecondPageViewModel>();
            this._secondPage.BoardWizardLogic = this;
            await this._secondPage.Initialize();
        }

        /// <summary>
        /// Moves from page 0 to page 1 and returns true. On page 1 it changes nothing and returns
        /// false. The task is already completed, so no asynchronous work happens.
        /// </summary>
        public Task<bool> GoNextAsync()
        {
            if (this._indexPage == 0)
            {
                this._indexPage = 1;
                return Task.FromResult(true);
            }

            return Task.FromResult(false);
        }

        /// <summary>
        /// Mirrors GoNextAsync: only page 1 can step back to page 0, and it returns false
        /// otherwise.
        /// </summary>
        public Task<bool> GoPreviousAsync()
        {
            if (this._indexPage == 1)
            {
                this._indexPage = 0;
                return Task.FromResult(true);
            }

            return Task.FromResult(false);
        }

        /// <summary>
        /// Routes the selection to the page whose Items are currently exposed, using the same index
        /// test as Items.
        /// </summary>
        public void SelectionChanged(MvxNotifyPropertyChanged selectedItem)
        {
            if (this._indexPage == 0)
            {
                this._firstPage.OnSelectionChanged(selectedItem);
            }
            else
            {
                this._secondPage.OnSelectionChanged(selectedItem);
            }
        }

        /// <summary>
        /// Earlier mandatory products are removed before either page saves, so both saves see a
        /// board whose previous main incoming device, surge protection and voltage indicator
        /// references were cleared wherever their rail groups were removed. The method returns true
        /// once the project save completes.
        /// </summary>
        public async Task<bool> TerminateAsync()
        {
            this.RemovePreviousMandatoryProducts();

            await this._firstPage.SaveChangesAsync();
            await this._secondPage.SaveChangesAsync();

            // Replaces any existing wizard settings with a new object that holds only the Polish
            // options gathered by the wizard.
            this._currentProjectService.CurrentBoard.WizardSettings = new BoardWizardSettings
            {
                PolishSettings = new PolishBoardWizardSettings
                {
                    PowerLineType = this.PowerLineType,
                    HasLightningProtectionSystem = this.IsLpsPresent,
                    IsEconomicSolutionPreferred = this.IsEconomic,
                    HasT1BeforeSurgeProtectionDevice = this.IsSpdPresent,
                },
            };

            // Persists the current project together with the current rail.
            await this._projectService.SaveProjectAsync(
                this._currentProjectService.CurrentProjectModel.Project,
                this._currentProjectService.CurrentRail);

            return true;
        }

        /// <summary>
        /// Removes every rail product group holding the board's main incoming device, surge
        /// protection product or voltage indicator, and clears the matching board references. It
        /// then detaches all Board and CreateBoard nodes from the workspace tree.
        /// </summary>
        private void RemovePreviousMandatoryProducts()
        {
            var board = this._currentProjectService.CurrentBoard;
            var rails = board.Rails;

            // When none of the three products is set, there is nothing to remove, and the early
            // return also skips the tree node cleanup below.
            if (board.MainIncomingDevice == null &&
                board.SurgeProtectionProduct == null &&
                board.VoltageIndicatorProduct == null)
            {
                return;
            }

            // Without a voltage indicator reference, the first rail group whose appliance is a
            // board voltage indicator supplies it, so that product is removed along with the
            // others. Rails are searched in order, and the search stops at the first match.
            if (board.VoltageIndicatorProduct == null)
            {
                foreach (var firstRail in board.Rails)
                {
                    var firstBoardVoltageIndicatorRailGroup = firstRail.RailProductsGroups.FirstOrDefault(group => group.RailProductGroup.Appliance?.ApplianceType == ApplianceType.BoardVoltageIndicator);
                    if (firstBoardVoltageIndicatorRailGroup != null)
                    {
                        board.VoltageIndicatorProduct = firstBoardVoltageIndicatorRailGroup.Product;
                        break;
                    }
                }
            }

            // Collects the product ids to remove, filtering out the sentinel for missing products.
            // Surge protection contributes IdProduct and the others contribute Id. For example, a
            // main device with id 12, no surge protection and an indicator with id 30 give [12,
            // 30].
            var previousMandatoryProductIds = new[]
                {
                    board.MainIncomingDevice?.Id ?? ConstantInvalidProductId,
                    board.SurgeProtectionProduct?.IdProduct ?? ConstantInvalidProductId,
                    board.VoltageIndicatorProduct?.Id ?? ConstantInvalidProductId,
                }.Where(value => value != ConstantInvalidProductId).ToList();

            // Rails are walked from last to first, and within each rail the matching groups are
            // walked from last to first.
            for (var indexRailOrder = rails.Count - 1; indexRailOrder >= 0; indexRailOrder--)
            {
                var rail = rails[indexRailOrder];

                // ToList takes a snapshot of the matching groups, so removing them from the rail
                // does not disturb the inner loop. Groups without a product map to the sentinel
                // and never match.
                var previousMandatoryRailProductGroups = rail.RailProductsGroups
                    .Where(group => previousMandatoryProductIds.Contains(group.Product?.Id ?? ConstantInvalidProductId))
                    .ToList();

                if (previousMandatoryRailProductGroups.Any())
                {
                    for (int indexProductGroup = previousMandatoryRailProductGroups.Count - 1; indexProductGroup >= 0; indexProductGroup--)
                    {
                        var previousMandatoryRailProductGroup = previousMandatoryRailProductGroups[indexProductGroup];

                        this._currentProjectService.RemoveProductFromRail(
                            previousMandatoryRailProductGroup,
                            rail,
                            true);

                        // After each removal, the board reference backed by that group is cleared.
                        // The main incoming device group guid clears the device and resets the
                        // guid. A guid listed among the surge protection guids clears the product
                        // and the whole array. Otherwise a product id match clears the voltage
                        // indicator.
                        if (previousMandatoryRailProductGroup.RailProductGroup.Guid == board.GuidMainIncomingDeviceGroup)
                        {
                            board.MainIncomingDevice = null;
                            board.GuidMainIncomingDeviceGroup = System.Guid.Empty;
                        }
                        else if (board.GuidMainSurgeProtectionDeviceGroupArray?.Contains(previousMandatoryRailProductGroup.RailProductGroup.Guid) ?? false)
                        {
                            board.SurgeProtectionProduct = null;
                            board.GuidMainSurgeProtectionDeviceGroupArray = null;
                        }
                        else if (board.VoltageIndicatorProduct?.Id == previousMandatoryRailProductGroup.Product.Id)
                        {
                            board.VoltageIndicatorProduct = null;
                        }
                    }
                }

                // Product positions are recomputed for every rail, including rails where nothing
                // was removed.
                rail.UpdateProductsPositions();
            }

            var workspaceNode = this._currentProjectService.CurrentRootTreeNode;

            // The snapshot lets the loop below remove nodes from the live collections without
            // disturbing its own iteration.
            var dbNodes = workspaceNode.Children
                .Where(node => node.TreeNode.NodeType == NodeType.Board || node.TreeNode.NodeType == NodeType.CreateBoard)
                .ToList();

            for (int indexDbNode = dbNodes.Count - 1; indexDbNode >= 0; indexDbNode--)
            {
                var dbNode = dbNodes[indexDbNode];
                // Each node is removed from both the underlying tree node's children and the
                // model's children, so the two collections stay in step.
                workspaceNode.TreeNode.Children.Remove(dbNode.TreeNode);
                workspaceNode.Children.Remove(dbNode);
            }
        }
    }
}
