/*
 * Adjusts the base distribution board calculation in two places: which wiring accessories of a
 * room are counted, and how many sockets each appliance covers. Keyed sockets are paired off
 * against plain sockets of the matching kind and dropped from the list. The number of sockets per
 * appliance is fixed at eight.
 */
using RenroFen.Models.Factory;
using RenroFen.Services.Factory;
using RenroFen.Services.Implementation;
using RenroFen.Services.Implementation.ApplianceComputing;
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Installation.WiringAccessoriesItems;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using IWiringAccessoriesItem = DataLayer.Portable.Installation.WiringAccessoriesItems.IWiringAccessoriesItem;

namespace RenroFen.Services.Implementation.AutomaticCalculation
{
    public class DistributionBoardAutomaticCalculationSwedishStandardService : BaseDistributionBoardAutomaticCalculationService
    {
        /// <summary>
        /// Returned unchanged by GetSocketNumberPerAppliance, whatever the room or project.
        /// </summary>
        private const double ConstantNumberSocket = 8d;

        public DistributionBoardAutomaticCalculationSwedishStandardService(ICurrentProjectService currentProjectService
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
        /// <summary>
        /// Builds a fresh list on each call, and the room's own collection is not modified.
        /// </summary>
        protected override IEnumerable<IWiringAccessoriesItem> GetWiringAccessoriesItemsForRoom(IRoom room)
        {
            var wiringAccessoriesItemList = new List<IWiringAccessoriesItem>();
            // Both counts are taken before the loop, so they set how many keyed items can be
            // absorbed, whatever order the items are in.
            var socketNumber = room.WiringAccessoriesItems.Count(w => w.WiringAccessoriesItem != null && w.WiringAccessoriesItem.RoomApplianceType == RoomApplianceType.socket_base);
            var gangedSocketNumber = room.WiringAccessoriesItems.Count(w => w.WiringAccessoriesItem != null && w.WiringAccessoriesItem.RoomApplianceType == RoomApplianceType.socket_ganged);

            var socketForSocketKeyNumber = 0;
            var socketForSocketGangedNumber = 0;
            // Worked example: 2 socket_base, 3 socket_key and 1 socket_ganged give 2 socket_key
            // skipped and 1 kept. The result holds 2 base, 1 key and 1 ganged items.
            foreach (var wiringAccessoriesItem in room.WiringAccessoriesItems)
            {
                // Entries whose inner item is null are dropped entirely, and they were not counted
                // above either.
                if (wiringAccessoriesItem.WiringAccessoriesItem != null)
                {
                    // Each plain socket absorbs at most one keyed socket. Once the counter reaches
                    // socketNumber, further keyed sockets fall through and are kept.
                    if (wiringAccessoriesItem.WiringAccessoriesItem.RoomApplianceType == RoomApplianceType.socket_key && socketForSocketKeyNumber < socketNumber)
                    {
                        socketForSocketKeyNumber++;
                    }
                    else if (wiringAccessoriesItem.WiringAccessoriesItem.RoomApplianceType == RoomApplianceType.socket_key_ganged && socketForSocketGangedNumber < gangedSocketNumber)
                    {
                        socketForSocketGangedNumber++;
                    }
                    else
                    {
                        // Plain and ganged sockets themselves always land here, as do all other
                        // types and any keyed sockets left unpaired.
                        wiringAccessoriesItemList.Add(wiringAccessoriesItem);
                    }
                }
            }

            return wiringAccessoriesItemList;
        }

        /// <summary>
        /// Replaces the base value with the constant 8.
        /// </summary>
        protected override double GetSocketNumberPerAppliance()
        {
            return ConstantNumberSocket;
        }
    }
}
