using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using MvvmCross.ViewModels;
using RenroFen.Algorithms.ConsumerUnit;
using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.Models.Factory;
using RenroFen.Models.MeterBoard;
using Message.Portable.Resources;

namespace RenroFen.Services.Implementation.DistributionBoard
{
    /// <summary>
    /// Implementation of <see cref="IEnclosureService"/> managing the enclosures of a distribution board.
    /// </summary>
    public class EnclosureService : IEnclosureService
    {
        /// <summary>
        /// Constant for when no more reserve is available on the current project.
        /// </summary>
        public const int ConstantReserveUnavailable = -1; // when no more reserve is available on the current project

        /// <summary>
        /// Constant equal to the max number of distribution rails per enclosure.
        /// </summary>
        private const double ConstantMaximumRailsPerEnclosure = 4;


        /// <summary>
        /// The market feature service, used to manage the application display
        /// regarding the market.
        /// </summary>
        private readonly IMarketFeatureService _marketFeatureService;

        /// <summary>
        /// Repository for Multi-Column Enclosures.
        /// </summary>
        private readonly IMultiColumnEnclosureProductRepository _multiColumnEnclosureProductRepository;

        /// <summary>
        /// User Dialog.
        /// </summary>
        private readonly IUserDialogs _userDialogs;
        
        /// <summary>
        /// Support project board node state functionnalities.
        /// </summary>
        private readonly IProjectStateService _projectStateService;

        /// <summary>
        /// Product repository.
        /// </summary>
        private readonly Lazy<IProductRepository> _lazyProductRepository;
        /// <summary>
        /// Analytics service.
        /// </summary>
        private readonly Lazy<IAnalyticsService> _lazyAnalyticsService;
        /// <summary>
        /// The current project service.
        /// </summary>
        private readonly Lazy<ICurrentProjectService> _lazyCurrentProjectService;
        /// <summary>
        /// Projct service.
        /// </summary>
        private readonly Lazy<IProjectService> _lazyProjectService;
        /// <summary>
        /// Distribution rail factory.
        /// </summary>
        private readonly Lazy<IDistributionRailFactory> _lazyDistributionRailFactory;
        /// <summary>
        /// Provides rail models.
        /// </summary>
        private readonly Lazy<IModelFactory<DistributionRailModel, IDistributionRail>> _lazyRailModelFactory;

        /// <summary>
        /// Creates a new instance of <see cref="EnclosureService"/>
        /// </summary>
        /// <param name="marketFeatureService">The market feature service, used to manage the application display
        /// regarding the market.</param>
        /// <param name="labelingEnclosureService">The labeling enclosure service.</param>
        /// <param name="enclosureComputingService">The enclosure computing service.</param>
        /// <param name="multiColumnEnclosureProductRepository">Repository for Multi-Column Enclosures.</param>
        /// <param name="userDialogs">User Dialog.</param>
        /// <param name="projectStateService">Support project board node state functionnalities.</param>
        /// <param name="projectBoardNodeService">Utility for meter board configuration and distribution board.</param>
        public EnclosureService(IMarketFeatureService marketFeatureService,
            ILabelingEnclosureService labelingEnclosureService, IEnclosureComputingService enclosureComputingService,
            IMultiColumnEnclosureProductRepository multiColumnEnclosureProductRepository, IUserDialogs userDialogs,
            IProjectStateService projectStateService, IProjectBoardNodeService projectBoardNodeService)
        {
            _marketFeatureService = marketFeatureService;
            LabelingEnclosureService = labelingEnclosureService;
            EnclosureComputingService = enclosureComputingService;
            _multiColumnEnclosureProductRepository = multiColumnEnclosureProductRepository;
            _userDialogs = userDialogs;
            _projectStateService = projectStateService;
            _projectBoardNodeService = projectBoardNodeService;
            _lazyProductRepository = this.CreateALazyFor<IProductRepository>();
            _lazyAnalyticsService = this.CreateALazyFor<IAnalyticsService>();
            _lazyCurrentProjectService = this.CreateALazyFor<ICurrentProjectService>();
            _lazyProjectService = this.CreateALazyFor<IProjectService>();
            _lazyDistributionRailFactory = this.CreateALazyFor<IDistributionRailFactory>();
            _lazyRailModelFactory = this.CreateALazyFor<IModelFactory<DistributionRailModel, IDistributionRail>>();
        }
        
        /// <summary>
        /// The enclosure computing service.
        /// </summary>
        public IEnclosureComputingService EnclosureComputingService { get; private set; }
        /// <summary>
        /// The labeling enclosure service.
        /// </summary>
        public ILabelingEnclosureService LabelingEnclosureService { get; private set; }

        /// <summary>
        /// The default enclosure.
        /// </summary>
        public IProduct DefaultEnclosure => EnclosureComputingService?.GetDefaultEnclosure();
        /// <summary>
        /// Gets board service.
        /// </summary>
        private readonly IProjectBoardNodeService _projectBoardNodeService;


        /// <summary>
        /// Indicates if the ENCLOSURE COMPUTING SERVICE is "on" (modern way to compute enclosures count)
        /// or "off" (old way to compute enclosures count).
        /// </summary>
        /// <remarks>
        /// <para>
        ///     The market feature service, used to manage the application display
        ///     regarding the market.
        /// </para>
        /// </remarks>
        /// <returns>True if the enclosure computing service is "on", false otherwise.</returns>
        public bool HasEnclosureComputingService(ProjectDistributionBoardNode distributionBoardNode)
        {
            return _marketFeatureService.HasDistributionBoard
                   && !IsMeterBoardConfigurationCreated(distributionBoardNode);
        }

