/*
 * Provides a distribution board calculation service that overrides nothing. The constructor
 * forwards all fourteen dependencies to the base class, so every calculation step, flag and
 * per-room filter comes unchanged from the base implementation. Any behaviour specific to this
 * service would have to be added as an override here.
 */
using RenroFen.Models.Factory;
using RenroFen.Services.Factory;
using RenroFen.Services.Implementation;
using RenroFen.Services.Implementation.ApplianceComputing;
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using Newtonsoft.Json;

namespace RenroFen.Services.Implementation.AutomaticCalculation
{
    public class DistributionBoardAutomaticCalculationGermanStandardService : BaseDistributionBoardAutomaticCalculationService
    {
        /// <summary>
        /// Arguments are passed positionally, so their order here must stay the same as in the base
        /// constructor's parameter list.
        /// </summary>
        public DistributionBoardAutomaticCalculationGermanStandardService(ICurrentProjectService currentProjectService
            , IProjectService projectService
            , IApplianceComputingServiceFactory applianceComputingServiceFactory
            , IApplianceRepository applianceRepository
            , IOptionService optionService
            , ILocationRepository locationRepository
            , IWiringAccessoriesItemRepository wiringAccessoriesItemRepository
            , ILocationGroupLocationRepository locationGroupLocationRepository, IRailProductGroupFactory railProductGroupFactory
            , IModelFactory<Models.RailProductGroupModel, IRailProductGroup> railProductGroupModelFactory
            , IAutomaticMarkingService automaticMarkingService
            , IEnclosureService enclosureService
            , IProjectStateService projectStateService
            , IProjectRoomService projectRoomService) : base(currentProjectService
                    , projectService
                    , applianceComputingServiceFactory
                    , applianceRepository
                    , optionService
                    , locationRepository
                    , wiringAccessoriesItemRepository
                    , locationGroupLocationRepository
                    , railProductGroupFactory
                    , railProductGroupModelFactory
                    , automaticMarkingService
                    , enclosureService
                    , projectStateService
                    , projectRoomService)
        {
        }


    }
}
