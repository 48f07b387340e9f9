/*
 * Creates CommunicationBoxModel instances from data-layer communication boxes. The constructor
 * stores thirteen services, repositories and child-model factories. CreateInstance then hands all
 * of them, together with the data-layer object, to the model's constructor, so every model built
 * by one factory shares the same dependency instances. The rail, product-group and material model
 * factories are passed on to the model and never called here. A null input yields null rather than
 * a model, so callers must handle a missing box.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using RenroFen.Services;

namespace RenroFen.Models.Factory
{
    public class CommunicationBoxModelFactory : IModelFactory<CommunicationBoxModel, ICommunicationBox>
    {
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectService _projectService;
        private readonly IProjectStateService _projectStateService;
        private readonly IProjectBoardNodeService _projectBoardNodeService;
        private readonly IDistributionRailFactory _distributionRailFactory;
        private readonly ICompositionRepository _compositionRepository;
        private readonly IRailProductGroupFactory _railProductGroupFactory;
        private readonly IModelFactory<RailProductGroupModel, IRailProductGroup> _productGroupModelFactory;
        private readonly IModelFactory<DistributionRailModel, IDistributionRail> _distributionRailModelFactory;
        private readonly IModelFactory<MaterialModel, IMaterial> _materialModelFactory;
        private readonly IProductRepository _productRepository;
        private readonly IAutomaticMarkingService _automaticMarkingService;
        private readonly IPositionCompositionRepository _positionCompositionRepository;

        /// <summary>
        /// No argument is null-checked; each is stored as given and later passed to every model
        /// this factory builds.
        /// </summary>
        public CommunicationBoxModelFactory(IProductRepository productRepository,
            ICurrentProjectService currentProjectService,
            IProjectService projectService,
            IProjectStateService projectStateService,
            IProjectBoardNodeService projectBoardNodeService,
            IDistributionRailFactory distributionRailFactory,
            ICompositionRepository compositionRepository,
            IRailProductGroupFactory railProductGroupFactory,
            IModelFactory<RailProductGroupModel, IRailProductGroup> productGroupModelFactory,
            IModelFactory<DistributionRailModel, IDistributionRail> distributionRailModelFactory,
            IModelFactory<MaterialModel, IMaterial> materialModelFactory, IAutomaticMarkingService automaticMarkingService,
            IPositionCompositionRepository positionCompositionRepository)
        {
            _currentProjectService = currentProjectService;
            _projectService = projectService;
            _projectStateService = projectStateService;
            _projectBoardNodeService = projectBoardNodeService;
            _distributionRailFactory = distributionRailFactory;
            _compositionRepository = compositionRepository;
            _railProductGroupFactory = railProductGroupFactory;
            _productGroupModelFactory = productGroupModelFactory;
            _productRepository = productRepository;
            _distributionRailModelFactory = distributionRailModelFactory;
            _materialModelFactory = materialModelFactory;
            _automaticMarkingService = automaticMarkingService;
            _positionCompositionRepository = positionCompositionRepository;
        }

        /// <summary>
        /// Returns null when dataLayerInstance is null, so no model ever wraps a missing box;
        /// otherwise it builds a new model on every call, with no caching.
        /// </summary>
        public CommunicationBoxModel CreateInstance(ICommunicationBox dataLayerInstance)
        {
            if (dataLayerInstance != null)
            {
                // The arguments follow the model constructor's parameter order, which is not the
                // order this factory's constructor takes them: the composition repository comes
                // second here, for example.
                return new CommunicationBoxModel(dataLayerInstance, _productRepository,
                    _compositionRepository, _currentProjectService,
                    _projectService, _projectStateService, _projectBoardNodeService, _distributionRailFactory,
                    _railProductGroupFactory, _productGroupModelFactory, _distributionRailModelFactory,
                    _materialModelFactory, _automaticMarkingService, _positionCompositionRepository);
            }

            return null;
        }
    }
}