        /// <summary>
        /// Gets the first enclosure of the current project.
        /// </summary>
        /// <returns>The first enclosure of the current project.</returns>
        public IProduct GetFirstEnclosureOf(ProjectDistributionBoardNode distributionBoardNode)
        {
            return EnclosureComputingService.GetFirstEnclosureOf(distributionBoardNode);
        }

        /// <summary>
        /// Gets the current multi-columns enclosure product if it exist.
        /// </summary>
        /// <returns>The current multi-columns enclosure product or null, if it does not exist or if
        /// the service enclosure computing is off.</returns>
        public IMultiColumnEnclosureProduct GetMultiColumnEnclosureProduct(ProjectDistributionBoardNode distributionBoardNode)
        {
            var enclosureProduct = GetFirstEnclosureOf(distributionBoardNode);
            if (!HasEnclosureComputingService(distributionBoardNode) ||
                enclosureProduct == null || enclosureProduct.IsMultiColumnEnclosureProduct == false)
            {
                return null;
            }
            return _multiColumnEnclosureProductRepository.FindByIdProduct(enclosureProduct.Id);
        }

        /// <summary>
        /// Gets the enclosure family range name of the current project.
        /// </summary>
        /// <returns>The enclosure family range name of the current project.</returns>
        public string GetEnclosureFamilyRangeName(ProjectDistributionBoardNode distributionBoardNode)
        {
            var enclosure = GetFirstEnclosureOf(distributionBoardNode);
            if (!HasEnclosureComputingService(distributionBoardNode))
            {
                return LabelingEnclosureService.GetEnclosureRangeName(distributionBoardNode.LabelingEnclosureModel);
            }

            return enclosure?.EnclosureFamilyRange?.Label;
        }

        /// <summary>
        /// Gets the maximum rail count in the current project depending on the communication box material.
        /// </summary>
        /// <returns>The maximum rail count in the current project depending on the communication box material</returns>
        public int GetMaximumRailCount(ProjectDistributionBoardNode distributionBoardNode)
        {
            if (IsMeterBoardConfigurationCreated(distributionBoardNode))
            {
                return distributionBoardNode.MeterBoardConfiguration.AllRails().Count();
            }

            var enclosure = GetFirstEnclosureOf(distributionBoardNode);
            if (!HasEnclosureComputingService(distributionBoardNode))
            {
                return LabelingEnclosureService.GetMaximumRailCount(distributionBoardNode.LabelingEnclosureModel);
            }

            return EnclosureComputingService.GetDistributionBoardMaximumRailCount(enclosure);
        }

        /// <summary>
        /// Gets the maximum module per rail count in the current project.
        /// </summary>
        /// <returns>The maximum module per rail count in the current project</returns>
        public decimal GetMaximumModulePerRailCount(ProjectDistributionBoardNode distributionBoardNode)
        {
            // New to v4.2.0: returns the maximum enclosure width, whether it is computed by the ECS or chosen by the user.
            // We choose to implement a temporary branching here instead of working around the existing solution because
            // eventually we preferred to make the two solutions consistent / unique.

            if (IsMeterBoardConfigurationCreated(distributionBoardNode))
            {
                return distributionBoardNode.GetRails()
                    .FirstOrDefault()
                    ?.RailProductsGroups.Sum(product => product.GetProduct().NumberModule) ?? decimal.Zero;
            }

            var enclosure = GetFirstEnclosureOf(distributionBoardNode);
            if (!HasEnclosureComputingService(distributionBoardNode))
            {
                return LabelingEnclosureService.GetMaximumModuleCount(distributionBoardNode.LabelingEnclosureModel);
            }

            return EnclosureComputingService.GetModulePerRailCount(enclosure);
        }

        /// <summary>
        /// Indicates if the current Distribution Board (ECS or US) has a precut paper.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Precut paper propose to have pre-printed holes in a printable template, in the enclosure template page.
        /// </para>
        /// </remarks>
        /// <returns>True if the current Distribution Board has a precut paper, false otherwise</returns>
        public bool HasPrecutPaper(ProjectDistributionBoardNode distributionBoardNode)
        {
            var enclosure = GetFirstEnclosureOf(distributionBoardNode);
            return HasEnclosureComputingService(distributionBoardNode)
                && enclosure.EnclosureFamilyRange.HasPrecutPaper;
        }

        /// <summary>
        /// Gets the enclosures of the current project.
        /// </summary>
        /// <returns>The enclosures of the current project.</returns>
        [Obsolete("Starting v4.2.0 use the method with ProjectDistributionBoardNode parameter")]
        public IEnumerable<IProduct> GetComputedEnclosures(ProjectModel projectModel)
        {
            return EnclosureComputingService.GetComputedEnclosures(projectModel);
        }

        /// <summary>
        /// Gets the enclosures of the current project.
        /// </summary>
        /// <returns>The enclosures of the current project.</returns>
        public IEnumerable<IProduct> GetComputedEnclosures(ProjectDistributionBoardNode distributionBoardNode)
        {
            return EnclosureComputingService.GetComputedEnclosures(distributionBoardNode);
        }

        /// <summary>
        /// Gets the rail count of the current project depending on communication box.
        /// </summary>
        /// <returns>The rail count of the current project depending on communication box.</returns>
        public int GetRailCount(ProjectDistributionBoardNode distributionBoardNode)
        {
            if (!IsMeterBoardConfigurationCreated(distributionBoardNode))
            {
                if (!HasEnclosureComputingService(distributionBoardNode))
                {
                    return distributionBoardNode.LabelingEnclosureModel.RailCount;
                }
                return EnclosureComputingService.GetEnclosuresRailQuantity(distributionBoardNode);
            }

            return distributionBoardNode.MeterBoardConfiguration.AllRails().Count();
        }

