/*
 * Builds a new distribution board automatic calculation service on each call, choosing the
 * standard from the option service's DataPackageCulture string. The match is exact and
 * case-sensitive: "SE" gives the Swedish service, "DE" the German one, and any other value, null
 * included, gives the French one. Each branch passes the same fourteen dependencies in the same
 * order. Because the culture is read at call time and nothing is cached, a culture change takes
 * effect on the next CreateInstance call, and no calculation state carries over between calls.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using RenroFen.Models.Factory;
using RenroFen.Services.Implementation.AutomaticCalculation;

namespace RenroFen.Services.Factory
{
	public class DistributionBoardAutomaticCalculationServiceFactory : IDistributionBoardAutomaticCalculationServiceFactory
	{
		/// <summary>
		/// Injected dependencies held only so they can be handed to the services built in
		/// CreateInstance; the factory itself reads only the option service.
		/// </summary>
		private readonly IOptionService _optionsService;
		private readonly ICurrentProjectService _currentProjectService;
		private readonly IProjectService _projectService;
		private readonly IApplianceComputingServiceFactory _applianceComputingServiceFactory;
		private readonly IApplianceRepository _applianceRepository;
		private readonly ILocationRepository _locationRepository;
		private readonly IWiringAccessoriesItemRepository _wiringAccessoriesItemRepository;
		private readonly ILocationGroupLocationRepository _locationGroupLocationRepository;
		private readonly IRailProductGroupFactory _railProductGroupFactory;
		private readonly IModelFactory<Models.RailProductGroupModel, IRailProductGroup> _railProductGroupModelFactory;
		private readonly IAutomaticMarkingService _automaticMarkingService;
		private readonly IModelFactory<Models.DistributionRailModel, IDistributionRail> _distributionRailModelFactory;
		private readonly IDistributionRailFactory _distributionRailFactory;
		private readonly IEnclosureService _enclosureService;
		private readonly IProjectStateService _projectStateService;
		private readonly IProjectRoomService _projectRoomService;

		/// <summary>
		/// Stores every dependency as given, with no checks, so a null argument surfaces only when
		/// a built service uses it.
		/// </summary>
		public DistributionBoardAutomaticCalculationServiceFactory(IOptionService optionService, ICurrentProjectService currentProjectService, IProjectService projectService, IApplianceComputingServiceFactory applianceComputingServiceFactory, IApplianceRepository applianceRepository, ILocationRepository locationRepository, IWiringAccessoriesItemRepository wiringAccessoriesItemRepository, ILocationGroupLocationRepository locationGroupLocationRepository, IRailProductGroupFactory railProductGroupFactory, IModelFactory<Models.RailProductGroupModel, IRailProductGroup> railProductGroupModelFactory, IAutomaticMarkingService automaticMarkingService, IModelFactory<Models.DistributionRailModel, IDistributionRail> distributionRailModelFactory, IDistributionRailFactory distributionRailFactory, IEnclosureService enclosureService, IProjectStateService projectStateService, IProjectRoomService projectRoomService)
		{
			_optionsService = optionService;
			_currentProjectService = currentProjectService;
			_projectService = projectService;
			_applianceComputingServiceFactory = applianceComputingServiceFactory;
			_applianceRepository = applianceRepository;
			_locationRepository = locationRepository;
			_wiringAccessoriesItemRepository = wiringAccessoriesItemRepository;
			_locationGroupLocationRepository = locationGroupLocationRepository;
			_railProductGroupFactory = railProductGroupFactory;
			_railProductGroupModelFactory = railProductGroupModelFactory;
			_automaticMarkingService = automaticMarkingService;
			_distributionRailModelFactory = distributionRailModelFactory;
			_distributionRailFactory = distributionRailFactory;
			_enclosureService = enclosureService;
			_projectStateService = projectStateService;
			_projectRoomService = projectRoomService;
		}

		/// <summary>
		/// Returns a fresh instance each time; e.g. "de" or "de-DE" does not equal "DE" and so
		/// yields the French service.
		/// </summary>
		public IDistributionBoardAutomaticCalculationService CreateInstance()
		{
			switch (_optionsService.DataCultureInfo.DataPackageCulture)
			{
				// Argument order must match the service constructor: the option service goes fifth
				// here, not first as in this factory's constructor.
				case "SE":
					return new DistributionBoardAutomaticCalculationSwedishStandardService(
						_currentProjectService,
						_projectService,
						_applianceComputingServiceFactory,
						_applianceRepository,
						_optionsService,
						_locationRepository,
						_wiringAccessoriesItemRepository,
						_locationGroupLocationRepository,
						_railProductGroupFactory,
						_railProductGroupModelFactory,
						_automaticMarkingService,
						_enclosureService,
						_projectStateService,
						_projectRoomService);

				// Same arguments, in the same order, as the Swedish branch above.
				case "DE":
					return new DistributionBoardAutomaticCalculationGermanStandardService(
						_currentProjectService,
						_projectService,
						_applianceComputingServiceFactory,
						_applianceRepository,
						_optionsService,
						_locationRepository,
						_wiringAccessoriesItemRepository,
						_locationGroupLocationRepository,
						_railProductGroupFactory,
						_railProductGroupModelFactory,
						_automaticMarkingService,
						_enclosureService,
						_projectStateService,
						_projectRoomService);

				// The fallback for every unmatched code, so a new market without its own case
				// silently gets the French rules; add a case above to route it elsewhere.
				default:
					return new DistributionBoardAutomaticCalculationFrenchStandardService(
						_currentProjectService,
						_projectService,
						_applianceComputingServiceFactory,
						_applianceRepository,
						_optionsService,
						_locationRepository,
						_wiringAccessoriesItemRepository,
						_locationGroupLocationRepository,
						_railProductGroupFactory,
						_railProductGroupModelFactory,
						_automaticMarkingService,
						_enclosureService,
						_projectStateService,
						_projectRoomService);
			}
		}
	}
}
