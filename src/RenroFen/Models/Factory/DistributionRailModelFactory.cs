/*
 * Creates a DistributionRailModel for each data-layer rail and passes it eight injected services
 * and factories. Unlike the communication box factory, it makes no null check, so a null rail
 * still reaches the model constructor. It forwards the product-groups-on-rail and
 * rail-product-group model factories to the model without calling them itself.
 */
using System.Collections.Generic;
using DataLayer.Portable.Installation;
using RenroFen.Services;

namespace RenroFen.Models.Factory
{
    public class DistributionRailModelFactory: IModelFactory<DistributionRailModel, IDistributionRail>
    {
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectService _projectService;
        private readonly IProjectStateService _projectStateService;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IRailProductGroupFactory _railProductGroupFactory;
        private readonly IModelFactory<ProductGroupsOnRailModel, List<IRailProductGroup>> _productGroupsOnRailModelFactory;
        private readonly IModelFactory<RailProductGroupModel, IRailProductGroup> _railProductGroupModelFactory;
        private readonly IEnclosureService _enclosureService;

        /// <summary>
        /// All dependencies are stored as given, with no null checks, and every rail model built by
        /// this factory instance shares them.
        /// </summary>
        public DistributionRailModelFactory(ICurrentProjectService currentProjectService,
            IProjectService projectService,
            IProjectStateService projectStateService,
            IMarketFeatureService marketFeatureService,
            IRailProductGroupFactory railProductGroupFactory,
            IModelFactory<ProductGroupsOnRailModel,List<IRailProductGroup>> productGroupsOnRailModelFactory,
            IModelFactory<RailProductGroupModel, IRailProductGroup> railProductGroupModelFactory,
            IEnclosureService enclosureService)
        {
            _currentProjectService = currentProjectService;
            _projectService = projectService;
            _projectStateService = projectStateService;
            _marketFeatureService = marketFeatureService;
            _railProductGroupFactory = railProductGroupFactory;
            _productGroupsOnRailModelFactory = productGroupsOnRailModelFactory;
            _railProductGroupModelFactory = railProductGroupModelFactory;
            _enclosureService = enclosureService;
        }

        /// <summary>
        /// Each call builds a fresh model with no caching, so two calls for the same rail give two
        /// separate models.
        /// </summary>
        public DistributionRailModel CreateInstance(IDistributionRail dataLayerInstance)
        {
            return new DistributionRailModel(dataLayerInstance, _currentProjectService, _projectService, _projectStateService, _marketFeatureService, _railProductGroupFactory, _productGroupsOnRailModelFactory, _railProductGroupModelFactory, _enclosureService);
        }
    }
}