        /// <summary>
        /// Gets the module per rail count of the current project depending on communication box.
        /// </summary>
        /// <param name="projectModel">The project to check.</param>
        /// <returns>The module per rail count of the current project depending on communication box.</returns>
        [Obsolete("Starting v4.2.0 use the method with ProjectDistributionBoardNode parameter")]
        public decimal GetModulePerRailCount(ProjectModel projectModel)
        {
            // NEW to v4.2.0: when we are from the meter board, we first need to check 
            // if the distribution board is empty, in this particular case,
            // then check the meter board width.
            if (projectModel.MeterBoardConfigurationModel != null)
            {
                return projectModel.MeterBoardConfigurationModel.SelectedFieldModel.Rails.FirstOrDefault()?.WidthInModule ?? decimal.Zero;
            }

            var enclosure = EnclosureComputingService.GetComputedEnclosures(projectModel)?.FirstOrDefault();
            if (!_marketFeatureService.HasDistributionBoard || projectModel.MeterBoardConfigurationModel != null)
            {
                return projectModel?.Project?.LabelingEnclosureModel?.ModuleCount ?? 0;
            }

            return EnclosureComputingService.GetModulePerRailCount(enclosure);
        }

        /// <summary>
        /// Gets the module per rail count of the current project depending on communication box.
        /// </summary>
        /// <param name="distributionBoardNode">The distribution board to check.</param>
        /// <returns>The module per rail count of the current project depending on communication box.</returns>
        public decimal GetModulePerRailCount(ProjectDistributionBoardNode distributionBoardNode)
        {
            // NEW to v4.2.0: when we are from the meter board, we first need to check 
            // if the distribution board is empty, in this particular case,
            // then check the meter board width.
            if (distributionBoardNode?.MeterBoardConfiguration != null)
            {
                var rail = distributionBoardNode.MeterBoardConfiguration.AllRails().FirstOrDefault();
                if (rail == null) return decimal.Zero;
                return rail.RailProductsGroups.Select(product => product.GetProduct().NumberModule).Sum();
            }

            var enclosure = GetFirstEnclosureOf(distributionBoardNode);
            if (!HasEnclosureComputingService(distributionBoardNode))
            {
                return distributionBoardNode.LabelingEnclosureModel.ModuleCount;
            }

            return EnclosureComputingService.GetModulePerRailCount(enclosure);
        }

        /// <summary>
        /// Gets the reserve of the current project.
        /// </summary>
        /// <returns>The reserve of the current project.</returns>
        public decimal GetReserve(ProjectDistributionBoardNode distributionBoardNode)
        {
            // This is a translation of a bug discovered in #100799, the former version of the ECS did not manage the 
            // D2 enclosure reference HAMHNS008. In this situation,
            // the plugin returns a distribution board capacity of 0.
            decimal capacity = GetCapacity(distributionBoardNode);

            // A capacity of zero is reported as -1 rather than a percentage, which also keeps the
            // division at the end of this method from dividing by zero. Callers compare against
            // ConstantReserveUnavailable, which holds the same value.
            if (capacity == decimal.Zero) return decimal.MinusOne;

            // NEW v4.1: for UK, we need to view the distribution board as having a fixed amount of available modules.
            // We call them "fixed" because we don't recompute this quantity after some modules are unplugged.

            // For those project, quantity of available modules = nb columns * nb modules per column, regardless of modules unconnected
            // in the board, we will set "itemsWidthInModules" to be the sum of all the modules in the board, effectively
            // reducing the quantity of available modules.

            var rails = distributionBoardNode.GetRails();

            // Empty placeholder products are left out, so only real devices use up capacity. For
            // example, rails holding 6 and 4 modules of real products give a width of 10, whatever
            // filler sits beside them.
            decimal itemsWidthInModules = rails.Sum(rail => rail.RailProductsGroups
                        .Where(product => !product.IsEmptyProduct())
                        .Select(product => product.GetProduct().NumberModule).Sum()
                        );

            // (For recall, the below logic does not apply to the UK, but rather to the local LTH market where quantity of modules in the 
            // board depend on the meters and consumer units plugged in for now)

            if (_marketFeatureService.IsUnitedKingdomMarket)
            {
                // NEW v4.2: Note that in v4.1 the RCCB modules were included in the limit of
                // available modules in the board for UK, since #154752, RCCB modules are considered 
                // a bit like preequipped ones: they don't count in the limit of modules
                // in this case.

                // NEW v4.2.0: the estimated amount of available modules in that case is the amount of module
                // (the amount of preequipment groups) the consumer unit can support, 
                // regardless of the enclosure configuration.
                capacity = _projectBoardNodeService.GetConsumerUnitProduct(distributionBoardNode).OutgoingWayCount;

                // On the UK market, preequipped groups and busbar blanks are taken back out of the
                // used width, so only the remaining modules count against the consumer unit's
                // outgoing ways. For example, 8 ways with 5 modules used and 2 of them preequipped
                // gives 100 * (8 - 3) / 8 = 62.5.
                decimal preequippedItemsWidthInModules = rails.Sum(rail => rail.RailProductsGroups
                    .Where(product => product.IsPreequipped || product.GetProduct().IsBusbarBlank) // ignore RCCB modules
                    .Select(product => product.GetProduct().NumberModule).Sum()
                    );

                // This subtraction has to come after the full sum above, because the preequipped
                // width is a subset of what was already counted.
                itemsWidthInModules -= preequippedItemsWidthInModules;
            }

            // Maths for reserve percentage:
            // x % reserve = 100 * remaining width/capacity width
            // x = 100 * (capacity - (capacity - remaining)) / capacity

            return (new decimal(100) * (capacity - itemsWidthInModules)) / capacity;
        }

