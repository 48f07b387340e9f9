/*
 * Wraps construction of DistributionBoardModel behind IModelFactory so a caller only supplies the
 * data layer board. The constructor captures the repositories, services and a rail model factory
 * once. Every CreateInstance call then forwards those same shared instances together with the
 * given board. As a result, all board models built by one factory instance share one set of
 * dependencies.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using RenroFen.Services;

namespace RenroFen.Models.Factory
{
    /// <summary>
    /// Builds DistributionBoardModel instances with the repositories for power sources, cables,
    /// surge protection and incoming devices.
    /// </summary>
    public class DistributionBoardModelFactory : IModelFactory<DistributionBoardModel, IDistributionBoard>
    {
        private readonly ICableRepository _cableRepository;
        private readonly IEnclosureService _enclosureService;
        private readonly IPowerSourceRepository _powerSourceRepository;
        private readonly IProductRepository _productRepository;
        private readonly IMarketFeatureService _marketFeatureService;
        /// <summary>
        /// The rail factory is kept as the IModelFactory abstraction, so whichever implementation
        /// is injected here is exactly the one handed on to each DistributionBoardModel.
        /// </summary>
        private readonly IModelFactory<DistributionRailModel, IDistributionRail> _distributionRailModelFactory;
        private readonly ISurgeProtectionProductRepository _surgeProtectionProductRepository;
        private readonly IMainIncomingDeviceOptionRepository _mainIncomingDeviceOptionRepository;
        private readonly IProjectStateService _projectStateService;
        private readonly IProjectBoardNodeService _projectBoardNodeService;

        /// <summary>
        /// Receives eleven dependencies but stores ten; currentProjectService is not assigned to
        /// any field, and no null checks are made, so a null argument surfaces only inside the
        /// model.
        /// </summary>
        public DistributionBoardModelFactory(IProductRepository productRepository,
            IPowerSourceRepository powerSourceRepository,
            ICableRepository cableRepository,
            ICurrentProjectService currentProjectService,
            IEnclosureService enclosureService,
            IModelFactory<DistributionRailModel, IDistributionRail> distributionRailModelFactory,
            ISurgeProtectionProductRepository surgeProtectionProductRepository,
            IMainIncomingDeviceOptionRepository mainIncomingDeviceOptionRepository,
            IMarketFeatureService marketFeatureService, IProjectStateService projectStateService,
            IProjectBoardNodeService projectBoardNodeService)
        {
            _cableRepository = cableRepository;
            _enclosureService = enclosureService;
            _powerSourceRepository = powerSourceRepository;
            _productRepository = productRepository;
            _distributionRailModelFactory = distributionRailModelFactory;
            _surgeProtectionProductRepository = surgeProtectionProductRepository;
            _mainIncomingDeviceOptionRepository = mainIncomingDeviceOptionRepository;
            _marketFeatureService = marketFeatureService;
            _projectStateService = projectStateService;
            _projectBoardNodeService = projectBoardNodeService;
        }

        /// <summary>
        /// No null check here: the data layer board is passed straight to the model constructor.
        /// </summary>
        public DistributionBoardModel CreateInstance(IDistributionBoard dataLayerInstance)
        {
            // Arguments are positional, so this order must keep matching the
            // DistributionBoardModel constructor. The repository comes first, then the power
            // source and cable repositories, the enclosure service and the rail factory. The
            // remaining services follow in the order shown.
            return new DistributionBoardModel(dataLayerInstance, _productRepository, _powerSourceRepository, _cableRepository,
                _enclosureService, _distributionRailModelFactory,
                _surgeProtectionProductRepository, _mainIncomingDeviceOptionRepository, _marketFeatureService, _projectStateService,
                _projectBoardNodeService);
        }
    }
}
