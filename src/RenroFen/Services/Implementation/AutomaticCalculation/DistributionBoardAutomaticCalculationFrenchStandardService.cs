/*
 * Provides a distribution board calculation service that keeps all of the base calculation and
 * changes a single setting. The constructor hands every dependency straight to the base class
 * without using any of them itself. The only override sets the kitchen socket-circuit flag to true
 * for every project, so each calculation that reads the flag sees the same value.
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
    public class DistributionBoardAutomaticCalculationFrenchStandardService : BaseDistributionBoardAutomaticCalculationService
    {
        /// <summary>
        /// Arguments are passed positionally, so their order here must stay the same as in the base
        /// constructor's parameter list.
        /// </summary>
        public DistributionBoardAutomaticCalculationFrenchStandardService(ICurrentProjectService currentProjectService
            , IProjectService projectService
            , IApplianceComputingServiceFactory applianceComputingServiceFactory
            , IApplianceRepository applianceRepository
            , IOptionService optionService
            , ILocationRepository locationRepository
            , IWiringAccessoriesItemRepository wiringAccessoriesItemRepository
            , ILocationGroupLocationRepository locationGroupLocationRepository
            , IRailProductGroupFactory railProductGroupFactory
            , IModelFactory<Models.RailProductGroupModel, IRailProductGroup> railProductGroupModelFactory
            , IAutomaticMarkingService automaticMarkingService
            , IEnclosureService enclosureService
            , IProjectStateService projectStateService
            , IProjectRoomService projectRoomService
            ) : base(currentProjectService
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

        /// <summary>
        /// The value is a constant rather than read from the project or its options, so it cannot
        /// be switched off per project.
        /// </summary>
        protected override bool IsAtLeastOneSocketCircuitInKitchenRequired => true;
    }
}