        /// <summary>
        /// Gets the minimum needed number of rails of the current project.
        /// </summary>
        /// <returns>The minimum needed number of rails of the current project.</returns>
        public int GetMinimumNeededRails(ProjectDistributionBoardNode distributionBoardNode)
        {
            var rails = distributionBoardNode.GetRails();
            var nbEnclosure = rails.Count;

            // The loop walks back from the last rail and stops at the first rail that is not
            // empty. Empty rails sitting between filled ones therefore still count. For example,
            // rails [full, empty, full, empty, empty] give 3.
            for (int i = rails.Count-1; i >= 0; i--)
            {
                if (!rails[i].IsEmpty()) break;
                nbEnclosure--;
            }
            return nbEnclosure;
        }

        /// <summary>
        /// Gets the minimum needed number of modules per rail of the current project.
        /// </summary>
        /// <returns>The minimum needed number of modules per rail of the current project.</returns>
        public decimal GetMinimumNeededModulesPerRail(ProjectDistributionBoardNode distributionBoardNode)
        {
            // Max throws on a board with no rails, so a node handed to this method needs at least
            // one rail.
            return distributionBoardNode.GetRails().Max(item => item.GetProductsWidthInModules());
        }
        
        /// <summary>
        /// Check if the active rail has available space for the product with the specified width.
        /// </summary>
        /// <param name="productWidth">The width of the product.</param>
        /// <returns>True if the active rail has available space for the product, false otherwise.</returns>
        public bool CheckAvailableSpaceOnActiveRail(decimal productWidth)
        {
            var currentProjectService = _lazyCurrentProjectService.Value;
            return CheckAvailableSpaceOnRail(currentProjectService.CurrentRail, productWidth);
        }

        /// <summary>
        /// Check if the active rail has available space for the product with the specified width.
        /// </summary>
        /// <param name="rail">The rail to check</param>
        /// <param name="productWidth">The width of the product.</param>
        /// <returns>True if the active rail has available space for the product, false otherwise.</returns>
        public bool CheckAvailableSpaceOnRail(DistributionRailModel rail, decimal productWidth)
        {
            var currentProjectService = _lazyCurrentProjectService.Value;
            var projectModel = currentProjectService.CurrentProjectModel;
            // Right-to-left boards are laid out by the consumer unit spacing algorithm and not by
            // plain width arithmetic. A communication box is not expected on this path, so the
            // code breaks into the debugger and refuses the space.
            if (_marketFeatureService.IsDistributionBoardRightToLeft)
            {
                if (currentProjectService.IsCommunicationBoxUsed)
                {
                    Logger.AddLog(nameof(EnclosureService), "There is no communication box for UK, please check #256471", true);
                    Debugger.Break();
                    return false;
                }
                ConsumerUnitProductSpacingAlgorithm algorithm = new ConsumerUnitProductSpacingAlgorithm();
                return algorithm.CheckAvailableSpaceOnRail(productWidth, rail.DistributionRail);
            }

            // The new product's width is added to the width already on the rail. It fits when the
            // total equals the module count exactly and fails only when the total goes over it.
            // For example, 10 + 2 on a 12-module rail fits, but 10 + 3 does not.
            var itemsWidthInModules = productWidth + rail.ProductsWidthInModules;
            decimal moduleCount;
            if (currentProjectService.IsCommunicationBoxUsed)
            {
                // When a communication box is used, its own product decides the rail width instead
                // of the board's enclosure.
                moduleCount = EnclosureComputingService.GetModulePerRailCount(projectModel.CommunicationBox.Material.Product);
            }
            else
            {
                moduleCount = GetModulePerRailCount(_projectStateService.DistributionBoardNode);
            }

            if (itemsWidthInModules > moduleCount) return false;

            return true;
        }
        
        /// <summary>
        /// Increases the enclosure rail count.
        /// </summary>
        public void IncreaseEnclosureRailCount()
        {
            var dbNode = _projectStateService.DistributionBoardNode;
            var currentProjectService = _lazyCurrentProjectService.Value;
            // Meter board rail counts come from the meter board configuration, so the enclosure is
            // never resized from here.
            if (IsMeterBoardConfigurationCreated(dbNode)) return;

            int railsCount = currentProjectService.AllRails.Count();
            if (HasEnclosureComputingService(dbNode))
            {
                // NumberRow is summed over every computed enclosure to give the rails they can
                // hold. A new default permutation is computed only when the board has outgrown
                // that total.
                var currentEnclosuresRailCount = GetComputedEnclosures(dbNode).Sum(enclosure => enclosure.NumberRow);
                if (railsCount > currentEnclosuresRailCount)
                {
                    EnclosureComputingService.ComputeDefaultEnclosurePermutation(currentProjectService.CurrentProjectModel);
                }
                return;
            }
            LabelingEnclosureModel labelingEnclosureModel = dbNode.LabelingEnclosureModel;
            // The labeling enclosure is reset whenever its rail count differs from the board, in
            // either direction. The rails are then rebuilt so the board matches the enclosure that
            // was picked.
            if (railsCount != labelingEnclosureModel.RailCount)
            {
                // The call sets the rail count before its first await, so the rail update on the
                // next line reads the new enclosure; only the project save runs on.
                LabelingEnclosureService.SetEnclosureWithBiggerRailCountAsync(labelingEnclosureModel, railsCount);
                UpdateRailsForLabelingEnclosure(dbNode);
            }
        }

