/*
 * Creates RailProductGroupModel instances from data-layer rail product groups. The constructor
 * stores twelve dependencies: repositories for vignettes, appliances, labeling templates and
 * composition electrical nodes; option, local image, enclosure, market feature, project state and
 * board node services; a text measure service; and the rail product model factory. CreateInstance
 * passes all of them, together with the data-layer group, into the model's constructor, so every
 * model built by one factory instance shares the same dependencies.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using RenroFen.Services;

namespace RenroFen.Models.Factory
{
    public class RailProductGroupModelFactory : IModelFactory<RailProductGroupModel, IRailProductGroup>
    {
        private readonly IVignetteRepository _vignetteRepository;
        private readonly ILabelingTemplateRepository _labelingTemplateRepository;
        private readonly IOptionService _optionService;
        private readonly ILocalImageService _localImageSerice;
        private readonly IEnclosureService _enclosureService;
        private readonly ISkiaTextMeasure _skiaTextMeasure;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly ICompositionElectricalNodeRepository _compositionElectricalNodeRepository;
        private readonly IProjectStateService _projectStateService;
        private readonly IProjectBoardNodeService _projectBoardNodeService;

        /// <summary>
        /// These two fields are not readonly, but within this class only the constructor assigns
        /// them, just as it does the readonly fields above.
        /// </summary>
        private IModelFactory<RailProductModel, IRailProduct> _railProductModelFactory;
        private IApplianceRepository _applianceRepository;

        public RailProductGroupModelFactory(IVignetteRepository vignetteRepository, 
            IModelFactory<RailProductModel, IRailProduct> railProductModelFactory, 
            IApplianceRepository applianceRepository,
            ICompositionElectricalNodeRepository compositionElectricalNodeRepository,
            ILabelingTemplateRepository labelingTemplateRepository,
            IMarketFeatureService marketFeatureService,
            IOptionService optionService,
            ILocalImageService localImageService,
            IEnclosureService enclosureService,
            IProjectStateService projectStateService,
            IProjectBoardNodeService projectBoardNodeService,
            ISkiaTextMeasure skiaTextMeasure)
        {
            _vignetteRepository = vignetteRepository;
            _labelingTemplateRepository = labelingTemplateRepository;
            _optionService = optionService;
            _localImageSerice = localImageService;
            _skiaTextMeasure = skiaTextMeasure;
            _railProductModelFactory = railProductModelFactory;
            _applianceRepository = applianceRepository;
            _compositionElectricalNodeRepository = compositionElectricalNodeRepository;
            _marketFeatureService = marketFeatureService;
            _enclosureService = enclosureService;
            _projectStateService = projectStateService;
            _projectBoardNodeService = projectBoardNodeService;
        }

        /// <summary>
        /// Makes no null check and does no caching, so each call wraps the given group, even a
        /// null, in a new model.
        /// </summary>
        public RailProductGroupModel CreateInstance(IRailProductGroup dataLayerInstance)
        {
            // Here labeling templates come before composition electrical nodes, the reverse of
            // this factory's constructor parameters, because the arguments follow the model
            // constructor's order.
            return new RailProductGroupModel(dataLayerInstance, _vignetteRepository, 
                _railProductModelFactory, _applianceRepository, 
                _labelingTemplateRepository, 
                _compositionElectricalNodeRepository, _marketFeatureService, _optionService, _localImageSerice, _enclosureService, _projectStateService, _projectBoardNodeService, _skiaTextMeasure);
        }
    }
}
