/*
 * Turns the wiring accessories placed in a project's rooms into a list of appliance entries, hands
 * that list to the appliance computing service, then places latching relays and modular dimmers on
 * rails and saves the project. Each run rebuilds a flat list of calculation items from the rooms,
 * with one item per lighting point or spot. A fixed sequence of rules reads that list by circuit
 * protection type and appends appliance entries to a second shared list. Sockets and lighting are
 * counted into circuits of a set size, and each circuit's room names are joined into its location
 * text. Heating is summed and divided by a default power, and heat pumps or charging stations
 * already on the meter board are skipped.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Installation.WiringAccessoriesItems;
using DataLayer.Storage.Installation.WiringAccessoriesItems;
using RenroFen.Models;
using RenroFen.Models.Factory;
using RenroFen.Services.Factory;
using RenroFen.ViewModels.Items;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace RenroFen.Services.Implementation.AutomaticCalculation
{
    /// <summary>
    /// Base set of calculation rules; subclasses can change which room items are read, how many
    /// sockets share a circuit, whether a kitchen always gets its own socket circuit, and the whole
    /// run, through the virtual members.
    /// </summary>
    public class BaseDistributionBoardAutomaticCalculationService : IDistributionBoardAutomaticCalculationService
    {
        /// <summary>
        /// Default power of one convector appliance; the summed convector power is divided by it
        /// and rounded up to get the appliance quantity.
        /// </summary>
        private const int ConstantDefaultPowerConvector = 3500;
        /// <summary>
        /// Default power of one underfloor heating appliance, used the same way as the convector
        /// value.
        /// </summary>
        private const int ConstantDefaultPowerUnderfloorHeating = 1700;
        /// <summary>
        /// Quantity given to every appliance entry except the heating ones, whose quantity is
        /// computed.
        /// </summary>
        private const int ConstantDefaultApplianceQuantity = 1;
        /// <summary>
        /// Separator placed between room names when a circuit's rooms are joined into one location
        /// string.
        /// </summary>
        private const string ConstantSpaceBetweenLocations = " ";
        /// <summary>
        /// Location strings longer than this are cut to their first 50 characters by
        /// LimitLocationSize.
        /// </summary>
        private const int ConstantLocationcharactersLimit = 50;
        private const int ConstantLocationStartIndex = 0;
        /// <summary>
        /// Sockets per circuit for the 2.5 cable type; the 1.5 value on the next line is used for
        /// any other cable type.
        /// </summary>
        private const double ConstantNumberSocketCableSize25 = 12;
        private const double ConstantNumberSocketCableSize15 = 8;
        /// <summary>
        /// Kitchen sockets per circuit, and also how many kitchen sockets the kitchen-first pass of
        /// the socket rule takes from each location group.
        /// </summary>
        private const double ConstantNumberSocketKitchen = 6;
        /// <summary>
        /// Lighting elements per lighting circuit, where each lighting point, spot or linked light
        /// control counts as one element.
        /// </summary>
        private const double ConstantNumberLighting = 8;

        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectService _projectService;

        private readonly IApplianceComputingService _applianceComputingService;
        private readonly IApplianceRepository _applianceRepository;
        private readonly IOptionService _optionsService;
        private readonly ILocationRepository _locationRepository;
        private readonly IWiringAccessoriesItemRepository _wiringAccessoriesItemRepository;
        private readonly ILocationGroupLocationRepository _locationGroupLocationRepository;
        private readonly IRailProductGroupFactory _railProductGroupFactory;
        private readonly IModelFactory<RailProductGroupModel, IRailProductGroup> _railProductGroupModelFactory;
        private readonly IAutomaticMarkingService _automaticMarkingService;
        private readonly IEnclosureService _enclosureService;
        private readonly IProjectStateService _projectStateService;
        private readonly IProjectRoomService _projectRoomService;

        /// <summary>
        /// Flat list rebuilt on each run by InitializeWiringAccessoriesItems and read by every rule
        /// through the Get filters; the shutter and climatisation rules clear Room on one of its
        /// items, and that change stays for the rest of the run.
        /// </summary>
        private List<DistributionBoardCalculationItem> _distributionBoardCalculationItems;

        /// <summary>
        /// Appliance entries collected by AddApplianceAsync during a run and passed as a whole to
        /// the appliance computing service; reset at the start of each run.
        /// </summary>
        private IList<ApplianceComputingItemViewModel> _applianceComputingItemViewModels;

        /// <summary>
        /// When true, kitchen sockets form their own circuit even if fewer than six exist and other
        /// rooms in the same location group have sockets.
        /// </summary>
        protected virtual bool IsAtLeastOneSocketCircuitInKitchenRequired => false;

        public BaseDistributionBoardAutomaticCalculationService(ICurrentProjectService currentProjectService, IProjectService projectService, IApplianceComputingServiceFactory applianceComputingServiceFactory, IApplianceRepository applianceRepository, IOptionService optionService, ILocationRepository locationRepository, IWiringAccessoriesItemRepository wiringAccessoriesItemRepository, ILocationGroupLocationRepository locationGroupLocationRepository, IRailProductGroupFactory railProductGroupFactory, IModelFactory<RailProductGroupModel, IRailProductGroup> railProductGroupModelFactory, IAutomaticMarkingService automaticMarkingService, IEnclosureService enclosureService, IProjectStateService projectStateService, IProjectRoomService projectRoomService)
        {
            _currentProjectService = currentProjectService;
            _projectService = projectService;
            _applianceRepository = applianceRepository;
            // One appliance computing service is created here and reused by every run and by the
            // latching relay step.
            _applianceComputingService = applianceComputingServiceFactory.CreateInstance();
            _optionsService = optionService;
            _locationRepository = locationRepository;
            _wiringAccessoriesItemRepository = wiringAccessoriesItemRepository;
            _locationGroupLocationRepository = locationGroupLocationRepository;
            _railProductGroupFactory = railProductGroupFactory;
            _railProductGroupModelFactory = railProductGroupModelFactory;
            _automaticMarkingService = automaticMarkingService;
            _enclosureService = enclosureService;
            _projectStateService = projectStateService;
            _projectRoomService = projectRoomService;
            _distributionBoardCalculationItems = new List<DistributionBoardCalculationItem>();
            // Gives the appliance list a value before any run;
            // ComputeDistributionBoardProductsAsync resets it again at the start of each run.
            InitializeAppliances();
        }

        /// <summary>
        /// Returns true when there are no rooms or when everything succeeded, and false only when
        /// product computation fails. In that case the latching relay step and the save are
        /// skipped.
        /// </summary>
        public virtual async Task<bool> ComputeDistributionBoardProductsAsync()
        {
            // With no room collection nothing is computed or saved, yet the call still reports
            // success.
            if (_projectRoomService.GetRooms(_projectStateService.Project) == null)
            {
                return true;
            }

            // Both lists are rebuilt from scratch so that entries from an earlier run are not
            // counted twice.
            InitializeAppliances();
            InitializeWiringAccessoriesItems();

            // Every rule must finish before the product computation, because that step receives
            // the appliance list once as it stands.
            await GenerateAppliancesAsync().ConfigureAwait(false);
            if (!await _applianceComputingService.ComputeProductsAsync(_applianceComputingItemViewModels).ConfigureAwait(false))
            {
                return false;
            }

            // Runs after product computation, so its search for rails holding indoor lighting
            // groups sees the board as that step left it. It also adds entries to the appliance
            // list, which is not computed again.
            await AddLatchingRelayAndModularDimmerAsync().ConfigureAwait(false);
            await _projectService.SaveProjectAsync(_projectStateService.Project).ConfigureAwait(false);
            return true;
        }

        /// <summary>
        /// Base filter keeps only room items whose catalog item is loaded; an override may also
        /// pass items without one, which GetWiringAccessoriesItem then looks up by id.
        /// </summary>
        protected virtual IEnumerable<DataLayer.Portable.Installation.WiringAccessoriesItems.IWiringAccessoriesItem> GetWiringAccessoriesItemsForRoom(IRoom room)
        {
            return room.WiringAccessoriesItems.Where(w => w.WiringAccessoriesItem != null);
        }

        /// <summary>
        /// Example: the 2.5 cable type gives 12 sockets per circuit, while any other type gives 8.
        /// </summary>
        protected virtual double GetSocketNumberPerAppliance()
        {
            if (_optionsService.CableType == CableType.CABLE_TYPE_25) return ConstantNumberSocketCableSize25;
            return ConstantNumberSocketCableSize15;
        }

        /// <summary>
        /// Builds the calculation items for all rooms. Non-lighting items map one to one. Lighting
        /// and outdoor lighting area items are expanded per point and spot, plus one entry for a
        /// linked light control.
        /// </summary>
        private void InitializeWiringAccessoriesItems()
        {
            _distributionBoardCalculationItems = new List<DistributionBoardCalculationItem>();
            foreach (var room in _projectRoomService.GetRooms(_projectStateService.Project))
            {
                // Only specialized circuit items carry a forced appliance label and caliber; all
                // others get an empty label and caliber 0.
                var items = GetWiringAccessoriesItemsForRoom(room).Select(wiringAccessoriesItem => new DistributionBoardCalculationItem
                {
                    WiringAccessoriesItem = GetWiringAccessoriesItem(wiringAccessoriesItem),
                    Room = room,
                    ApplianceLabel = wiringAccessoriesItem is SpecializedCircuitWiringAccessoriesItem ? ((SpecializedCircuitWiringAccessoriesItem)wiringAccessoriesItem).ApplianceLabel : string.Empty,
                    Caliber = wiringAccessoriesItem is SpecializedCircuitWiringAccessoriesItem ? ((SpecializedCircuitWiringAccessoriesItem)wiringAccessoriesItem).Caliber : 0
                }).ToList();

                if (items.Any())
                {
                    // Lighting items are excluded here because they are added in expanded form
                    // below; lighting items that are not lighting area items are therefore not
                    // added at all.
                    _distributionBoardCalculationItems.AddRange(items.Where(dbci => dbci.WiringAccessoriesItem.CircuitProtectionType != WiringAccessoriesItemCircuitProtectionType.Lighting
                                                                                    && dbci.WiringAccessoriesItem.CircuitProtectionType != WiringAccessoriesItemCircuitProtectionType.OutdoorLighting));
                }

                // Read from the room's full item list rather than
                // GetWiringAccessoriesItemsForRoom, so an override does not filter lighting; items
                // without a loaded catalog item fail the type test through the null-conditional
                // and are dropped.
                var lightingWiringAccessoriesItems = room.WiringAccessoriesItems.Where(w => w.WiringAccessoriesItem?.CircuitProtectionType == WiringAccessoriesItemCircuitProtectionType.Lighting
                                                                                            || w.WiringAccessoriesItem?.CircuitProtectionType == WiringAccessoriesItemCircuitProtectionType.OutdoorLighting)
                                                                               .OfType<ILightingAreaWiringAccessoriesItem>()
                                                                               .ToList();
                foreach (var lightingWiringAccessoriesItem in lightingWiringAccessoriesItems)
                {
                    // Each point and each spot becomes its own entry so lighting circuits count
                    // them one by one. Example: 3 points and 2 spots add 5 entries with the same
                    // catalog item and room.
                    for (int i = 0; i < lightingWiringAccessoriesItem.LightingPointCount + lightingWiringAccessoriesItem.LightingSpotCount; i++)
                    {
                        _distributionBoardCalculationItems.Add(new DistributionBoardCalculationItem
                        {
                            WiringAccessoriesItem = lightingWiringAccessoriesItem.WiringAccessoriesItem,
                            Room = room
                        });
                    }

                    // An id of 0 means no light control is linked. Otherwise the control is
                    // fetched by id and counted as one more element of the room.
                    if (lightingWiringAccessoriesItem.IdLightControlWiringAccessoriesItem != 0)
                    {
                        _distributionBoardCalculationItems.Add(new DistributionBoardCalculationItem
                        {
                            WiringAccessoriesItem = _wiringAccessoriesItemRepository.FindById(lightingWiringAccessoriesItem.IdLightControlWiringAccessoriesItem),
                            Room = room
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Prefers the catalog item already loaded on the room item and falls back to a repository
        /// lookup by its id.
        /// </summary>
        private DataLayer.Portable.Catalog.IWiringAccessoriesItem GetWiringAccessoriesItem(DataLayer.Portable.Installation.WiringAccessoriesItems.IWiringAccessoriesItem item)
        {
            if (item.WiringAccessoriesItem == null)
            {
                return _wiringAccessoriesItemRepository.FindById(item.IdWiringAccessoriesItem);
            }

            return item.WiringAccessoriesItem;
        }

        /// <summary>
        /// Replaces the list instead of clearing it, so a list handed out earlier is not emptied.
        /// </summary>
        private void InitializeAppliances()
        {
            _applianceComputingItemViewModels = new List<ApplianceComputingItemViewModel>();
        }

        /// <summary>
        /// The sequence fixes the order in which appliance entries are appended to the list sent to
        /// product computation.
        /// </summary>
        private async Task GenerateAppliancesAsync()
        {
            await ComputeDedicatedCircuitRuleAsync().ConfigureAwait(false);
            await ComputeSpecializedCircuitRuleAsync().ConfigureAwait(false);
            await ComputeSocketCircuitRuleAsync().ConfigureAwait(false);
            await ComputeOutdoorSocketCircuitRuleAsync().ConfigureAwait(false);
            await ComputeLightingCircuitRuleAsync().ConfigureAwait(false);
            await ComputeOutdoorLightingCircuitRuleAsync().ConfigureAwait(false);
            await ComputeShutterCircuitRuleAsync().ConfigureAwait(false);
            await ComputeClimatisationRuleAsync().ConfigureAwait(false);
            await ComputeConvectorHeatingRuleAsync().ConfigureAwait(false);
            await ComputeUnderFloorHeatingRuleAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Underfloor heating is summed across all rooms and turned into one appliance entry whose
        /// quantity covers the total.
        /// </summary>
        private async Task ComputeUnderFloorHeatingRuleAsync()
        {
            IEnumerable<IHeatingWiringAccessoriesItem> underFloorHeatingWiringAccessoriesItem = GetUnderFloorHeatingWiringAccessoriesItems();
            if (underFloorHeatingWiringAccessoriesItem.Any())
            {
                await ComputeHeatingRuleAsync(underFloorHeatingWiringAccessoriesItem, ConstantDefaultPowerUnderfloorHeating).ConfigureAwait(false);
            }
        }

        private async Task ComputeConvectorHeatingRuleAsync()
        {
            IEnumerable<IHeatingWiringAccessoriesItem> convectorWiringAccessoriesItems = GetConvectorWiringAccessoriesItems();
            if (convectorWiringAccessoriesItems.Any())
            {
                await ComputeHeatingRuleAsync(convectorWiringAccessoriesItems, ConstantDefaultPowerConvector).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Sums the power of the given heating items and adds a single appliance entry with
        /// quantity ceil(total / defaultPower). A total of zero adds nothing.
        /// </summary>
        private async Task ComputeHeatingRuleAsync(IEnumerable<IHeatingWiringAccessoriesItem> heatingWiringAccessoriesItems, int defaultPower)
        {
            // The items come straight from the rooms, not from the calculation list, so they are
            // not limited by GetWiringAccessoriesItemsForRoom.
            var totalPower = heatingWiringAccessoriesItems.Sum(heatingWiringAccessoriesItem => heatingWiringAccessoriesItem.Power);
            if (totalPower == 0)
            {
                return;
            }

            // Example: convectors of 2000, 2000 and 1500 give 5500 / 3500 = 1.57, rounded up to 2.
            // Underfloor 3400 / 1700 gives exactly 2, and 3401 gives 3.
            var quantity = (int)Math.Ceiling((double)totalPower / defaultPower);
            // The appliance comes from the first item whose catalog item names one; if none does,
            // no entry is added even when power is present.
            DataLayer.Portable.Catalog.IWiringAccessoriesItem wiringAccessorySource = heatingWiringAccessoriesItems
                .FirstOrDefault(heatingWiringAccessoriesItem => heatingWiringAccessoriesItem.WiringAccessoriesItem.IdAppliance.HasValue)?
                .WiringAccessoriesItem;
            if (wiringAccessorySource != null)
            {
                // The new calculation item has no room, so the entry's location is empty and the
                // power of all rooms is covered by this one entry.
                await AddApplianceAsync(new DistributionBoardCalculationItem
                {
                    WiringAccessoriesItem = wiringAccessorySource
                }, quantity).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// All shutters in the project, across every room, share one appliance entry of quantity 1
        /// taken from the first shutter item that has an appliance.
        /// </summary>
        private async Task ComputeShutterCircuitRuleAsync()
        {
            // The filtered list is materialized so both FirstOrDefault calls below return the same
            // item whose Room is cleared.
            IEnumerable<DistributionBoardCalculationItem> shutterDistributionBoardCalculationItems = GetShutterWiringAccessoriesItems()?.Where(d => d.WiringAccessoriesItem.IdAppliance.HasValue).ToList();
            if (shutterDistributionBoardCalculationItems != null && shutterDistributionBoardCalculationItems.Any())
            {
                DistributionBoardCalculationItem shutterDbci = shutterDistributionBoardCalculationItems.FirstOrDefault();
                if (shutterDbci != null)
                {
                    // Clearing Room makes AddApplianceAsync leave the location empty, since this
                    // entry stands for every room.
                    shutterDbci.Room = null;
                    await AddApplianceAsync(shutterDistributionBoardCalculationItems.FirstOrDefault(),
                        ConstantDefaultApplianceQuantity).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Works like the shutter rule: conditioners across the project share one appliance entry
        /// of quantity 1 with an empty location.
        /// </summary>
        private async Task ComputeClimatisationRuleAsync()
        {
            // Left as a deferred query; clearing Room does not change the appliance filter, so the
            // second FirstOrDefault still returns the item just changed.
            IEnumerable<DistributionBoardCalculationItem> climatisationDistributionBoardCalculationItems = GetClimatisationWiringAccessoriesItems()?.Where(d => d.WiringAccessoriesItem.IdAppliance.HasValue);
            if (climatisationDistributionBoardCalculationItems != null && climatisationDistributionBoardCalculationItems.Any())
            {
                DistributionBoardCalculationItem climatisationDbci = climatisationDistributionBoardCalculationItems.FirstOrDefault();
                if (climatisationDbci != null)
                {
                    climatisationDbci.Room = null;
                    await AddApplianceAsync(climatisationDistributionBoardCalculationItems.FirstOrDefault(),
                        ConstantDefaultApplianceQuantity).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Cuts text longer than 50 characters to the first 50. Example: a 60-character joined
        /// location keeps only its first 50 characters.
        /// </summary>
        private string LimitLocationSize(string location)
        {
            if (location.Length > ConstantLocationcharactersLimit)
            {
                return location.Substring(ConstantLocationStartIndex, ConstantLocationcharactersLimit);
            }

            return location;
        }

        /// <summary>
        /// One appliance entry per dedicated circuit item with an appliance, located in that item's
        /// room.
        /// </summary>
        private async Task ComputeDedicatedCircuitRuleAsync()
        {
            IEnumerable<DistributionBoardCalculationItem> dedicatedDistributionBoardCalculationItems = GetDedicatedWiringAccessoriesItems();
            foreach (var dedicatedDbci in dedicatedDistributionBoardCalculationItems
                .Where(d => d.WiringAccessoriesItem.IdAppliance.HasValue))
            {
                await AddApplianceAsync(dedicatedDbci, ConstantDefaultApplianceQuantity).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Like the dedicated rule, but each entry also carries the forced label and caliber read
        /// from the specialized item.
        /// </summary>
        private async Task ComputeSpecializedCircuitRuleAsync()
        {
            IEnumerable<DistributionBoardCalculationItem> specializedDistributionBoardCalculationItems = GetSpecializedWiringAccessoriesItems();
            foreach (var specializedDbci in specializedDistributionBoardCalculationItems
                .Where(d => d.WiringAccessoriesItem.IdAppliance.HasValue))
            {
                await AddApplianceAsync(specializedDbci, ConstantDefaultApplianceQuantity).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// For each location group, counts kitchen sockets first in circuits of six, then carries
        /// any leftover count into circuits of 8 or 12 together with the remaining sockets.
        /// </summary>
        private async Task ComputeSocketCircuitRuleAsync()
        {
            // Rooms are grouped by the location group of their location, so circuits never mix
            // sockets from different groups.
            var socketDistributionBoardCalculationItemsByLocations = GetSocketWiringAccessoriesItems().GroupBy(distributionBoardCalculationItem => _locationGroupLocationRepository.GetLocationGroupIdByLocationId(distributionBoardCalculationItem.Room.IdLocation))
                .ToDictionary(item => item.Key, item => item.Select(value => value));

            foreach (var socketDistributionBoardCalculationItemsByLocation in socketDistributionBoardCalculationItemsByLocations)
            {
                var socketDistributionBoardCalculationItems = socketDistributionBoardCalculationItemsByLocation.Value
                    .Where(d => d.WiringAccessoriesItem.IdAppliance.HasValue);
                // Both filters stay deferred, so the location repository is queried again each
                // time they are enumerated.
                var distributionBoardCalculationItemsKitchen = socketDistributionBoardCalculationItems
                    .Where(d => _locationRepository.FindById(d.Room.IdLocation).LocationType == LocationType.kitchen);
                var distributionBoardCalculationItemsOtherRoom = socketDistributionBoardCalculationItems
                    .Where(d => _locationRepository.FindById(d.Room.IdLocation).LocationType != LocationType.kitchen);

                var locations = new List<string>();

                var numberElement = 0;
                var elementNumberPerAppliance = ConstantNumberSocketKitchen;
                // The kitchen's leftover sockets get their own circuit only when no other room in
                // the group has sockets, or when the subclass flag is set and there are fewer than
                // six kitchen sockets.
                var isNewApplianceToAddIfRemainingElements = !distributionBoardCalculationItemsOtherRoom.Any()
                                                            || (IsAtLeastOneSocketCircuitInKitchenRequired && distributionBoardCalculationItemsKitchen.Count() < ConstantNumberSocketKitchen);
                // Example: 4 kitchen sockets and other sockets present, with the flag false. No
                // circuit is made here, and 4 and the kitchen name carry over, so on 2.5 cable the
                // 8th non-kitchen socket closes a 12-socket circuit.
                numberElement = await ComputeSocketOrLightingAsync(distributionBoardCalculationItemsKitchen.Take((int)ConstantNumberSocketKitchen), locations, numberElement, elementNumberPerAppliance, isNewApplianceToAddIfRemainingElements).ConfigureAwait(false);

                elementNumberPerAppliance = GetSocketNumberPerAppliance();
                isNewApplianceToAddIfRemainingElements = true;
                // Kitchen sockets beyond the first six are counted with the other rooms at the
                // cable-type rate.
                var distributionBoardCalculationItemsNew = distributionBoardCalculationItemsKitchen.Skip((int)ConstantNumberSocketKitchen).Concat(distributionBoardCalculationItemsOtherRoom);
                await ComputeSocketOrLightingAsync(distributionBoardCalculationItemsNew, locations, numberElement, elementNumberPerAppliance, isNewApplianceToAddIfRemainingElements).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Outdoor sockets of the whole project are counted together, with no grouping by location,
        /// at the cable-type rate.
        /// </summary>
        private async Task ComputeOutdoorSocketCircuitRuleAsync()
        {
            IEnumerable<DistributionBoardCalculationItem> outdoorSocketDistributionBoardCalculationItems = GetOutdoorSocketWiringAccessoriesItems().Where(d => d.WiringAccessoriesItem.IdAppliance.HasValue);
            var locations = new List<string>();

            var numberElement = 0;
            var elementNumberPerAppliance = GetSocketNumberPerAppliance();
            await ComputeSocketOrLightingAsync(outdoorSocketDistributionBoardCalculationItems, locations, numberElement, elementNumberPerAppliance, true).ConfigureAwait(false);
        }

        /// <summary>
        /// Lighting elements are counted per location group in circuits of 8. Example: 5 points in
        /// one room and 6 in another give one circuit at the 8th element and a second for the
        /// remaining 3.
        /// </summary>
        private async Task ComputeLightingCircuitRuleAsync()
        {
            var lightingDistributionBoardCalculationItemsByLocations = GetLightingWiringAccessoriesItems().GroupBy(distributionBoardCalculationItem => _locationGroupLocationRepository.GetLocationGroupIdByLocationId(distributionBoardCalculationItem.Room.IdLocation))
                .ToDictionary(item => item.Key, item => item.Select(value => value));

            foreach (var lightingDistributionBoardCalculationItemsByLocation in lightingDistributionBoardCalculationItemsByLocations)
            {
                var locations = new List<string>();

                var numberElement = 0;
                var elementNumberPerAppliance = ConstantNumberLighting;
                await ComputeSocketOrLightingAsync(lightingDistributionBoardCalculationItemsByLocation.Value, locations, numberElement, elementNumberPerAppliance, true).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Outdoor lighting of the whole project is counted together in circuits of 8, with no
        /// grouping by location.
        /// </summary>
        private async Task ComputeOutdoorLightingCircuitRuleAsync()
        {
            IEnumerable<DistributionBoardCalculationItem> outdoorLightingDistributionBoardCalculationItems = GetOutdoorLightingWiringAccessoriesItems();
            var locations = new List<string>();

            var numberElement = 0;
            var elementNumberPerAppliance = ConstantNumberLighting;
            await ComputeSocketOrLightingAsync(outdoorLightingDistributionBoardCalculationItems, locations, numberElement, elementNumberPerAppliance, true).ConfigureAwait(false);
        }

        /// <summary>
        /// Counts elements and records room names. Every elementNumberPerAppliance-th element adds
        /// an appliance entry whose location is the joined names, and a final entry covers any
        /// remainder when isNewDeviceNeeded is set. Returns the count left over, and locations
        /// holds the uncounted rooms' names.
        /// </summary>
        private async Task<int> ComputeSocketOrLightingAsync(IEnumerable<DistributionBoardCalculationItem> distributionBoardCalculationItems, List<string> locations, int numberElement, double elementNumberPerAppliance, bool isNewDeviceNeeded)
        {
            foreach (var distributionBoardCalculationItem in distributionBoardCalculationItems)
            {
                numberElement++;
                // Each room name is recorded once per circuit; after a reset, the next item of the
                // same room adds its name again.
                if (!locations.Contains(distributionBoardCalculationItem.Room.Name))
                {
                    locations.Add(distributionBoardCalculationItem.Room.Name);
                }

                // The entry uses the appliance of the item that completes the circuit. Example:
                // with 8 per circuit, the 8th, 16th and later elements each close a circuit.
                if (numberElement % elementNumberPerAppliance == 0)
                {
                    var newApplianceComputingItemViewModel = await AddApplianceAsync(distributionBoardCalculationItem, ConstantDefaultApplianceQuantity).ConfigureAwait(false);
                    // When no entry is added, the count and names are not reset. Counting then
                    // runs on, and the next circuit closes when the count reaches a multiple of
                    // the size again.
                    if (newApplianceComputingItemViewModel != null)
                    {
                        newApplianceComputingItemViewModel.Location = LimitLocationSize(string.Join(ConstantSpaceBetweenLocations, locations));
                        locations.Clear();
                        numberElement = 0;
                    }
                }
            }

            if (numberElement > 0 & isNewDeviceNeeded)
            {
                // The remainder entry uses the first item of the whole sequence. With an empty
                // sequence and a carried count, AddApplianceAsync gets null, nothing is added, and
                // the count is returned unchanged.
                var newApplianceComputingItemViewModel = await AddApplianceAsync(distributionBoardCalculationItems.FirstOrDefault(), ConstantDefaultApplianceQuantity).ConfigureAwait(false);
                if (newApplianceComputingItemViewModel != null)
                {
                    newApplianceComputingItemViewModel.Location = LimitLocationSize(string.Join(ConstantSpaceBetweenLocations, locations));
                    locations.Clear();
                    numberElement = 0;
                }
            }

            // Zero after a circuit was added; otherwise the unclosed count, which the socket rule
            // passes into its second pass.
            return numberElement;
        }

        /// <summary>
        /// Returns the new entry so callers can replace its location. Returns null for a null item,
        /// for an appliance id the repository does not find, or for a heat pump or charging station
        /// already on the meter board.
        /// </summary>
        private async Task<ApplianceComputingItemViewModel> AddApplianceAsync(DistributionBoardCalculationItem distributionBoardCalculationItem, int quantity)
        {
            ApplianceComputingItemViewModel applianceComputingItemViewModel = null;
            if (distributionBoardCalculationItem == null)
            {
                return null;
            }

            // Assumes the item's catalog entry names an appliance; most callers filter on
            // IdAppliance before calling.
            IAppliance appliance = await _applianceRepository.FindByIdAsync(distributionBoardCalculationItem.WiringAccessoriesItem.IdAppliance.Value).ConfigureAwait(false);
            if (appliance != null)
            {
                if (CheckIfApplianceIsAlreadyAddedInMeterBoard(appliance))
                {
                    return applianceComputingItemViewModel;
                }

                var location = string.Empty;
                if (distributionBoardCalculationItem.Room != null)
                {
                    // A room gives its name as the location; items with a cleared room get an
                    // empty location.
                    location = distributionBoardCalculationItem.Room.Name;
                }

                applianceComputingItemViewModel = new ApplianceComputingItemViewModel
                {
                    Appliance = appliance,
                    Quantity = quantity,
                    Location = location,
                    ForcedApplianceLabel = distributionBoardCalculationItem.ApplianceLabel,
                    ForcedCaliber = distributionBoardCalculationItem.Caliber
                };
                // The entry is appended to the shared list sent to product computation, so callers
                // see it there once this returns.
                _applianceComputingItemViewModels.Add(applianceComputingItemViewModel);
            }

            return applianceComputingItemViewModel;
        }

        /// <summary>
        /// True only when a meter board configuration exists and the appliance is a heat pump or
        /// charging station for which a meter appliance of the same type is already placed in any
        /// slot.
        /// </summary>
        private bool CheckIfApplianceIsAlreadyAddedInMeterBoard(IAppliance appliance)
        {
            if (!_currentProjectService.IsMeterBoardConfigurationCreated)
            {
                return false;
            }

            if (appliance.IsHeatPump || appliance.IsElectricVehicleChargingStation)
            {
                foreach (IMeterBoardEnclosure enclosure in _projectStateService.DistributionBoardNode.MeterBoardConfiguration.Enclosures)
                {
                    foreach (IMeterBoardKit kit in enclosure.Kits)
                    {
                        foreach (IMeterBoardField field in kit.Fields)
                        {
                            foreach (IMeterBoardMeterSlot meterSlot in field.MeterSlots)
                            {
                                foreach (IMeterBoardMeterAppliance meterBoardAppliance in meterSlot.Appliances)
                                {
                                    // The match is by meter appliance type only, so any heat pump
                                    // already on the meter board blocks every heat pump appliance.
                                    if ((appliance.IsHeatPump && meterBoardAppliance.MeterAppliance.MeterApplianceType == MeterApplianceType.HeatPump) || (appliance.IsElectricVehicleChargingStation && meterBoardAppliance.MeterAppliance.MeterApplianceType == MeterApplianceType.ElectricVehicleChargingStation))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// For each latching relay or modular dimmer item, adds its appliance entry, finds a rail
        /// holding an indoor lighting group whose location contains the item's room name, and
        /// places a new product group there or on the next rail when space runs out.
        /// </summary>
        private async Task AddLatchingRelayAndModularDimmerAsync()
        {
            IEnumerable<DistributionBoardCalculationItem> latchingRelayOrModularDimmerDistributionBoardCalculationItems = GetLatchingRelayOrModularDimmerWiringAccessoriesItems();
            ProjectModel currentProject = _currentProjectService.CurrentProjectModel;
            foreach (var latchingRelayOrModularDimmerDistributionBoardCalculationItem in latchingRelayOrModularDimmerDistributionBoardCalculationItems)
            {
                ApplianceComputingItemViewModel applianceComputingItemViewModel = await AddApplianceAsync(latchingRelayOrModularDimmerDistributionBoardCalculationItem, ConstantDefaultApplianceQuantity).ConfigureAwait(false);
                if (applianceComputingItemViewModel != null)
                {
                    // Matching is by substring, so a room name that is part of another name also
                    // matches, while a name cut off by the 50-character limit does not.
                    DistributionRailModel distributionRailModel = currentProject
                        .DistributionBoard
                        .Rails.FirstOrDefault(rail =>
                            rail.RailProductsGroups.Any(rpg =>
                                !string.IsNullOrEmpty(rpg.Location) && rpg.Location.Contains(applianceComputingItemViewModel.Location) && 
                                rpg.Appliance != null && rpg.Appliance.IsLighting && !rpg.Appliance.IsOutdoor));

                    if (distributionRailModel != null)
                    {
                        _currentProjectService.CurrentRail = distributionRailModel;
                    }
                    else
                    {
                        // With no matching rail the entry stays in the appliance list but nothing
                        // is placed on the board.
                        continue;
                    }

                    IAppliance appliance = applianceComputingItemViewModel.Appliance;
                    // Product is looked up from the appliance chosen above; the new group's
                    // marking number and sort come from the marking service for the board node.
                    IProduct product = _applianceComputingService.GetProductFromAppliance(appliance, false, false);
                    RailProductGroupModel railProductGroupModel = await CreateRailProductGroupModelAsync(applianceComputingItemViewModel, product).ConfigureAwait(false);
                    _automaticMarkingService.AutomaticMarkingText(currentProject.DistributionBoardNode, product.MainBehavior, out string markingSort, out int markingNumber);
                    railProductGroupModel.MarkingNumber = markingNumber;
                    railProductGroupModel.MarkingSort = markingSort;
                    // When the chosen rail lacks space for the product's modules, the next rail by
                    // order becomes current, or a new rail is added; with no rail to add, the chosen
                    // rail is kept.
                    DistributionRailModel targetRail = distributionRailModel;
                    if (!_enclosureService.CheckAvailableSpaceOnActiveRail(railProductGroupModel.Product.NumberModule))
                    {
                        await AddNewRail(distributionRailModel).ConfigureAwait(false);
                        targetRail = _currentProjectService.CurrentRail ?? distributionRailModel;
                    }

                    // Position and placement use the rail made current; the tree still follows the
                    // originally matched rail's lighting group.
                    _projectService.CalculatePositionOnRail(railProductGroupModel, targetRail);
                    _projectService.AddRailProductGroupToProject(currentProject, railProductGroupModel, targetRail, false, NodeType.Child);
                    UpdateDistributionTree(distributionRailModel, railProductGroupModel);
                }
            }
        }

        /// <summary>
        /// Makes the rail whose Order is one greater than the given rail's current. When there is
        /// none, it adds a rail through the enclosure service and makes that one current.
        /// </summary>
        private async Task AddNewRail(DistributionRailModel distributionRailModel)
        {
            DistributionRailModel nextRail = _currentProjectService.CurrentProjectModel.DistributionBoard.Rails.FirstOrDefault(rail => rail.Order == distributionRailModel.Order + 1);
            if (nextRail != null)
            {
                _currentProjectService.CurrentRail = nextRail;
            }
            else
            {
                DistributionRailModel addedRail = await _enclosureService.AddNewRailAsync(-1).ConfigureAwait(false);
                // The added rail is made current even if null; the caller then falls back to the
                // matched rail.
                _currentProjectService.CurrentRail = addedRail;
            }
        }

        /// <summary>
        /// Moves the new group's tree node under the node of the first indoor lighting group on the
        /// rail. That group need not be the one whose location matched; if either node is missing,
        /// the tree is left as it was.
        /// </summary>
        private void UpdateDistributionTree(DistributionRailModel distributionRailModel, RailProductGroupModel railProductGroupModel)
        {
            TreeNodeModel nodeProductGroup = _currentProjectService.GetTreeNode(railProductGroupModel);
            if (nodeProductGroup != null)
            {
                TreeNodeModel oldParentNode = nodeProductGroup.Parent;
                RailProductGroupModel newParentProductGroup = distributionRailModel.RailProductsGroups.FirstOrDefault(rpg => rpg.Appliance != null && rpg.Appliance.IsLighting && !rpg.Appliance.IsOutdoor);
                TreeNodeModel newParentNode = _currentProjectService.GetTreeNode(newParentProductGroup);
                if (newParentNode != null)
                {
                    oldParentNode.RemoveChild(nodeProductGroup);
                    newParentNode.AddChild(nodeProductGroup);
                }
            }
        }

        /// <summary>
        /// Creates the catalog-level group from the product, then wraps it in a model carrying the
        /// entry's label and location, which the lighting rail search compares against.
        /// </summary>
        private async Task<RailProductGroupModel> CreateRailProductGroupModelAsync(ApplianceComputingItemViewModel appliance, IProduct product)
        {
            IRailProductGroup railProductGroup = await _railProductGroupFactory.CreateNewAsync(product).ConfigureAwait(false);
            if (appliance != null)
            {
                railProductGroup.Appliance = appliance.Appliance;
            }

            RailProductGroupModel railProductGroupModel = _railProductGroupModelFactory.CreateInstance(railProductGroup);
            if (appliance != null)
            {
                railProductGroupModel.ApplianceText = appliance.Label;
                railProductGroupModel.Location = appliance.Location;
            }

            return railProductGroupModel;
        }

        /// <summary>
        /// These filters are deferred queries over the calculation list, so each enumeration reads
        /// the list as it is at that moment.
        /// </summary>
        private IEnumerable<DistributionBoardCalculationItem> GetDedicatedWiringAccessoriesItems()
        {
            return _distributionBoardCalculationItems.Where(distributionBoardCalculationItem => distributionBoardCalculationItem.WiringAccessoriesItem.CircuitProtectionType == WiringAccessoriesItemCircuitProtectionType.DedicatedCircuit);
        }

        private IEnumerable<DistributionBoardCalculationItem> GetSpecializedWiringAccessoriesItems()
        {
            return _distributionBoardCalculationItems.Where(distributionBoardCalculationItem => distributionBoardCalculationItem.WiringAccessoriesItem.CircuitProtectionType == WiringAccessoriesItemCircuitProtectionType.SpecializedCircuit);
        }

        private IEnumerable<DistributionBoardCalculationItem> GetOutdoorSocketWiringAccessoriesItems()
        {
            return _distributionBoardCalculationItems.Where(distributionBoardCalculationItem => distributionBoardCalculationItem.WiringAccessoriesItem.CircuitProtectionType == WiringAccessoriesItemCircuitProtectionType.OutdoorSocket);
        }

        private IEnumerable<DistributionBoardCalculationItem> GetSocketWiringAccessoriesItems()
        {
            return _distributionBoardCalculationItems.Where(distributionBoardCalculationItem => distributionBoardCalculationItem.WiringAccessoriesItem.CircuitProtectionType == WiringAccessoriesItemCircuitProtectionType.Socket);
        }

        /// <summary>
        /// Lighting circuits count plain lighting, lighting master and light control items
        /// together; outdoor lighting is counted separately.
        /// </summary>
        private IEnumerable<DistributionBoardCalculationItem> GetLightingWiringAccessoriesItems()
        {
            return _distributionBoardCalculationItems.Where(distributionBoardCalculationItem =>
            distributionBoardCalculationItem.WiringAccessoriesItem.CircuitProtectionType == WiringAccessoriesItemCircuitProtectionType.Lighting
            || distributionBoardCalculationItem.WiringAccessoriesItem.CircuitProtectionType == WiringAccessoriesItemCircuitProtectionType.LightingMaster
            || distributionBoardCalculationItem.WiringAccessoriesItem.CircuitProtectionType == WiringAccessoriesItemCircuitProtectionType.LightControl);
        }

        private IEnumerable<DistributionBoardCalculationItem> GetOutdoorLightingWiringAccessoriesItems()
        {
            return _distributionBoardCalculationItems.Where(distributionBoardCalculationItem => distributionBoardCalculationItem.WiringAccessoriesItem.CircuitProtectionType == WiringAccessoriesItemCircuitProtectionType.OutdoorLighting);
        }

        private IEnumerable<DistributionBoardCalculationItem> GetShutterWiringAccessoriesItems()
        {
            return _distributionBoardCalculationItems.Where(distributionBoardCalculationItem => distributionBoardCalculationItem.WiringAccessoriesItem.CircuitProtectionType == WiringAccessoriesItemCircuitProtectionType.Shutter);
        }

        private IEnumerable<DistributionBoardCalculationItem> GetClimatisationWiringAccessoriesItems()
        {
            return _distributionBoardCalculationItems.Where(distributionBoardCalculationItem => distributionBoardCalculationItem.WiringAccessoriesItem.CircuitProtectionType == WiringAccessoriesItemCircuitProtectionType.Conditioner);
        }

        /// <summary>
        /// Only control products whose control type is latching relay or modular dimmer are
        /// selected; other control products are not placed by this class.
        /// </summary>
        private IEnumerable<DistributionBoardCalculationItem> GetLatchingRelayOrModularDimmerWiringAccessoriesItems()
        {
            return _distributionBoardCalculationItems.Where(distributionBoardCalculationItem => distributionBoardCalculationItem.WiringAccessoriesItem.CircuitProtectionType == WiringAccessoriesItemCircuitProtectionType.ControlProduct && (distributionBoardCalculationItem.WiringAccessoriesItem.ControlProductType == WiringAccessoriesItemControlProductType.LatchingRelay || distributionBoardCalculationItem.WiringAccessoriesItem.ControlProductType == WiringAccessoriesItemControlProductType.ModularDimmer));
        }

        /// <summary>
        /// Reads the rooms directly rather than the calculation list, and keeps only items that
        /// implement the heating interface, since only those carry a power value.
        /// </summary>
        private IEnumerable<IHeatingWiringAccessoriesItem> GetConvectorWiringAccessoriesItems()
        {
            return _projectRoomService.GetRooms(_projectStateService.Project).SelectMany(room => room.WiringAccessoriesItems).Where(w => w.WiringAccessoriesItem?.CircuitProtectionType == WiringAccessoriesItemCircuitProtectionType.Convector).OfType<IHeatingWiringAccessoriesItem>().ToList();
        }

        private IEnumerable<IHeatingWiringAccessoriesItem> GetUnderFloorHeatingWiringAccessoriesItems()
        {
            return _projectRoomService.GetRooms(_projectStateService.Project).SelectMany(room => room.WiringAccessoriesItems).Where(w => w.WiringAccessoriesItem?.CircuitProtectionType == WiringAccessoriesItemCircuitProtectionType.UnderfloorHeating).OfType<IHeatingWiringAccessoriesItem>().ToList();
        }
    }
}