        /// <summary>
        /// Decreases the enclosure rail count.
        /// </summary>
        public void DecreaseEnclosureRailCount(int initialRailCount)
        {
            var dbNode = _projectStateService.DistributionBoardNode;
            var currentProjectService = _lazyCurrentProjectService.Value;
            if (IsMeterBoardConfigurationCreated(dbNode)) return;

            var projectModel = currentProjectService.CurrentProjectModel;
            int railsCount = dbNode.GetRails().Count();
            if (HasEnclosureComputingService(dbNode))
            {
                // Both counts are turned into enclosure counts with a ceiling over 4 rails per
                // enclosure. For example, going from 5 rails to 4 gives ceil(1.25) = 2 and
                // ceil(1.0) = 1. Because the counts differ, a user-chosen permutation is
                // recomputed.
                var currentEnclosuresRailCount = (int)Math.Ceiling (initialRailCount / ConstantMaximumRailsPerEnclosure);
                var computedEnclosuresRailCount = (int)Math.Ceiling(railsCount / ConstantMaximumRailsPerEnclosure);

                // GetFirstEnclosureOf must not return null on this path, because its property is
                // read without a check.
                if (GetFirstEnclosureOf(dbNode).IsMultiColumnEnclosureProduct)
                {
                    // Force the ECS to compute it's choices again if the current enclosure is a multi column product.
                    // In that case, the enclosure has probably been changed by the user.
                    // When a row is removed, the logical choices made by the enclosure algorithm may not necessarily be 
                    // adequate, and may be suggesting the same type of enclosure
                    if (!dbNode.IsUserChoiceMultiColumnConfiguraton)
                    {
                        EnclosureComputingService.ComputeDefaultEnclosurePermutation(currentProjectService.CurrentProjectModel);
                    }
                }
                else if (!(dbNode.EnclosuresRowsPermutation.IsUserChoice && currentEnclosuresRailCount == computedEnclosuresRailCount))
                {// nothing to do if rails are still distributed the same
                    EnclosureComputingService.ComputeDefaultEnclosurePermutation(projectModel);
                }
                return;
            }

            LabelingEnclosureModel labelingEnclosureModel = dbNode.LabelingEnclosureModel;
            if (railsCount != labelingEnclosureModel.RailCount)
            {
                LabelingEnclosureService.SetEnclosureWithBiggerRailCountAsync(labelingEnclosureModel, railsCount);
                UpdateRailsForLabelingEnclosure(dbNode);
            }
        }

        /// <summary>
        /// Sets the project labeling enclosure.
        /// </summary>
        /// <param name="enclosureModel">The enclosure model to set.</param>
        public async Task SetLabelingEnclosureAsync(ProjectDistributionBoardNode distributionBoardNode, LabelingEnclosureModel enclosureModel)
        {
            // A null node only stops the debugger here. Execution still carries on into
            // SetEnclosureAsync.
            if (Debugger.IsAttached && distributionBoardNode == null)
            {
                Debugger.Break();
            }
            await LabelingEnclosureService.SetEnclosureAsync(distributionBoardNode, enclosureModel).ConfigureAwait(false);

            if (enclosureModel != null)
            {
                // After the new enclosure is applied, the rails are rebuilt on the node held by
                // the project state service, not on the node passed in. The first rail is then
                // made the active one, so the current rail never points at a rail that was
                // removed.
                UpdateRailsForLabelingEnclosure(_projectStateService.DistributionBoardNode);
                
                _lazyCurrentProjectService.Value.CurrentRail = _lazyCurrentProjectService.Value.CurrentRails.FirstOrDefault();
            }
        }

