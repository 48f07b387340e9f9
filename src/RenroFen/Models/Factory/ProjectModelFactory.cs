/*
 * Builds a ProjectModel from a data-layer project and a distribution board node, then prepares the
 * model's distribution board before returning it. The constructor stores nineteen repositories,
 * services and child-model factories. CreateInstance passes them, in the ProjectModel
 * constructor's own order, together with the two inputs. After construction it calls
 * SetDefaultValuesOfDistributionBoardParamsAsync on the model's DistributionBoard and blocks until
 * that task ends, so the caller receives the model only after that call has completed. The
 * three-type-parameter IModelFactory form is used because this factory needs the board node as a
 * second input.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using RenroFen.Models.MeterBoard;
using RenroFen.Services;

namespace RenroFen.Models.Factory
{
    public class ProjectModelFactory : IModelFactory<ProjectModel, IProject, ProjectDistributionBoardNode>
    {
        private readonly IProjectRepository _projectRepository;
        private readonly IProductRepository _productRepository;
        private readonly IVisionCabinetProductRepository _visionCabinetProductRepository;
        private readonly IConsumerUnitProductRepository _consumerUnitProductRepository;
        private readonly IMainIncomingDeviceOptionRepository _mainIncomingDeviceOptionRepository;
        private readonly IModelFactory<DistributionBoardModel, IDistributionBoard> _distributionBoardModelFactory;
        private readonly IModelFactory<MeterBoardConfigurationModel, IMeterBoardConfiguration> _meterBoardConfigurationModelFactory;
        private readonly IModelFactory<CommunicationBoxModel, ICommunicationBox> _communicationBoxModelFactory;
        private readonly IModelFactory<MaterialModel, IMaterial> _materialModelFactory;
        private readonly IMaterialFactory _materialFactory;
        private readonly ILocalCatalogFactory _localCatalogFactory;
        private readonly ISurgeProtectionProductRepository _surgeProtectionProductRepository;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IMeterEnclosureProductRepository _meterEnclosureProductRepository;
        private readonly IMeterEnclosureKitProductRepository _meterEnclosureKitProductRepository;
        private readonly IMeterApplianceRepository _meterApplianceRepository;
        private readonly IEnergyManagementProductRepository _energyManagementProductRepository;
        private readonly IProjectStructureTreeService _projectStructureTreeService;
        private readonly IProjectRoomService _projectRoomService;

        /// <summary>
        /// All nineteen dependencies are kept as given, without null checks, and are shared by
        /// every ProjectModel this factory builds.
        /// </summary>
        public ProjectModelFactory(IProjectRepository projectRepository,
            IProductRepository productRepository,
            IVisionCabinetProductRepository visionCabinetProductRepository,
            IConsumerUnitProductRepository consumerUnitProductRepository,
            IMainIncomingDeviceOptionRepository mainIncomingDeviceOptionRepository,
            IModelFactory<DistributionBoardModel, IDistributionBoard> distributionBoardModelFactory,
            IModelFactory<MeterBoardConfigurationModel, IMeterBoardConfiguration> meterBoardConfigurationModelFactory,
            IModelFactory<CommunicationBoxModel, ICommunicationBox> communicationBoxModelFactory,
            ILocalCatalogFactory localCatalogFactory,
            IModelFactory<MaterialModel, IMaterial> materialModelFactory,
            IMaterialFactory materialFactory, 
            ISurgeProtectionProductRepository surgeProtectionProductRepository,
            IMarketFeatureService marketFeatureService,
            IMeterEnclosureProductRepository meterEnclosureProductRepository,
            IMeterEnclosureKitProductRepository meterEnclosureKitProductRepository,
            IMeterApplianceRepository meterApplianceRepository, 
            IEnergyManagementProductRepository energyManagementProductRepository,
            IProjectStructureTreeService projectStructureTreeService,
            IProjectRoomService projectRoomService)
        {
            _projectRepository = projectRepository;
            _productRepository = productRepository;
            _visionCabinetProductRepository = visionCabinetProductRepository;
            _consumerUnitProductRepository = consumerUnitProductRepository;
            _mainIncomingDeviceOptionRepository = mainIncomingDeviceOptionRepository;
            _distributionBoardModelFactory = distributionBoardModelFactory;
            _meterBoardConfigurationModelFactory = meterBoardConfigurationModelFactory;
            _communicationBoxModelFactory = communicationBoxModelFactory;
            _materialModelFactory = materialModelFactory;
            _materialFactory = materialFactory;
            _localCatalogFactory = localCatalogFactory;
            _surgeProtectionProductRepository = surgeProtectionProductRepository;
            _marketFeatureService = marketFeatureService;
            _meterEnclosureProductRepository = meterEnclosureProductRepository;
            _meterEnclosureKitProductRepository = meterEnclosureKitProductRepository;
            _meterApplianceRepository = meterApplianceRepository;
            _energyManagementProductRepository = energyManagementProductRepository;
            _projectStructureTreeService = projectStructureTreeService;
            _projectRoomService = projectRoomService;
        }

        /// <summary>
        /// Each call builds a fresh model and nothing is cached, so two calls with the same project
        /// give two separate models that share only the injected dependencies.
        /// </summary>
        public ProjectModel CreateInstance(IProject dataLayerInstance, ProjectDistributionBoardNode distributionBoardNode)
        {
            // The argument order follows the ProjectModel constructor, not this factory's
            // parameters: the product repository comes before the project repository, the local
            // catalog factory comes ahead of the board, meter board and communication box
            // factories, and the material factory precedes the material model factory.
            var providedModel = new ProjectModel(dataLayerInstance, 
                distributionBoardNode, 
                _productRepository,  
                _projectRepository, 
                _visionCabinetProductRepository,
                _consumerUnitProductRepository, 
                _mainIncomingDeviceOptionRepository,
                _localCatalogFactory,
                _distributionBoardModelFactory,
                _meterBoardConfigurationModelFactory,
                _communicationBoxModelFactory,
                _materialFactory,
                _materialModelFactory,
                _surgeProtectionProductRepository,
                _marketFeatureService,
                _meterEnclosureProductRepository,
                _meterEnclosureKitProductRepository,
                _meterApplianceRepository, 
                _energyManagementProductRepository,
                _projectStructureTreeService, 
                _projectRoomService);

            // The ProjectModel constructor must leave DistributionBoard set, or this line throws.
            // Wait() holds the calling thread until the asynchronous default-setting finishes, and
            // any exception from that task reaches the caller wrapped in an AggregateException.
            providedModel.DistributionBoard.SetDefaultValuesOfDistributionBoardParamsAsync().Wait();

            return providedModel;
        }
    }
}