        /// <summary>
        /// Try setting the enclosure with bigger module count.
        /// </summary>
        /// <param name="productsWidthInModules">The product width in modules.</param>
        /// <param name="isConfirmationDialogNeeded">Asks a dialog to the user if true, false otherwise.</param>
        /// <returns>True if the bigger enclosure has been set, false otherwise.</returns>
        public async Task<bool> TrySetEnclosureWithBiggerModuleCountAsync(decimal productsWidthInModules, bool isConfirmationDialogNeeded)
        {
            var distributionBoardNode = _projectStateService.DistributionBoardNode;
            var currentProjectService = _lazyCurrentProjectService.Value;
            // A meter board configuration fixes the rail width, so no enclosure change is
            // attempted.
            if (IsMeterBoardConfigurationCreated(distributionBoardNode)) return false;
            // With a communication box the rail width cannot grow, so the user is told about the
            // limit and nothing changes.
            if (currentProjectService.IsCommunicationBoxUsed)
            {
                await _userDialogs.AlertAsync(AppResources.CommunicationBoxScreenLabelRailsLimit).ConfigureAwait(false);
                return false;
            }

            if (HasEnclosureComputingService(distributionBoardNode))
            {
                // A null result means no enclosure in the current family range is wide enough. The
                // method then falls through and returns false without showing any dialog.
                var newEnclosure = GetBiggerEnclosure(productsWidthInModules);
                if (newEnclosure != null)
                {
                    //ECOSERV-1339: Confirmation is asked only when the system requires a bigger enclosure
                    bool result = true;
                    if (isConfirmationDialogNeeded)
                    {
                        result = await _userDialogs.ConfirmAsync(AppResources.DistributionBoardScreenMessageForBiggerRail, null, AppResources.GlobalYes, AppResources.GlobalNo).ConfigureAwait(false);
                    }

                    // Declining the dialog leaves the enclosure as it was and returns false.
                    if (result) 
                    {
                        EnclosureComputingService.ComputeDefaultEnclosurePermutation(currentProjectService.CurrentProjectModel, newEnclosure);
                        return true;
                    }
                }
            }
            else
            {
                // This path only goes ahead when the requested width fits within the maximum width
                // the labeling service reports. Wider requests return false.
                if (productsWidthInModules <= GetMaximumModulePerRailCount(distributionBoardNode))
                {
                    //ECOSERV-1339: Confirmation is asked only when the system requires a bigger enclosure
                    bool result = true;
                    if (isConfirmationDialogNeeded)
                    {
                        result = await _userDialogs.ConfirmAsync(AppResources.DistributionBoardScreenMessageForBiggerRail, null, AppResources.GlobalYes, AppResources.GlobalNo).ConfigureAwait(false);

                    }

                    if (result)
                    {
                        // Modules are refilled only when the labeling service actually switched
                        // the enclosure, and that outcome is returned to the caller.
                        var isSet = await LabelingEnclosureService.SetEnclosureWithBiggerModuleCountAsync(distributionBoardNode.LabelingEnclosureModel, productsWidthInModules).ConfigureAwait(false);
                        if (isSet)
                        {
                            UpdateModulesForLabelingEnclosure(distributionBoardNode);
                        }

                        return isSet;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Try setting the enclosure with bigger rail count by user choice, or by calling enclosure computing service.
        /// </summary>
        /// <param name="isConfirmationDialogNeeded">Asks a dialog to the user if true, false otherwise.</param>
        /// <param name="isReplacingProduct">Indicates that the user needs more rails to replace a product</param>
        /// <returns>True if the bigger enclosure has been set, false otherwise.</returns>
        public async Task<bool> TrySetEnclosureWithBiggerRailCountAsync(bool isConfirmationDialogNeeded, bool isReplacingProduct)
        {
            var distributionBoardNode = _projectStateService.DistributionBoardNode;
            var currentProjectService = _lazyCurrentProjectService.Value;
            if (IsMeterBoardConfigurationCreated(distributionBoardNode))
            {
                await _userDialogs.AlertAsync(isReplacingProduct ? AppResources.DistributionBoardScreenMessageForOutOfSpaceInMeterboardReplaceProduct : AppResources.DistributionBoardScreenMessageForOutOfSpaceInMeterboardAddProduct).ConfigureAwait(false);
                return false;
            }
            // While the current enclosure still has room for another rail, no enclosure change is
            // needed. With confirmation off this returns true straight away, which is what
            // AddNewRailAsync relies on.
            if (currentProjectService.DistributionRails.Count < GetMaximumRailCount(distributionBoardNode))
            {
                if (isConfirmationDialogNeeded)
                {
                    // The wording changes when rails exist below the active one, because the new
                    // rail is then inserted rather than appended.
                    var message = currentProjectService.DistributionRails.Any(item => item.Order > currentProjectService.CurrentRail.Order)
                        ? AppResources.DistributionBoardScreenMessageForAddNewRailBellow
                        : AppResources.DistributionBoardScreenMessageForNewRail;

                    return await _userDialogs.ConfirmAsync(message, null, AppResources.GlobalYes, AppResources.GlobalNo).ConfigureAwait(false);
                }

                return true;
            }

            // Once the maximum rail count is reached, a larger enclosure is offered. It is applied
            // only when a confirmation dialog is requested and the user accepts.
            if (HasEnclosureComputingService(distributionBoardNode))
            {
                var newEnclosure = EnclosureComputingService.GetEnclosureWithBiggerDistributionBoardMaximumRailCount(GetFirstEnclosureOf(distributionBoardNode));
                if (newEnclosure != null)
                {
                    // When confirmation is not needed, the larger enclosure is never applied. The
                    // code falls through to the limit alert and returns false.
                    if (isConfirmationDialogNeeded)
                    {
                        bool result = await _userDialogs.ConfirmAsync(
                            string.Format(
                                AppResources
                                    .DistributionBoardScreenIncompatibleRailsNumber,
                                GetEnclosureFamilyRangeName(distributionBoardNode)))
                            .ConfigureAwait(false);

                        if (result)
                        {
                            EnclosureComputingService.ComputeDefaultEnclosurePermutation(currentProjectService.CurrentProjectModel, newEnclosure);
                            return true;
                        }
                    }
                }
            }
            else
            {
                var newEnclosure = LabelingEnclosureService.GetEnclosureWithFamilyRangeWithBiggerRailCount(distributionBoardNode.LabelingEnclosureModel);
                if (newEnclosure != null)
                {
                    if (isConfirmationDialogNeeded)
                    {
                        bool result = await _userDialogs.ConfirmAsync(string.Format(AppResources.DistributionBoardScreenIncompatibleRailsNumber, GetEnclosureFamilyRangeName(distributionBoardNode))).ConfigureAwait(false);
                        if (result)
                        {
                            await LabelingEnclosureService.SetEnclosureAsync(distributionBoardNode, newEnclosure);
                            return true;
                        }
                    }
                }
            }
            // This alert is reached on every path that did not return true, including when the
            // user declines. The limit it shows is read again after any earlier attempt.
            await _userDialogs.AlertAsync(string.Format(AppResources.DistributionBoardScreenMaximumRailsLimit, GetMaximumRailCount(distributionBoardNode)), null, AppResources.GlobalOK).ConfigureAwait(false);

            return false;
        }

        /// <summary>
        /// Indicates if the next rail exists and is empty.
        /// </summary>
        /// <returns>True if the next rail exists and is empty, false otherwise.</returns>
        public bool IsNextRailEmpty()
        {
            var currentProjectService = _lazyCurrentProjectService.Value;
            var nextRailOrder = currentProjectService.CurrentRail.Order + 1;
            var nextRail = currentProjectService.CurrentRails.FirstOrDefault(rail => rail.Order == nextRailOrder);
            bool isRailEmpty = nextRail?.IsEmptyRail ?? false;
            // On a meter board, the field after the selected one stands in for a missing next
            // rail. That field counts only when its first rail is empty.
            if (IsMeterBoardConfigurationCreated(_projectStateService.DistributionBoardNode) && nextRail == null)
            {
                var projectModel = currentProjectService.CurrentProjectModel;
                var meterBoardConfigurationModel = projectModel.MeterBoardConfigurationModel;
                // When the selected field is not found, IndexOf returns -1 and the first field is
                // checked. Past the last field, ElementAtOrDefault gives null, so the result is
                // false.
                var nextField = meterBoardConfigurationModel.Fields.ElementAtOrDefault(meterBoardConfigurationModel.Fields.IndexOf(meterBoardConfigurationModel.SelectedFieldModel) + 1);
                if (nextField?.HasDistributionRails == true)
                {
                    if (nextField?.Rails?.FirstOrDefault()?.IsEmptyRail == true)
                    {
                        isRailEmpty = true;
                    }
                }
            }

            return isRailEmpty;
        }

        /// <summary>
        /// Selects next rail.
        /// </summary>
        /// <returns>True if the user has went to next rail, false otherwise.</returns>
        public async Task<bool> TrySelectNextRailAsync()
        {
            var currentProjectService = _lazyCurrentProjectService.Value;
            var nextRailOrder = currentProjectService.CurrentRail.Order + 1;
            var nextRail = currentProjectService.CurrentRails.FirstOrDefault(rail => rail.Order == nextRailOrder);

            // The meter board flag is worked out before the dialog so that the question names a
            // field rather than a rail.
            bool isMeterboard = nextRail == null && IsMeterBoardConfigurationCreated(_projectStateService.DistributionBoardNode);
            var result = await _userDialogs.ConfirmAsync(isMeterboard ? AppResources.DistributionBoardScreenMessageForAddNextField : AppResources.DistributionBoardScreenMessageForAddNextRailBellow, null, AppResources.GlobalYes, AppResources.GlobalNo).ConfigureAwait(false);
            if (result)
            {
                if (isMeterboard)
                {
                    var projectModel = currentProjectService.CurrentProjectModel;
                    var meterBoardConfigurationModel = projectModel.MeterBoardConfigurationModel;
                    var newSelectedField = meterBoardConfigurationModel.Fields.ElementAtOrDefault(meterBoardConfigurationModel.Fields.IndexOf(meterBoardConfigurationModel.SelectedFieldModel) + 1);
                    if (newSelectedField?.HasDistributionRails == true)
                    {
                        // The next field is selected only when its first rail is empty. Otherwise
                        // nextRail stays null and the method returns false, even though the user
                        // confirmed.
                        if (newSelectedField?.Rails?.FirstOrDefault()?.IsEmptyRail == true)
                        {
                            nextRail = newSelectedField.Rails.FirstOrDefault();
                            meterBoardConfigurationModel.SelectedFieldModel = newSelectedField;
                        }
                    }
                }

                if (nextRail == null) return false;
                currentProjectService.CurrentRail = nextRail;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Asks the user if it's okay for him to add a new rail in the act of adding a new rail, i.e. show a confirmation dialog.
        /// then creates a new rail for the current project.
        /// </summary>
        /// <param name="index">The order of the new rail to add after the active one.
        /// <para>
        /// -1 by default, which means this is the last rail of the list.
        /// </para>
        /// </param>
        /// <returns>The new distribution rail model.</returns>
        public async Task<DistributionRailModel> AddNewRailAsync(int index = -1)
        {
            _lazyAnalyticsService.Value.TrackEvent("Board", new Dictionary<string, string> { { "AddRail", string.Empty } });
            
            // Rails are never added to a meter board configuration from here.
            if (IsMeterBoardConfigurationCreated(_projectStateService.DistributionBoardNode)) return null;

            // Passing false for confirmation means this succeeds whenever the current enclosure
            // has room for one more rail. A bigger enclosure is never applied through this call.
            if (await TrySetEnclosureWithBiggerRailCountAsync(false, false).ConfigureAwait(false))
            {
                var projectModel = _lazyCurrentProjectService.Value.CurrentProjectModel;
                var emptyRail = _lazyRailModelFactory.Value.CreateInstance(_lazyDistributionRailFactory.Value.CreateNew());
                // Orders start at 1. An index of -1 appends after the last rail. Any other index
                // places the new rail right after the rail with that order. For example, index 2
                // gives order 3, inserted at position 2.
                emptyRail.Order = index == -1 ? projectModel.DistributionBoard.Rails.Count + 1 : index + 1;
                // the order of the current rail is increased so that the new rail replace the last order
                projectModel.DistributionBoard.AddRail(emptyRail, emptyRail.Order - 1, true);

                // Trunking coordinates depend on the rail layout, so they are regenerated before
                // the project is saved.
                _lazyProjectService.Value.GenerateHouseholdTrunkingCoordinates(_projectStateService.DistributionBoardNode);
                await _lazyProjectService.Value.SaveProjectAsync(projectModel.Project).ConfigureAwait(false);
                return emptyRail;
            }

            return null;
        }

        /// <summary>
        /// Gets the bigger width product enclosure.
        /// </summary>
        /// <param name="productsWidthInModules">The product width in modules</param>
        /// <returns>The bigger width product enclosure if found, null otherwise</returns>
        private IProduct GetBiggerEnclosure(decimal productsWidthInModules)
        {
            var enclosureFamilyRange = GetFirstEnclosureOf(_projectStateService.DistributionBoardNode).EnclosureFamilyRange;
            // This returns the first enclosure, in repository order, whose module-per-rail count
            // covers the requested width. It is not necessarily the smallest one that fits.
            return _lazyProductRepository.Value.GetListOfEnclosures(enclosureFamilyRange, null).FirstOrDefault(
                 enclosure => enclosure != null && EnclosureComputingService.GetModulePerRailCount(enclosure) >=
                              productsWidthInModules);
        }

        /// <summary>
        /// Aggregate the computed capacity of each enclosures for the computed project.
        /// (for each row of enclosure, a count of module available is determined).
        /// </summary>
        /// <returns>The aggreagated capacity of the computed project.</returns>
        private decimal GetCapacity(ProjectDistributionBoardNode distributionBoardNode)
        {
            if (IsMeterBoardConfigurationCreated(distributionBoardNode))
            {
                // On a meter board, capacity is the width of every product on its rails, empty
                // placeholders included. That placeholder width is what leaves spare room in the
                // reserve.
                return distributionBoardNode.GetRails()
                    .Sum(rail => rail.RailProductsGroups
                    .Select(product => product.GetProduct().NumberModule)
                    .Sum());
            }

            if (HasEnclosureComputingService(distributionBoardNode))
            {
                decimal result = decimal.Zero;
                foreach (var enclosure in GetComputedEnclosures(distributionBoardNode))
                {
                    // <Added in v4.2> Here, previously the ECS made a choice regarding the enclosure per rails that minimized the communication box width,
                    // ignoring that the maximum number of modules available regardless of communication box
                    // width, this new line makes us choose the width of the enclosure instead.
                    // This choice might have effect on the main enclosure size choice in the ECS.
                    Debug.Assert(enclosure != null, nameof(enclosure) + " != null");
                    // Each computed enclosure adds the modules it has available for the
                    // distribution board. The capacity is the sum over every enclosure row.
                    decimal widthInModulesOfTheRow = EnclosureComputingService.GetCountOfModuleAvailableForDistributionBoard(enclosure);
                    result += widthInModulesOfTheRow;
                }
                return result;
            }
            else
            {
                LabelingEnclosureModel enclosureModel = distributionBoardNode.LabelingEnclosureModel;
                // For example, a labeling enclosure with 3 rails of 12 modules gives a capacity of
                // 36.
                return enclosureModel.RailCount * enclosureModel.ModuleCount;
            }
        }

        /// <summary>
        /// Updates the distribution rails size, when the user changes the rail count in project settings page.
        /// </summary>
        private void UpdateRailsForLabelingEnclosure(ProjectDistributionBoardNode distributionBoardNode)
        {
            var currentRailsCount = _lazyCurrentProjectService.Value.CurrentBoard.Rails.Count;
            var board = _lazyCurrentProjectService.Value.CurrentBoard;
            // Missing rails are added at the end of the board. Extra rails are removed from the
            // end, so the rails that remain keep their order.
            if (currentRailsCount < distributionBoardNode.LabelingEnclosureModel.RailCount)
            {
                int missingRailCount = distributionBoardNode.LabelingEnclosureModel.RailCount - currentRailsCount;
                board.AddRailRange(GenerateEmptyDistributionRailModels(missingRailCount), -1, true);
            }
            else if (currentRailsCount - 1 >= distributionBoardNode.LabelingEnclosureModel.RailCount)
            {
                // Rails are removed from the highest index down, so the indexes still to be
                // visited do not shift as items are removed.
                for (int i = currentRailsCount - 1; i >= distributionBoardNode.LabelingEnclosureModel.RailCount; i--)
                {
                    DistributionRailModel distributionRail = _lazyCurrentProjectService.Value.CurrentBoard.Rails[i];
                    board.RemoveDistributionRail(distributionRail, false);
                }
            }

            // Rail widths are fitted to the module count after the rail count is settled, so newly
            // added rails get filled too.
            UpdateModulesForLabelingEnclosure(distributionBoardNode);
        }

        private DistributionRailModel[] GenerateEmptyDistributionRailModels(int count)
        {
            // A count of zero or less produces no rails.
            if (count <= 0) return Array.Empty<DistributionRailModel>();
            DistributionRailModel[] array = new DistributionRailModel[count];

            for (int i = 0; i < count; i++)
            {
                var distributionRail = _lazyRailModelFactory.Value.CreateInstance(_lazyDistributionRailFactory.Value.CreateNew());
                array[i] = distributionRail;
            }

            return array;
        }

        /// <summary>
        /// Updates the distribution rails first column product model, when the user increase the column count in project settings page.
        /// </summary>
        private void UpdateModulesForLabelingEnclosure(ProjectDistributionBoardNode distributionBoardNode)
        {
            foreach (var distributionRail in _lazyCurrentProjectService.Value.CurrentBoard.Rails)
            {
                // Each rail is fitted or filled with empty products up to the enclosure module
                // count, so every rail matches the enclosure width.
                distributionRail.FitOrFillRailWithEmptyProducts(distributionBoardNode.LabelingEnclosureModel.ModuleCount);
            }
        }

        /// <summary>
        /// Indicates whether the <see cref="ProjectDistributionBoardNode.MeterBoardConfiguration"/> is created or not.
        /// Needed because this EnclosureService is consumed by the distributionboard
        /// which can also be consumed by the MBE at the same time.
        /// </summary>
        /// <param name="distributionBoardNode">The distributionBoardNode from which to retrieve the MBC.</param>
        /// <returns>ALWAYS let <see cref="ProjectDistributionBoardNode.MeterBoardConfiguration"/> handle the projectModel,
        /// if there is no value, check the DB itself for the existing object.</returns>
        private bool IsMeterBoardConfigurationCreated(ProjectDistributionBoardNode distributionBoardNode)
        {
            // Every branch in this class checks for a meter board first, because the same node can
            // be in use by the meter board editor.
            return _projectBoardNodeService.CheckIsMeterBoardConfigurationCreated(distributionBoardNode);
        }
    }
}
