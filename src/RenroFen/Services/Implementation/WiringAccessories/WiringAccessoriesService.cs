using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Installation.WiringAccessories;
using DataLayer.Storage.Installation.WiringAccessoriesItems;
using DataLayer.Portable.Installation.WiringAccessoriesItems;
using DataLayer.Storage.Installation;
using RenroFen.Extensions;
using RenroFen.ViewModels.Items;
using IRoom = DataLayer.Portable.Installation.IRoom;
using MountingType = DataLayer.Portable.Catalog.MountingType;
using IWiringAccessoriesItem = DataLayer.Portable.Installation.WiringAccessoriesItems.IWiringAccessoriesItem;

namespace RenroFen.Services.Implementation.WiringAccessories
{
    public class WiringAccessoriesService : IWiringAccessoriesService
    {
        #region Constants

        /// <summary>
        /// Upper bound on specialized circuit items sharing one catalog id in a room;
        /// AddNewSpecializedItemToRoom refuses to add past it and passes it to GetNextIndex.
        /// </summary>
        private const int ConstantMaximumSpecializedCircuits = 20;

        /// <summary>
        /// Upper bound on lighting area items sharing one catalog id in a room, enforced by
        /// AddNewLightingItemToRoom.
        /// </summary>
        private const int ConstantMaximumLightingAreas = 20;

        /// <summary>
        /// Upper bound on underfloor heating items of one catalog id per room, chosen in
        /// AddNewHeatingItemToRoom when the input type is not convector heating.
        /// </summary>
        private const int ConstantMaximumUnderfloorHeating = 20;

        /// <summary>
        /// Upper bound on convector heating items of one catalog id per room, used by
        /// AddNewHeatingItemToRoom for the ConvectorHeating input type.
        /// </summary>
        private const int ConstantMaximumConvectorHeating = 20;

        /// <summary>
        /// Center distance treated as the default: plate functions whose CenterDistance is null or
        /// equal to this value are the only ones GetPlateFunctionAvailable returns, and
        /// GetTheSmallestPlateFunctionAvailable falls back to it when passed a null distance.
        /// </summary>
        private const double ConstantDefaultPlateCenterDistance = 71;

        /// <summary>
        /// Caliber given to every specialized circuit item created by AddNewSpecializedItemToRoom;
        /// callers can change it afterwards.
        /// </summary>
        private const int ConstantDefaultSpecializedCircuitsCaliber = 16;

        /// <summary>
        /// Capacity requested for the empty plate created by AddNewSimplePlate, so the smallest
        /// horizontal standard plate of the room's range is chosen.
        /// </summary>
        private const int ConstantSimplePlateItemCount = 1;

        /// <summary>
        /// Association limit for the shower grouping in ComputePlateFunctionItemAndAddToRoom: a
        /// socket joins the bathroom cabinet plate only while it holds fewer than this, and moving
        /// sockets onto a new cabinet plate stops once it reaches this.
        /// </summary>
        private const int ConstantMaximumTvMultiplePlateCount = 4;

        #endregion


        #region Fields

        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectService _projectService;
        private readonly IPlateRangeRepository _plateRangeRepository;
        private readonly IPlateRangeProductRepository _plateRangeProductRepository;
        private readonly IPlateFunctionRepository _plateFunctionRepository;
        private readonly IWiringAccessoriesRangeRepository _wiringAccessoriesRangeRepository;
        private readonly IComfortLevelItemQuantityLocationRepository _comfortLevelItemQuantityLocationRepository;
        /// <summary>
        /// Resolves parent groups for UpdateRoom and the light control child and its default child
        /// for lighting items.
        /// </summary>
        private readonly IWiringAccessoriesItemChildrenRepository _wiringAccessoriesItemChildrenRepository;
        /// <summary>
        /// Catalog lookup by item id, used for hidden-item visibility checks and for the appliance
        /// and input types the market grouping rules test.
        /// </summary>
        private readonly IWiringAccessoriesItemRepository _wiringAccessoriesItemRepository;
        private readonly ILocationLightingAreaRepository _locationLightingAreaRepository;
        private readonly IMechanismRangeRepository _mechanismRangeRepository;
        private readonly IMechanismRangeProductRepository _mechanismRangeProductRepository;
        private readonly IMechanismFunctionRepository _mechanismFunctionRepository;
        /// <summary>
        /// Source of the mechanism functions linked to a catalog item, per range and relation type,
        /// and of the autonomous fallback mechanism.
        /// </summary>
        private readonly IWiringAccessoriesItemMechanismFunctionRepository _wiringAccessoriesItemMechanismFunctionRepository;
        /// <summary>
        /// Parent-to-child rows that define multiple mechanisms; grouping them by parent gives, for
        /// each multiple mechanism, the simple mechanism functions it replaces.
        /// </summary>
        private readonly IMechanismFunctionMechanismRepository _mechanismFunctionMechanismRepository;
        /// <summary>
        /// Market flags switch on the Swedish pairing and shower rules and the German bathroom
        /// double-plate rule.
        /// </summary>
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly ILocationRepository _locationRepository;
        private readonly IProjectRoomService _projectRoomService;
        /// <summary>
        /// Its Project decides which rooms the project-wide removal and lookup helpers scan, and it
        /// is the project MoveMechanismToRoomAsync saves.
        /// </summary>
        private readonly IProjectStateService _projectStateService;

        #endregion

        #region Constructors

        /// <summary>
        /// Only stores the dependencies; nothing is checked or loaded here, so the service holds no
        /// per-room state of its own between calls.
        /// </summary>
        public WiringAccessoriesService(
            ICurrentProjectService currentProjectService,
            IProjectService projectService,
            IPlateRangeRepository plateRangeRepository,
            IPlateRangeProductRepository plateRangeProductRepository,
            IPlateFunctionRepository plateFunctionRepository,
            IWiringAccessoriesRangeRepository wiringAccessoriesRangeRepository,
            IComfortLevelItemQuantityLocationRepository comfortLevelItemQuantityLocationRepository,
            IWiringAccessoriesItemChildrenRepository wiringAccessoriesItemChildrenRepository,
            IWiringAccessoriesItemRepository wiringAccessoriesItemRepository,
            ILocationLightingAreaRepository locationLightingAreaRepository,
            IMechanismRangeRepository mechanismRangeRepository,
            IMechanismRangeProductRepository mechanismRangeProductRepository,
            IMechanismFunctionRepository mechanismFunctionRepository,
            IWiringAccessoriesItemMechanismFunctionRepository wiringAccessoriesItemMechanismFunctionRepository,
            IMechanismFunctionMechanismRepository mechanismFunctionMechanismRepository,
            IMarketFeatureService marketFeatureService,
            ILocationRepository locationRepository,
            IProjectRoomService projectRoomService,
            IProjectStateService projectStateService)
        {
            _currentProjectService = currentProjectService;
            _projectService = projectService;
            _plateRangeRepository = plateRangeRepository;
            _plateRangeProductRepository = plateRangeProductRepository;
            _plateFunctionRepository = plateFunctionRepository;
            _wiringAccessoriesRangeRepository = wiringAccessoriesRangeRepository;
            _comfortLevelItemQuantityLocationRepository = comfortLevelItemQuantityLocationRepository;
            _wiringAccessoriesItemChildrenRepository = wiringAccessoriesItemChildrenRepository;
            _wiringAccessoriesItemRepository = wiringAccessoriesItemRepository;
            _locationLightingAreaRepository = locationLightingAreaRepository;
            _mechanismRangeRepository = mechanismRangeRepository;
            _mechanismRangeProductRepository = mechanismRangeProductRepository;
            _mechanismFunctionRepository = mechanismFunctionRepository;
            _wiringAccessoriesItemMechanismFunctionRepository = wiringAccessoriesItemMechanismFunctionRepository;
            _mechanismFunctionMechanismRepository = mechanismFunctionMechanismRepository;
            _marketFeatureService = marketFeatureService;
            _locationRepository = locationRepository;
            _projectRoomService = projectRoomService;
            _projectStateService = projectStateService;
        }

        #endregion

        #region Properties

        /// <summary>
        /// These properties expose the constants so callers see the same limits and default
        /// distance the service applies.
        /// </summary>
        public double DefaultPlateCenterDistance => ConstantDefaultPlateCenterDistance;

        public int MaximumSpecializedCircuits => ConstantMaximumSpecializedCircuits;

        public int MaximumLightingAreas => ConstantMaximumLightingAreas;

        public int MaximumUnderfloorHeating => ConstantMaximumUnderfloorHeating;

        public int MaximumConvectorHeating => ConstantMaximumConvectorHeating;

        #endregion

        #region Public Methods

        /// <inheritdoc />
        public void ApplyTexturesForRooms(
            IEnumerable<IRoom> rooms,
            IPlateFunctionItem extraPlateFunctionItem,
            int idWiringAccessoriesRange,
            int idPlateTexture,
            int idRockerTexture,
            MountingType mountingType,
            WiringAccessoriesProductType productType)
        {
            // Records whether extraPlateFunctionItem was met inside one of the rooms, so the block
            // after the loop does not process it a second time.
            var extraPlateFunctionItemAdded = false;
            // The range is fetched once; its default plate and rocker textures are the fallback
            // for each plate that cannot take the chosen textures or is hidden.
            var selectedWiringAccessoriesRange =
                _wiringAccessoriesRangeRepository.FindById(idWiringAccessoriesRange);

            // A null rooms sequence skips the room loop, and only the extra plate, if any, is
            // updated.
            if (rooms != null)
            {
                foreach (var room in rooms)
                {
                    // The room-level selection is overwritten first and unconditionally, even for
                    // rooms whose plates cannot all follow it.
                    room.IdWiringAccessoriesRange = idWiringAccessoriesRange;
                    room.IdPlateTexture = idPlateTexture;
                    room.IdRockerTexture = idRockerTexture;
                    room.MountingType = mountingType;
                    room.ProductType = productType;

                    foreach (var plateFunctionItem in room.PlateFunctionItems)
                    {
                        // Passing true lets the check substitute a comparable plate function of
                        // the new range when the current one is not in it; the substitute comes
                        // back in changedPlateFunctionId, and 0 means no substitution.
                        var canApplyChangeResult = CheckIfTexturesCanBeAppliedForPlateFunctionItem(
                            plateFunctionItem, idWiringAccessoriesRange, idPlateTexture, idRockerTexture,
                            out var changedPlateFunctionId, true);

                        // Plates whose function has no equivalent in the new range, or holding a
                        // mechanism the range does not offer, are left as they were, keeping their
                        // old range and textures; because of the continue they are also not marked
                        // as the extra plate, so that plate is checked again after the loop.
                        if (canApplyChangeResult == TextureCompatibility.PlateFunctionNotInRange ||
                            canApplyChangeResult == TextureCompatibility.MechanismFunctionNotInRange)
                        {
                            continue;
                        }

                        if (changedPlateFunctionId != 0)
                        {
                            plateFunctionItem.IdPlateFunction = changedPlateFunctionId;
                        }

                        // Visibility is read before the plate is changed; a plate counts as
                        // visible when any of its associations belongs to a catalog item that is
                        // not a hidden room item.
                        var isPlateFunctionItemVisible = IsPlateFunctionItemVisible(plateFunctionItem);

                        // A backlight selection belongs to one range, so it is cleared only when
                        // the plate moves to a different range; a plate already in the chosen
                        // range keeps it.
                        if (plateFunctionItem.IdWiringAccessoriesRange != selectedWiringAccessoriesRange.Id)
                        {
                            plateFunctionItem.IsBacklightSelected = false;
                            plateFunctionItem.IdBacklightProduct = 0;
                        }

                        plateFunctionItem.IdWiringAccessoriesRange = selectedWiringAccessoriesRange.Id;
                        plateFunctionItem.MountingType = mountingType;
                        plateFunctionItem.ProductType = productType;

                        // In rooms that texture only visible plates, a hidden plate gets the range
                        // defaults and loses its backlight, whatever the compatibility result was;
                        // the extra plate is exempt from this rule and gets the chosen textures
                        // like a visible plate.
                        if (room.AreTexturesAppliedOnlyForVisiblePlates && !isPlateFunctionItemVisible &&
                            plateFunctionItem != extraPlateFunctionItem)
                        {
                            plateFunctionItem.IdPlateTexture = selectedWiringAccessoriesRange.IdTexturePlateDefault;
                            plateFunctionItem.IdRockerTexture = selectedWiringAccessoriesRange.IdTextureRockerDefault;
                            plateFunctionItem.IsBacklightSelected = false;
                            plateFunctionItem.IdBacklightProduct = 0;
                            continue;
                        }

                        // The check stops at its first failure and tests the plate texture before
                        // the rockers, so PlateTextureNotAvailable resets both textures to the
                        // range defaults, while RockerTextureNotAvailable keeps the chosen plate
                        // texture and defaults only the rocker.
                        switch (canApplyChangeResult)
                        {
                            case TextureCompatibility.PlateTextureNotAvailable:
                                plateFunctionItem.IdPlateTexture = selectedWiringAccessoriesRange.IdTexturePlateDefault;
                                plateFunctionItem.IdRockerTexture = selectedWiringAccessoriesRange.IdTextureRockerDefault;
                                break;
                            case TextureCompatibility.RockerTextureNotAvailable:
                                plateFunctionItem.IdPlateTexture = idPlateTexture;
                                plateFunctionItem.IdRockerTexture = selectedWiringAccessoriesRange.IdTextureRockerDefault;
                                break;
                            case TextureCompatibility.Compatible:
                                plateFunctionItem.IdPlateTexture = idPlateTexture;
                                plateFunctionItem.IdRockerTexture = idRockerTexture;
                                break;
                        }

                        // Set only after a successful update, so an extra plate skipped above is
                        // still handled by the block below.
                        if (!extraPlateFunctionItemAdded && plateFunctionItem == extraPlateFunctionItem)
                        {
                            extraPlateFunctionItemAdded = true;
                        }
                    }
                }
            }

            // An extra plate not found in any room, for example one not yet placed, is updated the
            // same way but without the visible-only rule.
            if (extraPlateFunctionItem != null && !extraPlateFunctionItemAdded)
            {
                var canApplyChangeResult = CheckIfTexturesCanBeAppliedForPlateFunctionItem(extraPlateFunctionItem,
                    idWiringAccessoriesRange, idPlateTexture, idRockerTexture, out var changedPlateFunctionId, true);

                // For PlateFunctionNotInRange and MechanismFunctionNotInRange neither this block
                // nor the switch below matches, so the extra plate keeps its range, types and
                // textures.
                if (canApplyChangeResult == TextureCompatibility.Compatible ||
                    canApplyChangeResult == TextureCompatibility.RockerTextureNotAvailable ||
                    canApplyChangeResult == TextureCompatibility.PlateTextureNotAvailable)
                {
                    if (changedPlateFunctionId != 0)
                    {
                        extraPlateFunctionItem.IdPlateFunction = changedPlateFunctionId;
                    }

                    if (extraPlateFunctionItem.IdWiringAccessoriesRange != selectedWiringAccessoriesRange.Id)
                    {
                        extraPlateFunctionItem.IsBacklightSelected = false;
                        extraPlateFunctionItem.IdBacklightProduct = 0;
                    }

                    extraPlateFunctionItem.IdWiringAccessoriesRange = selectedWiringAccessoriesRange.Id;
                    extraPlateFunctionItem.MountingType = mountingType;
                    extraPlateFunctionItem.ProductType = productType;
                }

                switch (canApplyChangeResult)
                {
                    case TextureCompatibility.PlateTextureNotAvailable:
                        extraPlateFunctionItem.IdPlateTexture = selectedWiringAccessoriesRange.IdTexturePlateDefault;
                        extraPlateFunctionItem.IdRockerTexture = selectedWiringAccessoriesRange.IdTextureRockerDefault;
                        break;
                    case TextureCompatibility.RockerTextureNotAvailable:
                        extraPlateFunctionItem.IdPlateTexture = idPlateTexture;
                        extraPlateFunctionItem.IdRockerTexture = selectedWiringAccessoriesRange.IdTextureRockerDefault;
                        break;
                    case TextureCompatibility.Compatible:
                        extraPlateFunctionItem.IdPlateTexture = idPlateTexture;
                        extraPlateFunctionItem.IdRockerTexture = idRockerTexture;
                        break;
                }
            }
        }

        /// <inheritdoc />
        public TextureCompatibility CheckIfTexturesCanBeAppliedForRoomsOrPlate(
            IEnumerable<IRoom> rooms,
            IPlateFunctionItem extraPlateFunctionItem,
            int idWiringAccessoriesRange,
            int idPlateTexture,
            int idRockerTexture)
        {
            // Read-only counterpart of ApplyTexturesForRooms: nothing is changed. The result
            // starts as Compatible, takes the first other outcome found, and a second, different
            // outcome returns MultipleIncompatibilities at once. Example: plates giving
            // Compatible, RockerTextureNotAvailable and RockerTextureNotAvailable return
            // RockerTextureNotAvailable; one more plate giving PlateTextureNotAvailable returns
            // MultipleIncompatibilities.
            var selectedResult = TextureCompatibility.Compatible;
            var selectedWiringAccessoriesRange =
                _wiringAccessoriesRangeRepository.FindById(idWiringAccessoriesRange);

            var extraPlateFunctionItemChecked = false;
            if (rooms != null)
            {
                foreach (var room in rooms)
                {
                    foreach (var plateFunctionItem in room.PlateFunctionItems)
                    {
                        var plateFunctionItemVisible = IsPlateFunctionItemVisible(plateFunctionItem);
                        // Hidden plates in visible-only rooms are tested against the range
                        // defaults, because those are the textures ApplyTexturesForRooms would
                        // give them.
                        var plateTexture = idPlateTexture;
                        var rockerTexture = idRockerTexture;

                        if (room.AreTexturesAppliedOnlyForVisiblePlates && !plateFunctionItemVisible &&
                            plateFunctionItem != extraPlateFunctionItem)
                        {
                            plateTexture = selectedWiringAccessoriesRange.IdTexturePlateDefault;
                            rockerTexture = selectedWiringAccessoriesRange.IdTextureRockerDefault;
                        }

                        // Marked before the check so the block after the loop does not count the
                        // same plate twice.
                        if (!extraPlateFunctionItemChecked && plateFunctionItem == extraPlateFunctionItem)
                        {
                            extraPlateFunctionItemChecked = true;
                        }

                        // Allowing a plate function substitution here matches
                        // ApplyTexturesForRooms, so a plate that can be swapped to a comparable
                        // function is judged on its textures rather than reported as
                        // PlateFunctionNotInRange.
                        var checkCompatibilityResult = CheckIfTexturesCanBeAppliedForPlateFunctionItem(
                            plateFunctionItem, idWiringAccessoriesRange, plateTexture, rockerTexture,
                            out var changedPlateFunctionId, true);

                        if (checkCompatibilityResult == TextureCompatibility.Compatible)
                        {
                            continue;
                        }

                        if (selectedResult == TextureCompatibility.Compatible)
                        {
                            selectedResult = checkCompatibilityResult;
                        }
                        else if (selectedResult != checkCompatibilityResult)
                        {
                            return TextureCompatibility.MultipleIncompatibilities;
                        }
                    }
                }
            }

            // The extra plate is tested with the chosen textures only when it was not already met
            // in a room, and its outcome merges with the rooms' outcome by the same rule.
            if (extraPlateFunctionItem != null && !extraPlateFunctionItemChecked)
            {
                var extraItemCheckResult = CheckIfTexturesCanBeAppliedForPlateFunctionItem(extraPlateFunctionItem,
                    idWiringAccessoriesRange, idPlateTexture, idRockerTexture, out var changedPlateFunctionId, true);

                if (extraItemCheckResult != TextureCompatibility.Compatible)
                {
                    if (selectedResult == TextureCompatibility.Compatible)
                    {
                        return extraItemCheckResult;
                    }

                    if (selectedResult != extraItemCheckResult)
                    {
                        return TextureCompatibility.MultipleIncompatibilities;
                    }
                }
            }

            return selectedResult;
        }

        /// <inheritdoc />
        public void UpdateRoom(
            IRoom room,
            IEnumerable<IComfortLevelItemQuantityLocation> quantities,
            IList<int> options,
            IList<IWiringAccessoriesItemVisibility> visibilities)
        {
            // Each quantity names a catalog item for this room; per item the loop removes it,
            // keeps it or adds it. options may be null, and is then treated as containing nothing.
            foreach (var quantity in quantities)
            {
                var existingItemInRoom = room.WiringAccessoriesItemTypes.FirstOrDefault(item =>
                    item.IdWiringAccessoriesItem == quantity.IdWiringAccessoriesItem);

                // Visibility rules tie an item to required option items; the item stays only when
                // every related rule's required item is among the options. Example: rules
                // requiring items 5 and 8 with options {5} remove the item; with null options any
                // item that has rules is removed.
                var relatedVisibilities = visibilities
                    .Where(item => item.IdWiringAccessoriesItem == quantity.IdWiringAccessoriesItem)
                    .ToList();

                if (relatedVisibilities.Any())
                {
                    var shouldBeRemoved = false;
                    foreach (var visibilityItem in relatedVisibilities)
                    {
                        var hasBeenSelected = options?.Contains(visibilityItem.IdWiringAccessoriesItemRequired) ?? false;
                        shouldBeRemoved = shouldBeRemoved || !hasBeenSelected;
                    }

                    // Removal happens only if the item type is present, and the continue makes
                    // sure a hidden item is never added.
                    if (shouldBeRemoved)
                    {
                        if (existingItemInRoom != null)
                        {
                            RemoveItemFromRoom(room, quantity);
                        }

                        continue;
                    }
                }

                // Item types already in the room are neither re-added nor refilled, so calling
                // this repeatedly does not duplicate items.
                if (existingItemInRoom != null)
                {
                    continue;
                }

                // The parent group entry is added once per room so its children have a group to
                // sit under; the private RemoveItemFromRoom drops it again when its last child
                // goes.
                var parent = _wiringAccessoriesItemChildrenRepository.GetParentOf(quantity.IdWiringAccessoriesItem);
                if (room.WiringAccessoriesItemTypes.Any(item =>
                    item.IdWiringAccessoriesItem == parent.Id) == false)
                {
                    room.WiringAccessoriesItemTypes.Add(new WiringAccessoriesItemGroup
                    {
                        IdWiringAccessoriesItem = parent.Id,
                        WiringAccessoriesItem = parent
                    });
                }

                // Creates the item type entry and its default number of concrete items, which may
                // generate plates.
                AddItemToRoom(room, quantity, parent.Id);
            }
        }

        /// <inheritdoc />
        public void FillRoom(
            IRoom room,
            int idComfortLevel,
            IList<int> options,
            IList<IWiringAccessoriesItemVisibility> visibilities)
        {
            // Same rules as UpdateRoom, applied to the quantities defined for this room's location
            // at the given comfort level.
            var quantities = GetQuantities(room.IdLocation, idComfortLevel);
            UpdateRoom(room, quantities, options, visibilities);
        }

        /// <inheritdoc />
        public bool GeneratePlateFunctionItemForWiringAccessories(
            IRoom room,
            IWiringAccessoriesItem wiringAccessoriesItem,
            int orderNumber,
            bool isDoublePlateRequired = false,
            bool isDefaultWiringAccesoriesRangeUsed = false)
        {
            // Returns true when the item's mechanisms were placed on plates or as autonomous
            // mechanisms, or when it has no mechanism at all; false tells callers not to add the
            // item to the room.
            IList<IWiringAccessoriesItemMechanismFunction> combinedMechanismFunctions = new List<IWiringAccessoriesItemMechanismFunction>();
            int? controlPointCount = null;
            var hasAnyMechanismFunction = true;
            // With the default-range flag, plates are created in the catalog's default range
            // instead of the room's.
            var idRoomWiringAccessoriesRange = isDefaultWiringAccesoriesRangeUsed
                ? _wiringAccessoriesRangeRepository.GetDefaultWiringAccessoriesRange().Id
                : room.IdWiringAccessoriesRange;

            // A lighting area takes its mechanism functions from its light control item, and its
            // control point count sets how many mechanisms each function needs.
            if (wiringAccessoriesItem is LightingAreaWiringAccessoriesItem lightingAreaWiringAccessoriesItem)
            {
                combinedMechanismFunctions =
                    GetDefaultMechanismFunctionsForWiringAccessories(
                        lightingAreaWiringAccessoriesItem.IdLightControlWiringAccessoriesItem,
                        idRoomWiringAccessoriesRange);

                controlPointCount = lightingAreaWiringAccessoriesItem.ControlPointCount;
            }
            else
            {
                combinedMechanismFunctions = GetDefaultMechanismFunctionsForWiringAccessories(
                    wiringAccessoriesItem.IdWiringAccessoriesItem, idRoomWiringAccessoriesRange);

                // When no function matches this range, the repository is asked whether the item
                // has mechanism functions at all. If not, hasAnyMechanismFunction becomes false,
                // both loops below do nothing, and true is returned, so the item is added with no
                // mechanism.
                if (combinedMechanismFunctions.Any() == false)
                {
                    hasAnyMechanismFunction = _wiringAccessoriesItemMechanismFunctionRepository
                        .HasAnyMechanismFunction(wiringAccessoriesItem.IdWiringAccessoriesItem);
                }
            }

            // The item has mechanism functions but none for this range (lighting areas always land
            // here when empty): the default autonomous mechanism is used instead, stored on the
            // room rather than on a plate; without one the method returns false.
            if (hasAnyMechanismFunction && combinedMechanismFunctions.Any() == false)
            {
                var autonomousProduct =
                    GetDefaultMechanismFunctionsForAutonomousProducts(wiringAccessoriesItem.IdWiringAccessoriesItem);

                if (autonomousProduct != null)
                {
                    // For an autonomous lighting mechanism the control point count still decides
                    // how many associations are created.
                    var mechanismQuantity = GetMechanismQuantity(autonomousProduct, controlPointCount);
                    for (var i = 0; i < mechanismQuantity; i++)
                    {
                        ComputeAutonomousProducts(room, wiringAccessoriesItem, autonomousProduct, orderNumber);
                    }

                    return true;
                }

                return false;
            }

            // Availability is checked for all functions before any association is made, so an
            // unavailable function leaves the room unchanged.
            foreach (var item in combinedMechanismFunctions)
            {
                var mechanismRange =
                    _mechanismRangeRepository.GetMechanismRangeByMechanismFunctionAndRange(item.IdMechanismFunction,
                        idRoomWiringAccessoriesRange);

                if (mechanismRange.WiringAccessoriesState == WiringAccessoriesState.UnAvailable)
                {
                    return false;
                }
            }

            foreach (var item in combinedMechanismFunctions)
            {
                // Each mechanism becomes its own association and placement. Example: a FixedValue
                // function with quantity 2 and a ControlPointCount function with 3 control points
                // give five associations, all with the same order number.
                var mechanismQuantity = GetMechanismQuantity(item, controlPointCount);
                for (var i = 0; i < mechanismQuantity; i++)
                {
                    ComputePlateFunctionItemAndAddToRoom(
                        room,
                        wiringAccessoriesItem,
                        item,
                        orderNumber,
                        isDoublePlateRequired,
                        isDefaultWiringAccesoriesRangeUsed);
                }
            }

            return true;
        }

        /// <inheritdoc />
        public PlateFunctionItem AddNewSimplePlate(
            IRoom room)
        {
            // Asks for capacity 1, horizontal, standard layout, default center distance, in the
            // room's range; the smallest matching plate function is used.
            var defaultPlateFunction = GetPlateFunctionAvailable(
                ConstantSimplePlateItemCount,
                PlateOrientationType.Horizontal,
                PlateLayoutType.Standard,
                room.IdWiringAccessoriesRange);

            // The new plate copies the room's current selection and starts empty; callers add
            // associations and resize it afterwards, as MoveMechanismToRoomAsync does.
            var plateFunctionItem = new PlateFunctionItem
            {
                IdPlateFunction = defaultPlateFunction.Id,
                IdPlateTexture = room.IdPlateTexture,
                IdRockerTexture = room.IdRockerTexture,
                IdWiringAccessoriesRange = room.IdWiringAccessoriesRange,
                MountingType = room.MountingType,
                ProductType = room.ProductType,
                WiringAccessoriesItemMechanismAssociations =
                    new List<IWiringAccessoriesItemMechanismAssociation>()
            };

            room.PlateFunctionItems.Add(plateFunctionItem);
            return plateFunctionItem;
        }

        /// <inheritdoc />
        public List<IPlateFunctionItem> RemoveMechanismsFromPlate(
            IList<Guid> guidsToBeRemoved,
            IRoom room,
            IPlateFunctionItem plateFunctionItemToExclude)
        {
            var removedPlateFunctionItems = new List<IPlateFunctionItem>();
            // The excluded plate is left out so associations just moved onto it are not stripped
            // again; ToList takes a snapshot because plates are removed from the room after the
            // loop.
            var platesWithData = room.PlateFunctionItems.Where(pfi => pfi.IdPlateFunctionItem != plateFunctionItemToExclude?.IdPlateFunctionItem).ToList();

            foreach (var plateFunctionItem in platesWithData)
            {
                // A plate qualifies when a listed id matches a top-level association or a child
                // inside a multiple mechanism.
                var hasAssociationToRemove = plateFunctionItem
                    .WiringAccessoriesItemMechanismAssociations
                    .Any(association => guidsToBeRemoved.Contains(association.IdWiringAccessoriesItemMechanismAssociation));

                var hasChildToRemove = plateFunctionItem
                    .WiringAccessoriesItemMechanismAssociations.SelectMany(association => association.Children)
                    .Any(childAssociation =>
                        guidsToBeRemoved.Contains(childAssociation.IdWiringAccessoriesItemMechanismAssociation));

                if (hasAssociationToRemove || hasChildToRemove)
                {
                    // Downgrading removes the matched associations and resizes or splits the
                    // plate; only plates left with no association are collected for removal.
                    DowngradePlateFunctionItem(room, plateFunctionItem, guidsToBeRemoved);
                    if (!plateFunctionItem.WiringAccessoriesItemMechanismAssociations.Any())
                    {
                        removedPlateFunctionItems.Add(plateFunctionItem);
                    }
                }
            }

            // Plates are removed after the loop, so the snapshot being enumerated is not changed
            // during enumeration.
            foreach (var plateFunctionItem in removedPlateFunctionItems)
            {
                room.PlateFunctionItems.Remove(plateFunctionItem);
            }

            // The returned plates are the ones deleted from the room, which lets callers refresh
            // whatever still refers to them.
            return removedPlateFunctionItems;
        }

        /// <inheritdoc />
        public void RemoveAutonomousMechanisms(
            IList<Guid> guidsToBeRemoved,
            IRoom room)
        {
            // Ids without a matching autonomous association are ignored, and only the first match
            // per id is removed.
            foreach (var guid in guidsToBeRemoved)
            {
                var association = room.AutonomousWiringAccessoriesItemMechanismAssociations.FirstOrDefault(
                    association => association.IdWiringAccessoriesItemMechanismAssociation == guid);
                if (association != null)
                {
                    room.AutonomousWiringAccessoriesItemMechanismAssociations.Remove(association);
                }
            }
        }

        #endregion

        #region Utils Methods

        /// <inheritdoc />
        public IPlateFunction GetPlateFunctionAvailable(
            int capacity,
            PlateOrientationType plateOrientationType,
            PlateLayoutType plateLayoutType,
            int idWiringAccessoriesRange)
        {
            // Returns the smallest-capacity plate function in the range with the given orientation
            // and layout, a null or default center distance, and at least the requested capacity.
            // Example: capacities 1, 2, 3, 4 and a request of 3 give the capacity-3 plate; a
            // request of 5 gives null.
            return _plateRangeRepository.GetPlateFunctionsForRange(idWiringAccessoriesRange).Where(plateFunction =>
                    plateFunction.PlateOrientationType == plateOrientationType &&
                    plateFunction.PlateLayoutType == plateLayoutType &&
                    (plateFunction.CenterDistance == null ||
                     plateFunction.CenterDistance == DefaultPlateCenterDistance) &&
                    plateFunction.Capacity >= capacity)
                .OrderBy(plateFunction => plateFunction.Capacity).FirstOrDefault();
        }

        /// <inheritdoc />
        public int GetMechanismsSizeFromPlate(IPlateFunctionItem plateFunctionItem)
        {
            // Sums the sizes of top-level associations only, so a multiple mechanism counts with
            // its own function's size and its children are not added; an empty plate gives 0.
            var mechanismSize = 0;

            foreach (var association in plateFunctionItem.WiringAccessoriesItemMechanismAssociations)
            {
                var mechanismFunction = _mechanismFunctionRepository.FindById(association.IdMechanismFunction);
                mechanismSize += mechanismFunction.Size;
            }

            return mechanismSize;
        }

        /// <inheritdoc />
        public bool AddNewSocketItemToRoom(
            IRoom room,
            SocketWiringAccessoriesItem itemToAdd,
            int itemCount,
            bool isDefaultWiringAccesoriesRangeUsed = false)
        {
            // itemCount becomes the order number of the generated associations; the socket joins
            // the room's item list only when generation succeeded.
            var hasAddedSocketItem = GeneratePlateFunctionItemForWiringAccessories(
                room,
                itemToAdd,
                itemCount,
                false,
                isDefaultWiringAccesoriesRangeUsed);

            if (hasAddedSocketItem)
            {
                room.WiringAccessoriesItems.Add(itemToAdd);
            }

            return hasAddedSocketItem;
        }

        /// <inheritdoc />
        public HeatingWiringAccessoriesItem AddNewHeatingItemToRoom(
            IRoom room,
            DataLayer.Portable.Catalog.IWiringAccessoriesItem itemToAdd,
            bool isDefaultWiringAccesoriesRangeUsed = false)
        {
            // Any other input type returns null without changing the room.
            if (itemToAdd.InputType != WiringAccessoriesItemInputType.ConvectorHeating &&
                itemToAdd.InputType != WiringAccessoriesItemInputType.UnderfloorHeating)
            {
                return null;
            }

            var maximumItemCount = itemToAdd.InputType == WiringAccessoriesItemInputType.ConvectorHeating
                ? MaximumConvectorHeating
                : MaximumUnderfloorHeating;

            // Existing items of the same catalog id set both the limit check and the indexes
            // already taken.
            var existingWiringAccessoriesItems = room.WiringAccessoriesItems
                .Where(item => item.IdWiringAccessoriesItem == itemToAdd.Id)
                .OrderBy(item => item.Index).ToList();

            if (existingWiringAccessoriesItems.Count >= maximumItemCount)
            {
                return null;
            }

            // GetNextIndex expects the taken indexes in ascending order, since it uses the last
            // one as the largest.
            var indexes = existingWiringAccessoriesItems
                .Select(r => r.Index).OrderBy(idx => idx).ToList();

            var index = GetNextIndex(indexes, maximumItemCount);

            // Underfloor and convector heating start with their own default power levels taken
            // from the view model constants.
            var heatingItemToAdd = new HeatingWiringAccessoriesItem(itemToAdd)
            {
                Index = index,
                Power = itemToAdd.InputType == WiringAccessoriesItemInputType.UnderfloorHeating
                    ? WiringAccessoriesHeatingPowerItemViewModel.DefaultUnderfloorPowerLevel
                    : WiringAccessoriesHeatingPowerItemViewModel.DefaultConvectorPowerLevel
            };

            // The index doubles as the order number of the generated associations; on failure the
            // room's item list is not changed.
            var hasAddedItem = GeneratePlateFunctionItemForWiringAccessories(room, heatingItemToAdd, index, false,
                isDefaultWiringAccesoriesRangeUsed);

            if (hasAddedItem)
            {
                room.WiringAccessoriesItems.Add(heatingItemToAdd);
                return heatingItemToAdd;
            }

            return null;
        }

        /// <inheritdoc />
        public async Task MoveMechanismToRoomAsync(
            IRoom sourceRoom,
            IRoom destinationRoom,
            IWiringAccessoriesItemMechanismAssociation wiringAccessoriesItemMechanismAssociation)
        {
            // The source plate is looked up only when the destination range lacks the mechanism's
            // function, and before removal, because removal may delete that plate from the source
            // room; the reference still holds its range and types afterwards.
            IPlateFunctionItem plateFunctionItemFromSourceRoom = null;
            // verify if the mechanism function of the association is in the wiring accessories range of the destination room
            var isMechanismFunctionInSameRangeAsRoom =
                IsMechanismFunctionInRange(wiringAccessoriesItemMechanismAssociation.IdMechanismFunction,
                    destinationRoom.IdWiringAccessoriesRange);
            if (!isMechanismFunctionInSameRangeAsRoom)
            {
                plateFunctionItemFromSourceRoom = sourceRoom.PlateFunctionItems.FirstOrDefault(
                    plateFunctionItemFromSourceRoom =>
                        plateFunctionItemFromSourceRoom.WiringAccessoriesItemMechanismAssociations.Contains(
                            wiringAccessoriesItemMechanismAssociation));
            }

            // The association is taken off the source plate before being added to the new one; a
            // source plate left empty is deleted, and a multiple mechanism is dissolved by the
            // downgrade.
            RemoveMechanismsFromPlate(
                new[] { wiringAccessoriesItemMechanismAssociation.IdWiringAccessoriesItemMechanismAssociation },
                sourceRoom, null);

            // and a new plate function item is added for this mechanism
            var plateFunctionItemAdded = AddNewSimplePlate(destinationRoom);
            // When the destination range lacks the function, the new plate keeps the source
            // plate's range, mounting and product type so the mechanism stays valid.
            if (!isMechanismFunctionInSameRangeAsRoom)
            {
                plateFunctionItemAdded.IdWiringAccessoriesRange = plateFunctionItemFromSourceRoom.IdWiringAccessoriesRange;
                plateFunctionItemAdded.IdPlateTexture = plateFunctionItemFromSourceRoom.IdPlateTexture;
                plateFunctionItemAdded.IdRockerTexture = plateFunctionItemFromSourceRoom.IdRockerTexture;
                plateFunctionItemAdded.MountingType = plateFunctionItemFromSourceRoom.MountingType;
                plateFunctionItemAdded.ProductType = plateFunctionItemFromSourceRoom.ProductType;
            }

            plateFunctionItemAdded.WiringAccessoriesItemMechanismAssociations.Add(
                wiringAccessoriesItemMechanismAssociation);

            // The new plate holds only the moved association, so this is that mechanism's size.
            var mechanismsSize =
                GetMechanismsSizeFromPlate(plateFunctionItemAdded);

            var plateFunction = _plateFunctionRepository.FindById(plateFunctionItemAdded.IdPlateFunction);

            // The plate is resized to fit the mechanism, keeping the orientation and layout of the
            // simple plate, in the range the plate now uses.
            var newPlateFunction = GetPlateFunctionAvailable(mechanismsSize, plateFunction.PlateOrientationType,
                plateFunction.PlateLayoutType, plateFunctionItemAdded.IdWiringAccessoriesRange);
            var selectedWiringAccessoriesRange =
                _wiringAccessoriesRangeRepository.FindById(plateFunctionItemAdded.IdWiringAccessoriesRange);

            // Rocker and plate textures come from the destination room, falling back to the
            // defaults of the plate's range; this replaces any textures copied from the source
            // plate above.
            var rockerTexture = destinationRoom.IdRockerTexture;
            var isRockerProductAvailable =
                IsRockerTextureAvailable(plateFunctionItemAdded.IdWiringAccessoriesRange, rockerTexture,
                    wiringAccessoriesItemMechanismAssociation.IdMechanismFunction);

            if (!isRockerProductAvailable)
            {
                rockerTexture = selectedWiringAccessoriesRange.IdTextureRockerDefault;
            }

            var plateTexture = destinationRoom.IdPlateTexture;
            var isPlateProductAvailable = IsPlateTextureAvailable(
                plateFunctionItemAdded.IdWiringAccessoriesRange,
                plateTexture, newPlateFunction.Id);

            if (!isPlateProductAvailable)
            {
                plateTexture = selectedWiringAccessoriesRange.IdTexturePlateDefault;
            }
            plateFunctionItemAdded.IdPlateFunction = newPlateFunction.Id;
            plateFunctionItemAdded.IdPlateTexture = plateTexture;
            plateFunctionItemAdded.IdRockerTexture = rockerTexture;

            // Saves the project held by the state service, so both rooms are expected to belong to
            // it.
            await _projectService.SaveProjectAsync(_projectStateService.Project).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public void UpdateLightingItem(IRoom room, LightingAreaWiringAccessoriesItem lightingAreaWiringAccessoriesItem, int? newCommandPointCount, int idNewLightControlWiringAccessoriesItem)
        {
            // Uses the functions of the current light control in the room's range; when there are
            // none the item is left unchanged, even if a different control was requested.
            var mechanismFunctionsForWiringAccesories = GetDefaultMechanismFunctionsForWiringAccessories(lightingAreaWiringAccessoriesItem.IdLightControlWiringAccessoriesItem, room.IdWiringAccessoriesRange);
            if (mechanismFunctionsForWiringAccesories == null || mechanismFunctionsForWiringAccesories.Any() == false)
            {
                return;
            }

            // Same control: only the count changes, and only for items that already have a control
            // point count different from the new one.
            if (lightingAreaWiringAccessoriesItem.IdLightControlWiringAccessoriesItem == idNewLightControlWiringAccessoriesItem)
            {
                if (lightingAreaWiringAccessoriesItem.ControlPointCount != null && lightingAreaWiringAccessoriesItem.ControlPointCount != newCommandPointCount)
                {
                    lightingAreaWiringAccessoriesItem.ControlPointCount = newCommandPointCount;
                    // Mandatory mechanisms are reconciled first, then mandatory-and-optional ones;
                    // each pass adds or removes associations until the count matches the new
                    // control point count.
                    UpdateMechanismsForLighingItem(room, lightingAreaWiringAccessoriesItem, mechanismFunctionsForWiringAccesories,
                        MechanismItemRelationType.OnlyMandatoryMechanism);
                    UpdateMechanismsForLighingItem(room, lightingAreaWiringAccessoriesItem, mechanismFunctionsForWiringAccesories,
                        MechanismItemRelationType.MandatoryAndOptionalMechanism);
                }
            }
            else
            {
                // A different control replaces every mechanism: the old associations are removed
                // from all project rooms, then new ones are generated with the item's index as
                // order number, in the room's own range.
                lightingAreaWiringAccessoriesItem.IdLightControlWiringAccessoriesItem = idNewLightControlWiringAccessoriesItem;
                lightingAreaWiringAccessoriesItem.ControlPointCount = newCommandPointCount;

                RemoveMechanismsFromPlatesForWiringAccesorriesItem(lightingAreaWiringAccessoriesItem);
                GeneratePlateFunctionItemForWiringAccessories(room, lightingAreaWiringAccessoriesItem, lightingAreaWiringAccessoriesItem.Index);
            }
        }

        /// <inheritdoc />
        public SpecializedCircuitWiringAccessoriesItem AddNewSpecializedItemToRoom(IRoom room,
            DataLayer.Portable.Catalog.IWiringAccessoriesItem itemToAdd, bool isDefaultWiringAccesoriesRangeUsed = false)
        {
            // Same limit-and-index scheme as AddNewHeatingItemToRoom, counting items of the same
            // catalog id.
            var maximumItemCount = MaximumSpecializedCircuits;

            var existingWiringAccessoriesItems = room.WiringAccessoriesItems
                .Where(item => item.IdWiringAccessoriesItem == itemToAdd.Id)
                .OrderBy(item => item.Index).ToList();

            if (existingWiringAccessoriesItems.Count >= maximumItemCount)
            {
                return null;
            }

            var indexes = existingWiringAccessoriesItems
                .Select(r => r.Index).OrderBy(idx => idx).ToList();

            var index = GetNextIndex(indexes, MaximumSpecializedCircuits);

            // The label gets the index as a suffix whenever it is at least 1, which GetNextIndex
            // gives whenever the taken indexes are non-negative. Example: taken indexes {1, 3}
            // give index 2 and the label plus " 2".
            var specializedWiringAccessoriesItem = new SpecializedCircuitWiringAccessoriesItem
            {
                IdWiringAccessoriesItemParent = itemToAdd.Id,
                IdWiringAccessoriesItem = itemToAdd.Id,
                WiringAccessoriesItem = itemToAdd,
                Index = index,
                ApplianceLabel = itemToAdd.Label + (index < 1 ? string.Empty : " " + index.ToString()),
                Caliber = ConstantDefaultSpecializedCircuitsCaliber
            };

            var hasAddedItem = GeneratePlateFunctionItemForWiringAccessories(room, specializedWiringAccessoriesItem, index, false,
                isDefaultWiringAccesoriesRangeUsed);

            if (hasAddedItem)
            {
                room.WiringAccessoriesItems.Add(specializedWiringAccessoriesItem);
                return specializedWiringAccessoriesItem;
            }

            return null;
        }

        /// <inheritdoc />
        public LightingAreaWiringAccessoriesItem AddNewLightingItemToRoom(IRoom room,
            DataLayer.Portable.Catalog.IWiringAccessoriesItem itemToAdd, bool isDefaultWiringAccesoriesRangeUsed = false)
        {
            var maximumItemCount = MaximumLightingAreas;

            var existingWiringAccessoriesItems = room.WiringAccessoriesItems
                .Where(item => item.IdWiringAccessoriesItem == itemToAdd.Id)
                .OrderBy(item => item.Index).ToList();

            if (existingWiringAccessoriesItems.Count >= maximumItemCount)
            {
                return null;
            }

            // The catalog item's first child is the light control group and its default child is
            // the actual control; with no child the id falls back to 0.
            var idLightControlWiringAccessoriesItem = _wiringAccessoriesItemChildrenRepository
                .GetAllChildrenOf(itemToAdd.Id).FirstOrDefault()?.Id ?? 0;

            var idDefaultLightControlWiringAccessoriesItem = _wiringAccessoriesItemChildrenRepository.GetDefaultChildId(idLightControlWiringAccessoriesItem);
            // The default control supplies the starting control point count, which then drives
            // mechanism quantities, and the command label.
            var lightControlWiringAccessorieItem = _wiringAccessoriesItemRepository.FindById(idDefaultLightControlWiringAccessoriesItem);

            var indexes = existingWiringAccessoriesItems
                .Select(r => r.Index).OrderBy(idx => idx).ToList();

            var index = GetNextIndex(indexes, MaximumLightingAreas);

            // The default lighting area of the room's location is looked up once per property;
            // without one the id is 0 and the label empty.
            var lightingAreaWiringAccessoriesItem = new LightingAreaWiringAccessoriesItem
            {
                IdWiringAccessoriesItemParent = itemToAdd.Id,
                IdWiringAccessoriesItem = itemToAdd.Id,
                WiringAccessoriesItem = itemToAdd,
                Index = index,
                IdLightingArea = _locationLightingAreaRepository.GetDefaultLightingArea(room.IdLocation)?.Id ?? 0,
                LightingAreaLabel = _locationLightingAreaRepository.GetDefaultLightingArea(room.IdLocation)?.Label ?? string.Empty,
                IdLightControlWiringAccessoriesItem = idDefaultLightControlWiringAccessoriesItem,
                LightingPointCount = 1,
                ControlPointCount = lightControlWiringAccessorieItem.DefaultControlPointCount,
                CommandLabel = lightControlWiringAccessorieItem.Label
            };

            var hasAddedItem = GeneratePlateFunctionItemForWiringAccessories(room, lightingAreaWiringAccessoriesItem,
                index, false, isDefaultWiringAccesoriesRangeUsed);

            if (hasAddedItem)
            {
                room.WiringAccessoriesItems.Add(lightingAreaWiringAccessoriesItem);
                return lightingAreaWiringAccessoriesItem;
            }

            return null;
        }

        /// <inheritdoc />
        public void RemoveItemFromRoom(IRoom room, IWiringAccessoriesItem wiringAccessoriesItem)
        {
            // Removes the item, then its associations from plates and autonomous lists in every
            // room of the project, and clears its recorded ids.
            room.WiringAccessoriesItems.Remove(wiringAccessoriesItem);
            RemoveMechanismsFromPlatesForWiringAccesorriesItem(wiringAccessoriesItem);
        }

        /// <inheritdoc />
        public IPlateRangeProduct GetProductByPlateFunctionAndPlateTextureAndRange(
            int idPlateFunction,
            int idPlateTexture,
            int idWiringAccessoriesRange,
            MountingType mountingType)
        {
            // No plate range means the plate function is not offered in the range, and null is
            // returned.
            var plateRange = _plateRangeRepository.GetPlateRangeByPlateFunctionAndRange(
                idPlateFunction, idWiringAccessoriesRange);

            var selectedWiringAccessoriesRange =
                _wiringAccessoriesRangeRepository.FindById(idWiringAccessoriesRange);

            if (plateRange != null)
            {
                var plateRangeProducts =
                    _plateRangeProductRepository
                        .GetPlateRangeProductsByPlateRangeAndPlateTexture(plateRange.Id, idPlateTexture);

                // The mounting type narrows the choice only when the range offers both combined
                // and frameless mounting; otherwise the first product with the texture is
                // returned.
                if (selectedWiringAccessoriesRange.AvailableMountingTypes.HasFlag(MountingType.Combined) &&
                    selectedWiringAccessoriesRange.AvailableMountingTypes.HasFlag(MountingType.Frameless))
                {
                    return plateRangeProducts?.FirstOrDefault(plateRangeProduct =>
                        plateRangeProduct.Product.WiringAccessoriesMountingType == mountingType);
                }

                return plateRangeProducts?.FirstOrDefault();
            }

            return null;
        }

        /// <inheritdoc />
        public IMechanismRangeProduct GetRockerProductByMechanismFunctionAndRockerTextureAndRange(
            int idMechanismFunction,
            int idMechanismTexture,
            int idWiringAccessoriesRange)
        {
            var mechanismRange =
                _mechanismRangeRepository.GetMechanismRangeByMechanismFunctionAndRange(idMechanismFunction,
                    idWiringAccessoriesRange);

            if (mechanismRange == null)
            {
                return null;
            }

            // Returns the first rocker product for the texture, or null when the function has a
            // range entry but no such product.
            return 
                _mechanismRangeProductRepository.GetMechanismRangeProducts(mechanismRange.Id, idMechanismTexture,
                    MechanismProductRelationType.Rocker).FirstOrDefault();
        }

        /// <inheritdoc />
        public IMechanismRangeProduct GetMechanismProductByMechanismFunctionAndRange(
            int idMechanismFunction,
            int idMechanismTexture,
            int idWiringAccessoriesRange)
        {
            var mechanismRange =
                _mechanismRangeRepository.GetMechanismRangeByMechanismFunctionAndRange(idMechanismFunction,
                    idWiringAccessoriesRange);

            if (mechanismRange == null)
            {
                return null;
            }

            var mechanismFunction = _mechanismFunctionRepository.FindById(idMechanismFunction);

            // A simple switch is sold as a complete product, so its Complete relation is used;
            // every other function uses the Standard relation.
            var productRelation = mechanismFunction.MechanismFunctionType == MechanismFunctionType.Simpleswitch
                ? MechanismProductRelationType.Complete
                : MechanismProductRelationType.Standard;

            return 
                _mechanismRangeProductRepository.GetMechanismRangeProducts(mechanismRange.Id, idMechanismTexture, productRelation)
                    .FirstOrDefault();
        }

        /// <summary>
        /// Looks the function up in the autonomous range and returns its first product, whatever
        /// the texture; null when there is no autonomous range or the function is not in it.
        /// </summary>
        public IMechanismRangeProduct GetAutonomousMechanismProductByMechanismFunction(
           int idMechanismFunction)
        {
            var autonomousMechanismRange =
                _wiringAccessoriesRangeRepository.GetAutonomousWiringAccessoriesRange();

            if (autonomousMechanismRange == null)
            {
                return null;
            }

            var mechanismRange =
                _mechanismRangeRepository.GetMechanismRangeByMechanismFunctionAndRange(idMechanismFunction,
                    autonomousMechanismRange.Id);

            if (mechanismRange == null)
            {
                return null;
            }

            return 
                _mechanismRangeProductRepository.GetMechanismRangeProductsByMechanismRange(mechanismRange.Id).FirstOrDefault();
        }

        /// <inheritdoc />
        public IPlateRangeProduct GetFrameProductByPlateFunctionAndRange(
            int idPlateFunction,
            bool isClawSelected,
            int idWiringAccessoriesRange,
            ConstructionSiteState constructionSiteState)
        {
            var selectedWiringAccessoriesRange = _wiringAccessoriesRangeRepository.FindById(idWiringAccessoriesRange);

            // Claws are used only on a Full construction site, so any other state ignores the
            // caller's choice.
            if (constructionSiteState != ConstructionSiteState.Full)
            {
                isClawSelected = false;
            }

            // Frames are computed only for ranges that require it; other ranges, or an unknown
            // range, give null.
            if (selectedWiringAccessoriesRange?.IsPlateFrameComputingRequired == true)
            {
                var plateRange =
                    _plateRangeRepository.GetPlateRangeByPlateFunctionAndRange(idPlateFunction, idWiringAccessoriesRange);

                if (plateRange != null)
                {
                    var clawPlateRangeProducts =
                        _plateRangeProductRepository.GetPlateRangeProductsByPlateRange(plateRange.Id)
                            ?.Where(plateRangeProduct =>
                                plateRangeProduct.PlateProductRelationType == PlateProductRelationType.Claw);

                    if (clawPlateRangeProducts != null)
                    {
                        // When claws are allowed and selected, a Claw-fastened product is
                        // preferred; otherwise, or when none exists, the NoClaw product is
                        // returned. Example: isClawSelected true with a construction site state
                        // other than Full gives the NoClaw product.
                        var result = clawPlateRangeProducts.FirstOrDefault(plateRangeProduct =>
                            isClawSelected && plateRangeProduct.Product?.WiringAccessoriesFasteningType ==
                            FasteningType.Claw);

                        if (result != null)
                        {
                            return result;
                        }

                        return clawPlateRangeProducts.FirstOrDefault(plateRangeProduct =>
                            plateRangeProduct.Product?.WiringAccessoriesFasteningType == FasteningType.NoClaw);
                    }
                }
            }

            return null;
        }

        /// <inheritdoc />
        public IEnumerable<IPlateRangeProduct> GetBacklightProductsByPlateFunctionRangeAndMountingType(
            int idPlateFunction, int idWiringAccessoriesRange, MountingType mountingType)
        {
            var plateRange = _plateRangeRepository.GetPlateRangeByPlateFunctionAndRange(idPlateFunction,
                idWiringAccessoriesRange);

            if (plateRange != null)
            {
                // HasFlag with a combined value is true only when both flags are set, so the
                // mounting type filters only for ranges offering both combined and frameless
                // mounting.
                var hasMultipleMountingTypes =
                    plateRange.WiringAccessoriesRange.AvailableMountingTypes.HasFlag(MountingType.Combined | MountingType.Frameless);
                var plateRangeProducts =
                    _plateRangeProductRepository.GetPlateRangeProductsByPlateRange(plateRange.Id);

                // Returns a lazy query over the range's products, or null when the plate function
                // is not in the range.
                return plateRangeProducts?.Where(plateRangeProduct =>
                    plateRangeProduct.PlateProductRelationType == PlateProductRelationType.Backlight &&
                    (!hasMultipleMountingTypes ||
                     plateRangeProduct.Product?.WiringAccessoriesMountingType == mountingType));
            }

            return null;
        }

        /// <inheritdoc />
        public IPlateRangeProduct GetDedicatedPlateProductForBacklight(
             int idPlateFunction, int idPlateTexture, int idWiringAccessoriesRange, MountingType mountingType)
        {
            var plateRange = _plateRangeRepository.GetPlateRangeByPlateFunctionAndRange(idPlateFunction,
                idWiringAccessoriesRange);

            if (plateRange != null)
            {
                var hasMultipleMountingTypes =
                  plateRange.WiringAccessoriesRange.AvailableMountingTypes.HasFlag(MountingType.Combined | MountingType.Frameless);

                // The dedicated backlight plate must match both the plate texture and, for ranges
                // with both mounting types, the mounting type.
                return _plateRangeProductRepository
                    .GetPlateRangeProductsByPlateRange(plateRange.Id)
                    .FirstOrDefault(item =>
                        item.PlateProductRelationType == PlateProductRelationType.BacklightPlate &&
                        item.IdTexture == idPlateTexture &&
                        (!hasMultipleMountingTypes || item.Product.WiringAccessoriesMountingType == mountingType)
                    );
            }

            return null;
        }

        /// <inheritdoc />
        public IPlateRangeProduct GetBacklightProduct(int idPlateFunction, int idWiringAccessoriesRange, int idBacklightProduct, MountingType mountingType)
        {
            var plateRange = _plateRangeRepository.GetPlateRangeByPlateFunctionAndRange(idPlateFunction,
                idWiringAccessoriesRange);

            if (plateRange != null)
            {
                var hasMultipleMountingTypes =
                    plateRange.WiringAccessoriesRange.AvailableMountingTypes.HasFlag(MountingType.Combined | MountingType.Frameless);
                var backlightProducts = _plateRangeProductRepository
                    .GetPlateRangeProductsByPlateRange(plateRange.Id).Where(item =>
                        item.PlateProductRelationType == PlateProductRelationType.Backlight &&
                        (!hasMultipleMountingTypes ||
                         item.Product.WiringAccessoriesMountingType == mountingType));
                // A single candidate is returned whatever idBacklightProduct says; with several,
                // the one with that product id is returned, or null.
                return backlightProducts.Count() == 1 ? backlightProducts.FirstOrDefault() : backlightProducts.FirstOrDefault(plateRangeProductItem => plateRangeProductItem.IdProduct == idBacklightProduct);
            }

            return null;
        }

        /// <inheritdoc />
        public bool IsBacklightAvailable(int idPlateFunction, int idWiringAccessoriesRange, MountingType mountingType)
        {
            var backlightProductRanges =
                GetBacklightProductsByPlateFunctionRangeAndMountingType(idPlateFunction, idWiringAccessoriesRange,
                    mountingType);

            if (backlightProductRanges == null)
            {
                return false;
            }

            // A backlight counts as available only when a candidate actually carries a product; no
            // candidates, or a function outside the range, give false.
            return backlightProductRanges.Any(backlightProductRange => backlightProductRange.Product != null);
        }

        /// <inheritdoc />
        public IList<IWiringAccessoriesItemMechanismFunction>
            GetMechanismFunctionsForWiringAccesoriesAndRelationType(int idWiringAccessoriesItem,
                int idWiringAccessoriesRange, MechanismItemRelationType mechanismItemRelationType)
        {
            // Materialized so callers can enumerate or count the result more than once.
            return _wiringAccessoriesItemMechanismFunctionRepository
                .GetWiringAccessoriesMechanismFunctionsForWiringAccessoriesAndRelationType(idWiringAccessoriesItem,
                    idWiringAccessoriesRange, mechanismItemRelationType).ToList();
        }

        /// <inheritdoc />
        public bool IsPlateFunctionItemVisible(IPlateFunctionItem plateFunctionItem)
        {
            // A plate is visible when any association belongs to a catalog item that is not a
            // hidden room item or cannot be found; an empty plate is not visible. Example: one
            // hidden and one normal item make the plate visible.
            var hasVisibleItem = false;

            foreach (var association in plateFunctionItem.WiringAccessoriesItemMechanismAssociations)
            {
                var wiringAccessoriesItem =
                    _wiringAccessoriesItemRepository.FindById(association.IdWiringAccessoriesItem);
                if (wiringAccessoriesItem == null || wiringAccessoriesItem.IsHiddenRoomItem != true)
                {
                    hasVisibleItem = true;
                    break;
                }
            }

            return hasVisibleItem;
        }

        /// <inheritdoc />
        public bool IsPlateTextureAvailable(int idWiringAccessoriesRange, int idPlateTexture, int idPlateFunction)
        {
            var plateRange =
                _plateRangeRepository.GetPlateRangeByPlateFunctionAndRange(idPlateFunction,
                    idWiringAccessoriesRange);

            if (plateRange != null)
            {
                // Any product of the plate range carrying the texture counts, whatever its
                // relation type or mounting type.
                if (_plateRangeProductRepository
                        .GetPlateRangeProductsByPlateRange(plateRange.Id)?.Any(plateRangeProduct =>
                            plateRangeProduct.IdTexture == idPlateTexture) == true)
                {
                    return true;
                }
            }

            return false;
        }

        /// <inheritdoc />
        public bool IsRockerTextureAvailable(int idWiringAccessoriesRange, int idRockerTexture,
            int idMechanismFunction)
        {
            var mechanismRange =
                _mechanismRangeRepository.GetMechanismRangeByMechanismFunctionAndRange(idMechanismFunction,
                    idWiringAccessoriesRange);

            if (mechanismRange != null)
            {
                // Any product of the mechanism range carrying the texture counts, whatever its
                // relation type.
                if (_mechanismRangeProductRepository
                    .GetMechanismRangeProductsByMechanismRange(mechanismRange.Id)?.Any(
                        mechanismRangeProduct => mechanismRangeProduct.IdTexture == idRockerTexture) == true)
                {
                    return true;
                }
            }

            return false;
        }

        /// <inheritdoc />
        public bool IsPlateFunctionInRange(int idPlateFunction, int idWiringAccessoriesRange)
        {
            var plateRange =
                _plateRangeRepository.GetPlateRangeByPlateFunctionAndRange(idPlateFunction, idWiringAccessoriesRange);

            // A function belongs to a range exactly when a plate range row links them; the
            // mechanism check below uses the same rule.
            return plateRange != null;
        }

        /// <inheritdoc />
        public bool IsMechanismFunctionInRange(int idMechanismFunction, int idWiringAccessoriesRange)
        {
            var mechanismRange =
                _mechanismRangeRepository.GetMechanismRangeByMechanismFunctionAndRange(idMechanismFunction,
                    idWiringAccessoriesRange);

            return mechanismRange != null;
        }

        /// <inheritdoc />
        public bool DoesPlateContainMechanismsReplaceableByMultipleMechanisms(
            IPlateFunctionItem plateFunctionItem)
        {
            // Rows grouped by parent: each group is one multiple mechanism, listing the simple
            // mechanism functions it replaces, with repeats meaning the same function is needed
            // more than once.
            var groupsOfIdsOfMechanismFunctionsForMultipleMechanisms = _mechanismFunctionMechanismRepository.GetAll()
                .GroupBy(mechanismFunctionMechanism => mechanismFunctionMechanism.IdMechanismFunctionParent);

            // Only the plate's simple associations are counted as material for a multiple
            // mechanism.
            var idsOfMechanismFunctionsLoadedInPlate = plateFunctionItem.SimpleMechanismAssociations.Select(
                    association => association.IdMechanismFunction)
                .ToList();

            foreach (var idsOfMechanismFunctionsOfMultipleMechanism in groupsOfIdsOfMechanismFunctionsForMultipleMechanisms)
            {
                // Grouping child ids gives the required count per function. Example: a parent with
                // children A, A, B needs two A and one B, so a plate holding A, A, B, C qualifies
                // and one holding A, B does not.
                var groupIdsMechanismFunctionOfMultipleMechanism = idsOfMechanismFunctionsOfMultipleMechanism.Select(
                        mechanismFunctionMechanism => mechanismFunctionMechanism.IdMechanismFunctionChild)
                    .GroupBy(id => id).ToList();

                var canLoadMultipleMechanism = true;
                foreach (var groupIdsMechanismFunctionOfMultipleMechanismItem in groupIdsMechanismFunctionOfMultipleMechanism)
                {
                    var sameMechanismFunctions = groupIdsMechanismFunctionOfMultipleMechanismItem.Count();

                    var loadedOnePlateSameMechanismFunctions = idsOfMechanismFunctionsLoadedInPlate.Count(id =>
                        id == groupIdsMechanismFunctionOfMultipleMechanismItem.Key);

                    if (loadedOnePlateSameMechanismFunctions < sameMechanismFunctions)
                    {
                        canLoadMultipleMechanism = false;
                        break;
                    }
                }

                // The plate also needs a standard product of that multiple mechanism in its range
                // and rocker texture.
                if (canLoadMultipleMechanism &&
                    HasAssociableProduct(idsOfMechanismFunctionsOfMultipleMechanism.Key,
                        plateFunctionItem.IdWiringAccessoriesRange, plateFunctionItem.IdRockerTexture))
                {
                    return true;
                }
            }

            return false;
        }

        /// <inheritdoc />
        public IPlateFunctionItem TryComputePlateForMultipleMechanisms(
            IPlateFunctionItem plateFunctionItem,
            bool areMultipleMechanismsEnabled, bool shouldCheckTextures = true)
        {
            // Two modes: enabled folds simple mechanisms into multiple ones, disabled splits
            // existing multiples back into their children. Both return a new plate object or null;
            // the original plate's association list is not changed, though the association objects
            // themselves are shared.
            if (areMultipleMechanismsEnabled &&
                !DoesPlateContainMechanismsReplaceableByMultipleMechanisms(plateFunctionItem))
            {
                return null;
            }

            // In split mode a plate without any multiple mechanism has nothing to split.
            if (!areMultipleMechanismsEnabled && !plateFunctionItem.WiringAccessoriesItemMechanismAssociations.Any(
                    association => association.Children.Any()))
            {
                return null;
            }

            // The copy keeps the selection, backlight and claw settings; its plate function is
            // chosen after the associations are known.
            var resultPlateFunctionItem = new PlateFunctionItem
            {
                IdPlateTexture = plateFunctionItem.IdPlateTexture,
                IdRockerTexture = plateFunctionItem.IdRockerTexture,
                IdWiringAccessoriesRange = plateFunctionItem.IdWiringAccessoriesRange,
                IsBacklightSelected = plateFunctionItem.IsBacklightSelected,
                IdBacklightProduct = plateFunctionItem.IdBacklightProduct,
                IsClawSelected = plateFunctionItem.IsClawSelected,
                MountingType = plateFunctionItem.MountingType,
                ProductType = plateFunctionItem.ProductType,
                WiringAccessoriesItemMechanismAssociations = new
                    List<IWiringAccessoriesItemMechanismAssociation>()
            };

            if (areMultipleMechanismsEnabled)
            {
                var groupsOfIdsOfMechanismFunctionsForMultipleMechanisms = _mechanismFunctionMechanismRepository
                    .GetAll().GroupBy(mechanismFunctionMechanism =>
                        mechanismFunctionMechanism.IdMechanismFunctionParent);


                // Working copy of the associations; each one folded into a multiple is removed
                // from it, so it cannot be used twice.
                var availableMechanisms =
                    plateFunctionItem.WiringAccessoriesItemMechanismAssociations.ToList();

                foreach (var idsOfMechanismFunctionsOfMultipleMechanism in
                         groupsOfIdsOfMechanismFunctionsForMultipleMechanisms)
                {
                    var groupedIdsOfMechanismFunctionOfMultipleMechanism =
                        idsOfMechanismFunctionsOfMultipleMechanism.Select(mechanismFunctionMechanism =>
                                mechanismFunctionMechanism.IdMechanismFunctionChild).GroupBy(id => id)
                            .ToList();

                    var shouldReplaceSimpleMechanismsWithMultipleMechanism = true;

                    // The loop repeats the same parent as long as enough associations remain.
                    // Example: a parent with children A and B on a plate holding A, B, A, B, C
                    // yields two multiple mechanisms and C left over.
                    while (shouldReplaceSimpleMechanismsWithMultipleMechanism &&
                           HasAssociableProduct(idsOfMechanismFunctionsOfMultipleMechanism.Key,
                               plateFunctionItem.IdWiringAccessoriesRange, plateFunctionItem.IdRockerTexture))
                    {
                        foreach (var groupIdsMechanismFunctionOfMultipleMechanism in
                                 groupedIdsOfMechanismFunctionOfMultipleMechanism)
                        {
                            var sameMechanismFunctions =
                                groupIdsMechanismFunctionOfMultipleMechanism.Count();

                            var loadedMechanismFunctions =
                                availableMechanisms.Count(association =>
                                    association.IdMechanismFunction ==
                                    groupIdsMechanismFunctionOfMultipleMechanism.Key);

                            if (loadedMechanismFunctions >= sameMechanismFunctions)
                            {
                                continue;
                            }

                            shouldReplaceSimpleMechanismsWithMultipleMechanism = false;
                            break;
                        }

                        if (shouldReplaceSimpleMechanismsWithMultipleMechanism &&
                            HasAssociableProduct(idsOfMechanismFunctionsOfMultipleMechanism.Key,
                                plateFunctionItem.IdWiringAccessoriesRange, plateFunctionItem.IdRockerTexture))
                        {
                            var parentAssociation =
                                new WiringAccessoriesItemMechanismAssociation
                                {
                                    IdMechanismFunction = idsOfMechanismFunctionsOfMultipleMechanism.Key
                                };

                            // Each child row takes the first remaining association of its
                            // function; since taken ones are removed, repeated child rows pick
                            // distinct associations.
                            foreach (var children in idsOfMechanismFunctionsOfMultipleMechanism)
                            {
                                var existingAssociation = availableMechanisms.FirstOrDefault(association => association.IdMechanismFunction == children.IdMechanismFunctionChild);
                                availableMechanisms.Remove(existingAssociation);
                                parentAssociation.Children.Add(existingAssociation);

                            }

                            resultPlateFunctionItem.WiringAccessoriesItemMechanismAssociations.Add(parentAssociation);

                            // Tries the same multiple mechanism again on what is left.
                            continue;
                        }

                        break;
                    }
                }

                // Leftover simple associations are placed after the multiples, so the association
                // order can differ from the original plate.
                foreach (var association in availableMechanisms)
                {
                    resultPlateFunctionItem.WiringAccessoriesItemMechanismAssociations.Add(association);
                }
            }
            else
            {
                foreach (var association in plateFunctionItem.WiringAccessoriesItemMechanismAssociations)
                {
                    if (association.Children.Any())
                    {
                        // The children take the place of their parent in the result, in their
                        // stored order.
                        association.Children.ForEach(item =>
                            resultPlateFunctionItem.WiringAccessoriesItemMechanismAssociations.Add(item));
                    }
                    else
                    {
                        resultPlateFunctionItem.WiringAccessoriesItemMechanismAssociations.Add(association);
                    }
                }
            }

            // The new plate function must fit the resulting size while keeping the old
            // orientation, layout and center distance; null when none fits.
            var mechanismsSize = GetMechanismsSizeFromPlate(resultPlateFunctionItem);
            var oldPlateFunction = _plateFunctionRepository.FindById(plateFunctionItem.IdPlateFunction);

            var newPlateFunction = GetTheSmallestPlateFunctionAvailable(plateFunctionItem.IdWiringAccessoriesRange, mechanismsSize,
                oldPlateFunction.PlateOrientationType, oldPlateFunction.PlateLayoutType, oldPlateFunction.CenterDistance);

            if (newPlateFunction != null)
            {
                resultPlateFunctionItem.IdPlateFunction = newPlateFunction.Id;

                // With texture checking, a result is returned only when its own textures are fully
                // compatible, without substituting the plate function; otherwise null tells
                // callers to keep the original plate.
                if (shouldCheckTextures)
                {
                    var checkTexturesCanBeAppliedResult = CheckIfTexturesCanBeAppliedForPlateFunctionItem(
                        resultPlateFunctionItem,
                        resultPlateFunctionItem.IdWiringAccessoriesRange,
                        resultPlateFunctionItem.IdPlateTexture,
                        resultPlateFunctionItem.IdRockerTexture,
                        out _);

                    if (checkTexturesCanBeAppliedResult == TextureCompatibility.Compatible)
                    {
                        return resultPlateFunctionItem;
                    }
                }
                else
                {
                    return resultPlateFunctionItem;
                }
            }

            return null;
        }

        /// <inheritdoc />
        public IMechanismRangeProduct GetCompleteMechanismProduct(IPlateFunctionItem plateFunctionItem)
        {
            // Complete products apply only to plates assembled with an adapter.
            if (plateFunctionItem.ProductType != WiringAccessoriesProductType.AssembledWithAdapter)
            {
                return null;
            }

            // A single mechanism uses its own function's complete product for the rocker texture,
            // filtered by the plate's mounting type.
            if (plateFunctionItem.WiringAccessoriesItemMechanismAssociations.Count == 1)
            {
                var idMechanismFunction =
                    plateFunctionItem.WiringAccessoriesItemMechanismAssociations[0].IdMechanismFunction;

                var mechanismRange =
                    _mechanismRangeRepository.GetMechanismRangeByMechanismFunctionAndRange(idMechanismFunction,
                        plateFunctionItem.IdWiringAccessoriesRange);

                return _mechanismRangeProductRepository.GetMechanismRangeProducts(mechanismRange.Id,
                        plateFunctionItem.IdRockerTexture, MechanismProductRelationType.Complete)
                    .FirstOrDefault(item => item.Product.WiringAccessoriesMountingType == plateFunctionItem.MountingType);
            }


            var plateFunction = _plateFunctionRepository.FindById(plateFunctionItem.IdPlateFunction);
            // The plate's orientation picks which complete multiple mechanism variant fits;
            // anything but horizontal maps to vertical.
            var completeMultipleMechanismOrientationType =
                plateFunction.PlateOrientationType == PlateOrientationType.Horizontal
                    ? CompleteMultipleMechanismOrientationType.Horizontal
                    : CompleteMultipleMechanismOrientationType.Vertical;

            var groupsOfIdsOfMechanismFunctionsForMultipleMechanisms = _mechanismFunctionMechanismRepository
                .GetAll().GroupBy(mechanismFunctionMechanism =>
                    mechanismFunctionMechanism.IdMechanismFunctionParent);

            // The plate's sorted top-level function ids are compared with each multiple
            // mechanism's sorted children, and every parent passing ContainsSameItems becomes a
            // candidate.
            var idChildrenMechanismFunctions = plateFunctionItem.WiringAccessoriesItemMechanismAssociations
                .Select(item => item.IdMechanismFunction)
                .OrderBy(item => item);

            var idParentMechanismFunctions = new List<int>();

            foreach (var mechanisFunctionMechanismGrouping in groupsOfIdsOfMechanismFunctionsForMultipleMechanisms)
            {
                var idChildMechanismFunctions = mechanisFunctionMechanismGrouping
                    .Select(item => item.IdMechanismFunctionChild)
                    .OrderBy(item => item);

                if (idChildMechanismFunctions.ContainsSameItems(idChildrenMechanismFunctions))
                {
                    idParentMechanismFunctions.Add(mechanisFunctionMechanismGrouping.Key);
                }
            }

            foreach (var idParentInMechanismFunctions in idParentMechanismFunctions)
            {
                var mechanismRange =
                    _mechanismRangeRepository.GetMechanismRangeByMechanismFunctionAndRange(
                        idParentInMechanismFunctions,
                        plateFunctionItem.IdWiringAccessoriesRange);

                // The first candidate present in the range with the matching orientation supplies
                // the complete product; a candidate not in the range is skipped through the null
                // check.
                if (mechanismRange?.MechanismFunction.CompleteMultipleMechanismOrientationType ==
                    completeMultipleMechanismOrientationType)
                {
                    return _mechanismRangeProductRepository.GetMechanismRangeProducts(mechanismRange.Id,
                            plateFunctionItem.IdRockerTexture, MechanismProductRelationType.Complete)
                        .FirstOrDefault(item => item.Product.WiringAccessoriesMountingType == plateFunctionItem.MountingType);
                }
            }

            return null;
        }

        /// <summary>
        /// True as soon as a top-level association is a simple switch; children inside multiple
        /// mechanisms are not examined, and an empty plate gives false.
        /// </summary>
        public bool HasAloneMechanism(IPlateFunctionItem plateFunctionItem)
        {
            foreach (var association in plateFunctionItem.WiringAccessoriesItemMechanismAssociations)
            {
                var mechanismFunction = _mechanismFunctionRepository.FindById(association.IdMechanismFunction);

                if (mechanismFunction.MechanismFunctionType == MechanismFunctionType.Simpleswitch)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        public bool CheckIfMechanismIsAvailableInRangeOfRoom(IRoom room, DataLayer.Portable.Catalog.IWiringAccessoriesItem itemToCheck)
        {
            // Checks, without changing anything, the availability that
            // GeneratePlateFunctionItemForWiringAccessories requires. A lighting item is judged by
            // its default light control, resolved the same way as in AddNewLightingItemToRoom.
            IList<IWiringAccessoriesItemMechanismFunction> mandatoryMechanismFunctions = new List<IWiringAccessoriesItemMechanismFunction>();
            if (itemToCheck.InputType == WiringAccessoriesItemInputType.LightingSingleOrMultipleAdjustment)
            {
                var idLightControlWiringAccessoriesItem = _wiringAccessoriesItemChildrenRepository
                .GetAllChildrenOf(itemToCheck.Id).FirstOrDefault()?.Id ?? 0;

                var idDefaultLightControlWiringAccessoriesItem = _wiringAccessoriesItemChildrenRepository.GetDefaultChildId(idLightControlWiringAccessoriesItem);
                mandatoryMechanismFunctions = GetDefaultMechanismFunctionsForWiringAccessories(idDefaultLightControlWiringAccessoriesItem, room.IdWiringAccessoriesRange);
            }
            else
            {
                mandatoryMechanismFunctions = GetDefaultMechanismFunctionsForWiringAccessories(itemToCheck.Id, room.IdWiringAccessoriesRange);
            }

            // With no function for the room's range, the answer comes from
            // HasAnyMechanismFunction, the same call Generate uses to decide whether to try the
            // autonomous fallback.
            if (mandatoryMechanismFunctions.Any() == false)
            {
                return _wiringAccessoriesItemMechanismFunctionRepository.HasAnyMechanismFunction(itemToCheck.Id);
            }

            // Every mechanism function must have a range entry not marked UnAvailable.
            foreach (var item in mandatoryMechanismFunctions)
            {
                var mechanismRange =
                    _mechanismRangeRepository.GetMechanismRangeByMechanismFunctionAndRange(item.IdMechanismFunction, room.IdWiringAccessoriesRange);

                if (mechanismRange.WiringAccessoriesState == WiringAccessoriesState.UnAvailable)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region Private Methods

        private IList<IWiringAccessoriesItemMechanismFunction> GetDefaultMechanismFunctionsForWiringAccessories(
            int idWiringAccessoriesItem, int idWiringAccessoriesRange)
        {
            // The repository filters the item's mechanism functions by range; the result is
            // materialized so callers can test and enumerate it more than once.
            return _wiringAccessoriesItemMechanismFunctionRepository.GetWiringAccessoriesMechanismFunctionsForWiringAccessories(
                    idWiringAccessoriesItem, idWiringAccessoriesRange)
                .ToList();
        }

        private IWiringAccessoriesItemMechanismFunction GetDefaultMechanismFunctionsForAutonomousProducts(
            int idWiringAccessoriesItem)
        {
            // May return null, which GeneratePlateFunctionItemForWiringAccessories treats as
            // "cannot be placed".
            return _wiringAccessoriesItemMechanismFunctionRepository
                .GetWiringAccessoriesAutonomousDefaultMechanism(idWiringAccessoriesItem);
        }

        private bool HasAssociableProduct(int idMechanismFunctionParent, int idWiringAccessoriesRange, int idRockerTexture)
        {
            var mechanismRange =
                _mechanismRangeRepository.GetMechanismRangeByMechanismFunctionAndRange(idMechanismFunctionParent,
                    idWiringAccessoriesRange);

            if (mechanismRange == null)
            {
                return false;
            }

            // True when the multiple mechanism exists in the range with at least one Standard
            // product in the given rocker texture.
            return _mechanismRangeProductRepository
                .GetMechanismRangeProducts(mechanismRange.Id, idRockerTexture,
                    MechanismProductRelationType.Standard).Any();
        }

        private void ComputeAutonomousProducts(
          IRoom room,
          IWiringAccessoriesItem wiringAccessoriesItem,
          IWiringAccessoriesItemMechanismFunction wiringAccessoriesItemMechanismFunction,
          int orderNumber)
        {
            // The autonomous association is not put on a plate; its id is recorded on the item so
            // project-wide removal finds it in the room's autonomous list.
            var autonomousAssociation = new WiringAccessoriesItemMechanismAssociation
            {
                IdMechanismFunction = wiringAccessoriesItemMechanismFunction.IdMechanismFunction,
                IdWiringAccessoriesItem = wiringAccessoriesItem.IdWiringAccessoriesItem,
                MechanismItemRelationType = wiringAccessoriesItemMechanismFunction.MechanismItemRelationType,
                WiringAccesoriesItemOrderNumber = orderNumber
            };

            wiringAccessoriesItem?.WiringAccessoriesItemMechanismAssociationIds.Add(autonomousAssociation.IdWiringAccessoriesItemMechanismAssociation);
            room.AutonomousWiringAccessoriesItemMechanismAssociations.Add(autonomousAssociation);

        }

        private void ComputePlateFunctionItemAndAddToRoom(
            IRoom room,
            IWiringAccessoriesItem wiringAccessoriesItem,
            IWiringAccessoriesItemMechanismFunction wiringAccessoriesItemMechanismFunction,
            int orderNumber,
            bool isDoublePlateRequired = false,
            bool isDefaultWiringAccesoriesRangeUsed = false)
        {
            // Set when the association joins an existing plate; in that case no new plate is
            // created.
            var roomHasBeenAdded = false;

            var selectedWiringAccessoriesRange =
                isDefaultWiringAccesoriesRangeUsed
                    ? _wiringAccessoriesRangeRepository.GetDefaultWiringAccessoriesRange()
                    : _wiringAccessoriesRangeRepository.FindById(room.IdWiringAccessoriesRange);

            var wiringAccessoriesItemMechanismAssociation = new WiringAccessoriesItemMechanismAssociation
            {
                IdMechanismFunction = wiringAccessoriesItemMechanismFunction.IdMechanismFunction,
                IdWiringAccessoriesItem = wiringAccessoriesItem.IdWiringAccessoriesItem,
                MechanismItemRelationType = wiringAccessoriesItemMechanismFunction.MechanismItemRelationType,
                WiringAccesoriesItemOrderNumber = orderNumber
            };

            // The id is recorded before placement, so removal can find the association whichever
            // plate it ends up on.
            wiringAccessoriesItem?.WiringAccessoriesItemMechanismAssociationIds.Add(wiringAccessoriesItemMechanismAssociation.IdWiringAccessoriesItemMechanismAssociation);

            // Swedish shower rule: a socket with a non-removable switch joins the plate in the
            // same range that holds a bathroom cabinet, while that plate has fewer than four
            // associations.
            if (_marketFeatureService.IsSwedishMarket &&
                wiringAccessoriesItem.WiringAccessoriesItem.RoomApplianceType == RoomApplianceType.PowerSocketNonRemovableSwitch &&
                _locationRepository.FindById(room.IdLocation).LocationType == LocationType.Shower)
            {
                var plateFunctionItem = room.PlateFunctionItems.FirstOrDefault(plate =>
                    plate.IdWiringAccessoriesRange == selectedWiringAccessoriesRange.Id &&
                    plate.WiringAccessoriesItemMechanismAssociations.Any(item =>
                        _wiringAccessoriesItemRepository.FindById(item.IdWiringAccessoriesItem).RoomApplianceType ==
                        RoomApplianceType.BathroomCabinet));

                if (plateFunctionItem != null &&
                    plateFunctionItem.WiringAccessoriesItemMechanismAssociations.Count < ConstantMaximumTvMultiplePlateCount)
                {
                    roomHasBeenAdded = AddMechanismToPlate(room, plateFunctionItem,
                        wiringAccessoriesItemMechanismAssociation, false, isDefaultWiringAccesoriesRangeUsed);
                }
            }

            // Swedish pairing rule, for power sockets and lighting controls only. Candidate plates
            // use the room's current textures and range, and pairing stops once a vertical plate
            // already holds exactly one lighting control and one power socket.
            if (_marketFeatureService.IsSwedishMarket)
            {
                if (wiringAccessoriesItem.WiringAccessoriesItem.RoomApplianceType ==
                    RoomApplianceType.PowerSocket ||
                    wiringAccessoriesItem.WiringAccessoriesItem.InputType ==
                    WiringAccessoriesItemInputType.LightingSingleOrMultipleAdjustment)
                {
                    var mechanismItemsInRoomWithoutMultiple = room.PlateFunctionItems.Where(plate =>
                        plate.IdPlateTexture == room.IdPlateTexture && plate.IdRockerTexture == room.IdRockerTexture &&
                        plate.IdWiringAccessoriesRange == room.IdWiringAccessoriesRange);

                    // verify that no existing plate already combines a lighting control with a power socket
                    if (!mechanismItemsInRoomWithoutMultiple.Any(plate =>
                            plate.WiringAccessoriesItemMechanismAssociations.Count == 2 &&
                            plate.WiringAccessoriesItemMechanismAssociations.Any(item =>
                                _wiringAccessoriesItemRepository.FindById(item.IdWiringAccessoriesItem).InputType ==
                                WiringAccessoriesItemInputType.LightingSingleOrMultipleAdjustment) &&
                            plate.WiringAccessoriesItemMechanismAssociations.Any(item =>
                                _wiringAccessoriesItemRepository.FindById(item.IdWiringAccessoriesItem)
                                    .RoomApplianceType == RoomApplianceType.PowerSocket) &&
                            _plateFunctionRepository.FindById(plate.IdPlateFunction).PlateOrientationType ==
                            PlateOrientationType.Vertical))
                    {
                        // a power socket joins a plate that holds a single lighting control
                        if (wiringAccessoriesItem.WiringAccessoriesItem.RoomApplianceType ==
                            RoomApplianceType.PowerSocket)
                        {
                            // Example: a room with one plate holding a single lighting control;
                            // adding a power socket appends it there and the plate becomes
                            // vertical. A second socket then finds the pair exists and gets its
                            // own plate.
                            var plateFunctionItem = mechanismItemsInRoomWithoutMultiple.FirstOrDefault(plate =>
                                plate.WiringAccessoriesItemMechanismAssociations.Count == 1 &&
                                plate.WiringAccessoriesItemMechanismAssociations.Any(item =>
                                    _wiringAccessoriesItemRepository.FindById(item.IdWiringAccessoriesItem)
                                        .InputType == WiringAccessoriesItemInputType.LightingSingleOrMultipleAdjustment));

                            // When no suitable plate exists, FirstOrDefault gives null and
                            // AddMechanismToPlate returns false, so a new plate is created below.
                            roomHasBeenAdded = AddMechanismToPlate(room, plateFunctionItem,
                                wiringAccessoriesItemMechanismAssociation, false, isDefaultWiringAccesoriesRangeUsed);
                        }
                        else if (
                            // a lighting control joins a plate that holds a single power socket
                            wiringAccessoriesItem.WiringAccessoriesItem.InputType ==
                            WiringAccessoriesItemInputType.LightingSingleOrMultipleAdjustment)
                        {
                            var plate = mechanismItemsInRoomWithoutMultiple.FirstOrDefault(plate =>
                                plate.WiringAccessoriesItemMechanismAssociations.Count == 1 &&
                                plate.WiringAccessoriesItemMechanismAssociations.Any(item =>
                                    _wiringAccessoriesItemRepository.FindById(item.IdWiringAccessoriesItem)
                                        .RoomApplianceType == RoomApplianceType.PowerSocket));

                            // Inserted at position 0 so the lighting control comes before the
                            // socket already on the plate.
                            roomHasBeenAdded =
                                AddMechanismToPlate(room, plate, wiringAccessoriesItemMechanismAssociation, true,
                                    isDefaultWiringAccesoriesRangeUsed);
                        }
                    }
                }
            }

            // Double plate: the mechanism joins the first plate holding exactly one association of
            // the same catalog item; the result replaces any earlier result of the market rules.
            if (isDoublePlateRequired)
            {
                var plateFunctionItem = room.PlateFunctionItems.FirstOrDefault(item =>
                    item.WiringAccessoriesItemMechanismAssociations.Count == 1 && item
                        .WiringAccessoriesItemMechanismAssociations.First().IdWiringAccessoriesItem ==
                    wiringAccessoriesItem.IdWiringAccessoriesItem);

                roomHasBeenAdded =
                    AddMechanismToPlate(room, plateFunctionItem, wiringAccessoriesItemMechanismAssociation, false,
                        isDefaultWiringAccesoriesRangeUsed);
            }

            if (roomHasBeenAdded)
            {
                return;
            }

            // A new plate is sized to this mechanism's function, horizontal with standard layout.
            var availablePlateFunction = GetPlateFunctionAvailable(wiringAccessoriesItemMechanismFunction.MechanismFunction.Size, PlateOrientationType.Horizontal, PlateLayoutType.Standard, selectedWiringAccessoriesRange.Id);

            int rockerTexture;
            int plateTexture;

            // The default range always uses its default textures; otherwise the room's textures
            // are kept where the range offers them and defaulted one by one where it does not.
            if (isDefaultWiringAccesoriesRangeUsed)
            {
                rockerTexture = selectedWiringAccessoriesRange.IdTextureRockerDefault;
                plateTexture = selectedWiringAccessoriesRange.IdTexturePlateDefault;
            }
            else
            {
                rockerTexture = room.IdRockerTexture;
                if (IsRockerTextureAvailable(room.IdWiringAccessoriesRange, rockerTexture,
                    wiringAccessoriesItemMechanismFunction.MechanismFunction.Id) == false)
                {
                    rockerTexture = selectedWiringAccessoriesRange.IdTextureRockerDefault;
                }

                plateTexture = room.IdPlateTexture;
                if (IsPlateTextureAvailable(room.IdWiringAccessoriesRange, plateTexture,
                    availablePlateFunction.Id) == false)
                {
                    plateTexture = selectedWiringAccessoriesRange.IdTexturePlateDefault;
                }
            }

            var plateFunctionItemToBeAdded = new PlateFunctionItem
            {
                IdPlateFunction = availablePlateFunction.Id,
                IdPlateTexture = plateTexture,
                IdRockerTexture = rockerTexture,
                IdWiringAccessoriesRange = selectedWiringAccessoriesRange.Id,
                MountingType = isDefaultWiringAccesoriesRangeUsed
                    ? selectedWiringAccessoriesRange.AvailableMountingTypes.HasFlag(MountingType.Combined)
                        ? MountingType.Combined
                        : MountingType.Frameless
                    : room.MountingType,
                ProductType = isDefaultWiringAccesoriesRangeUsed
                    ? selectedWiringAccessoriesRange.AvailableProductTypes.HasFlag(WiringAccessoriesProductType.Individual)
                        ? WiringAccessoriesProductType.Individual
                        : WiringAccessoriesProductType.AssembledWithAdapter
                    : room.ProductType,
                WiringAccessoriesItemMechanismAssociations =
                    new List<IWiringAccessoriesItemMechanismAssociation>
                        {wiringAccessoriesItemMechanismAssociation}
            };

            // In visible-only rooms a plate holding only a hidden item gets the range defaults.
            if (room.AreTexturesAppliedOnlyForVisiblePlates && !IsPlateFunctionItemVisible(plateFunctionItemToBeAdded))
            {
                plateFunctionItemToBeAdded.IdPlateTexture = selectedWiringAccessoriesRange.IdTexturePlateDefault;
                plateFunctionItemToBeAdded.IdRockerTexture = selectedWiringAccessoriesRange.IdTextureRockerDefault;
            }

            room.PlateFunctionItems.Add(plateFunctionItemToBeAdded);

            // Swedish shower rule, reverse direction: when this new plate is the room's only
            // bathroom cabinet plate, non-removable-switch sockets sitting alone on plates with
            // the same range and textures move onto it.
            if (_marketFeatureService.IsSwedishMarket &&
                wiringAccessoriesItem.WiringAccessoriesItem.RoomApplianceType == RoomApplianceType.BathroomCabinet &&
                _locationRepository.FindById(room.IdLocation).LocationType == LocationType.Shower &&
                room.PlateFunctionItems.Count(plate =>
                    plate.WiringAccessoriesItemMechanismAssociations.Any(item =>
                        _wiringAccessoriesItemRepository.FindById(item.IdWiringAccessoriesItem).RoomApplianceType ==
                        RoomApplianceType.BathroomCabinet)) == 1)
            {
                var associationsToMove = room.PlateFunctionItems
                    .Where(plate =>
                        plate.IdWiringAccessoriesRange == plateFunctionItemToBeAdded.IdWiringAccessoriesRange &&
                        plate.IdPlateTexture == plateFunctionItemToBeAdded.IdPlateTexture &&
                        plate.IdRockerTexture == plateFunctionItemToBeAdded.IdRockerTexture &&
                        plate.WiringAccessoriesItemMechanismAssociations.Count == 1)
                    .SelectMany(plate => plate.WiringAccessoriesItemMechanismAssociations.Where(item =>
                        _wiringAccessoriesItemRepository.FindById(item.IdWiringAccessoriesItem).RoomApplianceType ==
                        RoomApplianceType.PowerSocketNonRemovableSwitch))
                    .ToList();

                foreach (var association in associationsToMove)
                {
                    if (AddMechanismToPlate(room, plateFunctionItemToBeAdded, association, false,
                        isDefaultWiringAccesoriesRangeUsed))
                    {
                        // The new plate is excluded from removal so the moved association stays on
                        // it, while its old plate, now empty, is deleted from the room.
                        RemoveMechanismsFromPlate(
                            new[] { association.IdWiringAccessoriesItemMechanismAssociation },
                            room, plateFunctionItemToBeAdded);
                    }

                    // Moving stops once the cabinet plate reaches the association limit.
                    if (plateFunctionItemToBeAdded.WiringAccessoriesItemMechanismAssociations.Count >=
                        ConstantMaximumTvMultiplePlateCount)
                    {
                        return;
                    }
                }
            }
        }

        private bool AddMechanismToPlate(IRoom room, IPlateFunctionItem existingPlate,
            IWiringAccessoriesItemMechanismAssociation wiringAccessoriesItemMechanismAssociation,
            bool isToBeAddedAsFirstItem = false, bool isDefaultWiringAccesoriesRangeUsed = false)
        {
            // Callers pass FirstOrDefault results straight in, so a null plate simply means
            // nothing was added.
            if (existingPlate == null)
            {
                return false;
            }

            var selectedWiringAccessoriesRange = isDefaultWiringAccesoriesRangeUsed
                ? _wiringAccessoriesRangeRepository
                    .GetDefaultWiringAccessoriesRange()
                : _wiringAccessoriesRangeRepository
                    .FindById(room.IdWiringAccessoriesRange);

            var mechanismFunction =
                _mechanismFunctionRepository.FindById(wiringAccessoriesItemMechanismAssociation
                    .IdMechanismFunction);

            var plateFunction = _plateFunctionRepository.FindById(existingPlate.IdPlateFunction);
            // The plate is always resized to a vertical plate function of the same layout fitting
            // existing plus new size. Example: a size-1 mechanism added to a plate holding size 1
            // needs the smallest vertical plate of capacity 2 or more.
            var mechanismsSize = GetMechanismsSizeFromPlate(existingPlate);

            var newPlateFunctionInAddition = GetPlateFunctionAvailable(mechanismsSize + mechanismFunction.Size,
                PlateOrientationType.Vertical, plateFunction.PlateLayoutType, selectedWiringAccessoriesRange.Id);

            // When no plate function fits, the plate is left untouched and the caller creates a
            // new plate instead.
            if (newPlateFunctionInAddition == null)
            {
                return false;
            }

            existingPlate.IdPlateFunction = newPlateFunctionInAddition.Id;

            if (isToBeAddedAsFirstItem)
            {
                existingPlate
                    .WiringAccessoriesItemMechanismAssociations
                    .Insert(0, wiringAccessoriesItemMechanismAssociation);
            }
            else
            {
                existingPlate
                    .WiringAccessoriesItemMechanismAssociations
                    .Add(wiringAccessoriesItemMechanismAssociation);
            }

            // For the default range the whole plate is reset to that range, its default textures
            // and preferred mounting and product types.
            if (isDefaultWiringAccesoriesRangeUsed)
            {
                existingPlate.IdWiringAccessoriesRange = selectedWiringAccessoriesRange.Id;
                existingPlate.IdRockerTexture = selectedWiringAccessoriesRange.IdTextureRockerDefault;
                existingPlate.IdPlateTexture = selectedWiringAccessoriesRange.IdTexturePlateDefault;
                existingPlate.MountingType = selectedWiringAccessoriesRange.AvailableMountingTypes.HasFlag(MountingType.Combined) ? MountingType.Combined : MountingType.Frameless;
                existingPlate.ProductType = selectedWiringAccessoriesRange.AvailableProductTypes.HasFlag(WiringAccessoriesProductType.Individual) ? WiringAccessoriesProductType.Individual : WiringAccessoriesProductType.AssembledWithAdapter;
            }
            else
            {
                // Otherwise the rocker texture is checked against the new mechanism's function
                // only, the plate texture against the new plate function, and the plate follows
                // the room's range, mounting and product type.
                if (IsRockerTextureAvailable(room.IdWiringAccessoriesRange, existingPlate.IdRockerTexture,
                    wiringAccessoriesItemMechanismAssociation.IdMechanismFunction) == false)
                {
                    existingPlate.IdRockerTexture = selectedWiringAccessoriesRange.IdTextureRockerDefault;
                }

                if (IsPlateTextureAvailable(room.IdWiringAccessoriesRange, existingPlate.IdPlateTexture,
                    newPlateFunctionInAddition.Id) == false)
                {
                    existingPlate.IdPlateTexture = selectedWiringAccessoriesRange.IdTexturePlateDefault;
                }

                if (existingPlate.IdWiringAccessoriesRange != room.IdWiringAccessoriesRange)
                {
                    existingPlate.IdWiringAccessoriesRange = room.IdWiringAccessoriesRange;
                    existingPlate.MountingType = room.MountingType;
                    existingPlate.ProductType = room.ProductType;
                }
            }

            return true;

        }

        /// <summary>
        /// Returns the lowest free index from 1 to maxIndex minus 1, or one above the last taken
        /// index when all those are used; an empty list gives 1. Examples with maxIndex 20: [1, 2,
        /// 4] gives 3; with maxIndex 3, [1, 2] gives 3.
        /// </summary>
        private int GetNextIndex(List<int> itemIndexes, int maxIndex)
        {
            var index = 0;
            if (itemIndexes.Count() > 0)
            {
                for (var i = 1; i < maxIndex; i++)
                {
                    if (itemIndexes.Contains(i) == false)
                    {
                        index = i;
                        break;
                    }
                }

                if (index == 0)
                {
                    index = itemIndexes.Last() + 1;
                }
            }
            else
            {
                index = 1;
            }

            return index;
        }

        private IEnumerable<IComfortLevelItemQuantityLocation> GetQuantities(int idLocation, int idComfortLevel)
        {
            // Lazily filtered to the location, so each enumeration queries the repository again.
            return _comfortLevelItemQuantityLocationRepository.GetItemsForComfortLevel(idComfortLevel)
                .Where(item => item.IdLocation == idLocation);
        }

        private void RemoveMechanismsFromPlatesForWiringAccesorriesItem(IWiringAccessoriesItem wiringAccessoriesItem)
        {
            // Removal covers plate associations and autonomous associations in every room, since a
            // mechanism may have been moved to another room.
            var wiringAccessoriesMechanismFunctionAssociationIds = wiringAccessoriesItem.WiringAccessoriesItemMechanismAssociationIds;

            foreach (var room in _projectRoomService.GetRooms(_projectStateService.Project))
            {
                RemoveMechanismsFromPlate(wiringAccessoriesMechanismFunctionAssociationIds, room, null);
                RemoveAutonomousMechanisms(wiringAccessoriesMechanismFunctionAssociationIds, room);
            }

            // Clearing the ids afterwards leaves the item with no link to mechanisms, ready for
            // regeneration.
            wiringAccessoriesItem.WiringAccessoriesItemMechanismAssociationIds.Clear();
        }

        /// <summary>
        /// Checks run in a fixed order: plate function in range, every mechanism function in range,
        /// plate texture, then each rocker texture. Only the first failure is reported, so a plate
        /// with both texture problems reports PlateTextureNotAvailable.
        /// </summary>
        private TextureCompatibility CheckIfTexturesCanBeAppliedForPlateFunctionItem(
            IPlateFunctionItem plateFunctionItem,
            int idWiringAccessoriesRange,
            int idPlateTexture,
            int idRockerTexture,
            out int idChangedPlateFunction, bool canChangePlateFunction = false)
        {
            idChangedPlateFunction = 0;
            //check if the current plate function item is in range
            if (IsPlateFunctionInRange(plateFunctionItem.IdPlateFunction, idWiringAccessoriesRange) == false)
            {
                // With substitution allowed, a comparable plate function of the range is looked
                // for; its id is returned through the out parameter and used for the texture
                // check.
                if (canChangePlateFunction)
                {
                    var comparablePlateFunction =
                        GetSimilarPlateFunctionWithDefaultCenterDistanceAndLayoutType(plateFunctionItem.IdPlateFunction,
                            idWiringAccessoriesRange);

                    if (comparablePlateFunction == null)
                    {
                        return TextureCompatibility.PlateFunctionNotInRange;
                    }

                    idChangedPlateFunction = comparablePlateFunction.Id;
                }
                else
                {
                    return TextureCompatibility.PlateFunctionNotInRange;
                }
            }

            //check if all mechanism functions are in range
            foreach (var association in plateFunctionItem.WiringAccessoriesItemMechanismAssociations)
            {
                // Only top-level associations are checked here and for rockers below; children of
                // multiple mechanisms are not examined.
                if (IsMechanismFunctionInRange(association.IdMechanismFunction, idWiringAccessoriesRange) == false)
                {
                    return TextureCompatibility.MechanismFunctionNotInRange;
                }
            }

            //check if plate texture is available for the current plate function item
            if (IsPlateTextureAvailable(idWiringAccessoriesRange, idPlateTexture,
                idChangedPlateFunction == 0 ? plateFunctionItem.IdPlateFunction : idChangedPlateFunction) == false)
            {
                return TextureCompatibility.PlateTextureNotAvailable;
            }

            //check if rocker textures are available for each mechanism function from the current plate function item
            foreach (var association in plateFunctionItem.WiringAccessoriesItemMechanismAssociations)
            {
                if (IsRockerTextureAvailable(idWiringAccessoriesRange, idRockerTexture, association.IdMechanismFunction) == false)
                {
                    return TextureCompatibility.RockerTextureNotAvailable;
                }
            }

            return TextureCompatibility.Compatible;
        }

        /// <summary>
        /// Looks for a plate function in the range with exactly the same capacity. A non-default
        /// center distance first tries the default distance with the same layout, then with
        /// standard layout; a default or null distance tries standard layout only. Example:
        /// original capacity 2 when the smallest fitting one has capacity 3 gives null.
        /// </summary>
        private IPlateFunction GetSimilarPlateFunctionWithDefaultCenterDistanceAndLayoutType(int idPlateFunction,
            int idWiringAccessoriesRange)
        {
            var plateFunction = _plateFunctionRepository.FindById(idPlateFunction);
            if (plateFunction.CenterDistance != null &&
                plateFunction.CenterDistance != ConstantDefaultPlateCenterDistance)
            {
                var comparablePlateFunctionWithDefaultCenterDistance =
                    GetTheSmallestPlateFunctionAvailable(idWiringAccessoriesRange, plateFunction.Capacity,
                        plateFunction.PlateOrientationType, plateFunction.PlateLayoutType,
                        ConstantDefaultPlateCenterDistance);
                if (comparablePlateFunctionWithDefaultCenterDistance != null &&
                    comparablePlateFunctionWithDefaultCenterDistance.Capacity == plateFunction.Capacity)
                {
                    return comparablePlateFunctionWithDefaultCenterDistance;
                }

                var comparablePlateFunctionWithDefaultCenterDistanceSquared =
                    GetTheSmallestPlateFunctionAvailable(idWiringAccessoriesRange, plateFunction.Capacity,
                        plateFunction.PlateOrientationType, PlateLayoutType.Standard,
                        ConstantDefaultPlateCenterDistance);
                if (comparablePlateFunctionWithDefaultCenterDistanceSquared != null &&
                    comparablePlateFunctionWithDefaultCenterDistanceSquared.Capacity == plateFunction.Capacity)
                {
                    return comparablePlateFunctionWithDefaultCenterDistanceSquared;
                }
            }
            else
            {
                var comparablePlateFunctionWithDefaultCenterDistanceSquared =
                    GetTheSmallestPlateFunctionAvailable(idWiringAccessoriesRange, plateFunction.Capacity,
                        plateFunction.PlateOrientationType, PlateLayoutType.Standard,
                        plateFunction.CenterDistance);
                if (comparablePlateFunctionWithDefaultCenterDistanceSquared != null &&
                    comparablePlateFunctionWithDefaultCenterDistanceSquared.Capacity == plateFunction.Capacity)
                {
                    return comparablePlateFunctionWithDefaultCenterDistanceSquared;
                }
            }

            return null;
        }

        private IPlateFunction GetTheSmallestPlateFunctionAvailable(int idWiringAccessoriesRange, int size,
            PlateOrientationType plateOrientationType, PlateLayoutType plateLayoutType, double? centerDistance)
        {
            // Same rule as GetPlateFunctionAvailable, but the center distance is a parameter and
            // null falls back to the default; plate functions with no center distance match any
            // request.
            return _plateRangeRepository.GetPlateFunctionsForRange(idWiringAccessoriesRange).Where(plateFunction =>
                    plateFunction.PlateOrientationType == plateOrientationType &&
                    plateFunction.PlateLayoutType == plateLayoutType &&
                    (plateFunction.CenterDistance == null || plateFunction.CenterDistance ==
                    (centerDistance.HasValue ? centerDistance.GetValueOrDefault() : ConstantDefaultPlateCenterDistance)) &&
                    plateFunction.Capacity >= size)
                .OrderBy(plateFunction => plateFunction.Capacity).FirstOrDefault();
        }

        private void UpdateMechanismsForLighingItem(IRoom room,
            LightingAreaWiringAccessoriesItem lightingAreaWiringAccessoriesItem,
            IList<IWiringAccessoriesItemMechanismFunction> mechanismFunctionsForWiringAccesories,
            MechanismItemRelationType mechanismItemRelationType)
        {
            // Only the first function of the relation type is reconciled; with none there is
            // nothing to do.
            var mechanismFunction = mechanismFunctionsForWiringAccesories.FirstOrDefault(mechanismFunction =>
                mechanismFunction.MechanismItemRelationType == mechanismItemRelationType);

            if (mechanismFunction == null)
            {
                return;
            }

            var mechanismQuantity = GetMechanismQuantity(mechanismFunction, lightingAreaWiringAccessoriesItem.ControlPointCount);

            // Existing associations are found by scanning the plates of every project room, so
            // autonomous associations are not counted.
            var alreadyGeneratedWiringAccessoriesMechanismAssociations =
                GetWiringAccessoriesItemAssociationsByIds(lightingAreaWiringAccessoriesItem.WiringAccessoriesItemMechanismAssociationIds);

            var generatedMechanismAssociationsCount = alreadyGeneratedWiringAccessoriesMechanismAssociations
                .Count(association => association.MechanismItemRelationType == mechanismItemRelationType);

            //if it should add plates
            if (generatedMechanismAssociationsCount < mechanismQuantity)
            {
                // Missing mechanisms are added one by one. Example: two generated with a new
                // quantity of 3 adds one association with the item's index as order number.
                for (var i = generatedMechanismAssociationsCount; i < mechanismQuantity; i++)
                {
                    ComputePlateFunctionItemAndAddToRoom(
                        room,
                        lightingAreaWiringAccessoriesItem,
                        mechanismFunction,
                        lightingAreaWiringAccessoriesItem.Index);
                }

                return;
            }

            //if it should remove plates
            if (generatedMechanismAssociationsCount > mechanismQuantity)
            {
                // Associations past the new quantity, in room and plate scan order, are removed
                // from plates and from the item's id list. Example: three generated with a
                // quantity of 1 removes the last two found.
                var wiringAccessoriesItemMechanismAssociationIdsOfSimpleMechanismThatMustBeRemoved =
                    alreadyGeneratedWiringAccessoriesMechanismAssociations
                        .Where(association => association.MechanismItemRelationType == mechanismItemRelationType)
                        .Skip(mechanismQuantity)
                        .Select(association => association.IdWiringAccessoriesItemMechanismAssociation).ToList();

                RemoveMechanismsFromPlate(wiringAccessoriesItemMechanismAssociationIdsOfSimpleMechanismThatMustBeRemoved);

                foreach (var wiringAccessoriesItemMechanismAssociationId in
                         wiringAccessoriesItemMechanismAssociationIdsOfSimpleMechanismThatMustBeRemoved)
                {
                    lightingAreaWiringAccessoriesItem.WiringAccessoriesItemMechanismAssociationIds.Remove(wiringAccessoriesItemMechanismAssociationId);
                }
            }
        }

        private void RemoveMechanismsFromPlate(IList<Guid> guidsToBeRemoved)
        {
            // Applies the room-level removal to every room of the current project, excluding no
            // plate.
            foreach (var room in _projectRoomService.GetRooms(_projectStateService.Project))
            {
                RemoveMechanismsFromPlate(guidsToBeRemoved, room, null);
            }
        }

        private IList<IWiringAccessoriesItemMechanismAssociation>
            GetWiringAccessoriesItemAssociationsByIds(IList<Guid> wiringAccessoriesItemMechanismAssociationIds)
        {
            // Collects the plate associations whose ids are listed, across all project rooms, in
            // room and plate order.
            var wiringAccessoriesItemMechanismAssociationIdsResult = new List<IWiringAccessoriesItemMechanismAssociation>();

            foreach (var room in _projectRoomService.GetRooms(_projectStateService.Project))
            {
                foreach (var plateFunctionItem in room.PlateFunctionItems)
                {
                    wiringAccessoriesItemMechanismAssociationIdsResult.AddRange(
                        plateFunctionItem.WiringAccessoriesItemMechanismAssociations
                            .Where(association => wiringAccessoriesItemMechanismAssociationIds.Contains(
                                association.IdWiringAccessoriesItemMechanismAssociation)));
                }
            }

            return wiringAccessoriesItemMechanismAssociationIdsResult;
        }

        private void AddItemToRoom(IRoom room, IComfortLevelItemQuantityLocation quantity, int idParent)
        {
            // Null input or a quantity without a catalog item adds nothing.
            if (room == null || quantity == null || quantity.WiringAccessoriesItem == null)
            {
                return;
            }

            var location = _locationRepository.FindById(room.IdLocation);
            var wiringAccessoriesItem = quantity.WiringAccessoriesItem;
            var i = 0;

            switch (wiringAccessoriesItem.InputType)
            {
                case WiringAccessoriesItemInputType.UnderfloorHeating:
                case WiringAccessoriesItemInputType.ConvectorHeating:
                    // The type entry groups the concrete items under the parent; the default
                    // number of heating items is then added through AddNewHeatingItemToRoom, which
                    // applies the per-type limit.
                    room.WiringAccessoriesItemTypes.Add(new HeatingWiringAccessoriesItem(null)
                    {
                        IdWiringAccessoriesItem = quantity.IdWiringAccessoriesItem,
                        WiringAccessoriesItem = quantity.WiringAccessoriesItem,
                        IdWiringAccessoriesItemParent = idParent
                    });

                    for (i = 0; i < quantity.DefaultItemQuantity; i++)
                    {
                        AddNewHeatingItemToRoom(room, quantity.WiringAccessoriesItem);
                    }

                    break;

                case WiringAccessoriesItemInputType.LightingSingleOrMultipleAdjustment:
                    room.WiringAccessoriesItemTypes.Add(new LightingAreaWiringAccessoriesItem()
                    {
                        IdWiringAccessoriesItem = quantity.IdWiringAccessoriesItem,
                        WiringAccessoriesItem = quantity.WiringAccessoriesItem,
                        IdWiringAccessoriesItemParent = idParent
                    });

                    for (i = 0; i < quantity.DefaultItemQuantity; i++)
                    {
                        AddNewLightingItemToRoom(room, quantity.WiringAccessoriesItem);
                    }

                    break;

                // Sockets are built here rather than through AddNewSocketItemToRoom: each socket
                // joins the room's item list before generation, whatever the result, with order
                // numbers 1, 2, 3 and so on.
                case WiringAccessoriesItemInputType.VDE_GE_switch_socket:
                    room.WiringAccessoriesItemTypes.Add(new SocketWiringAccessoriesItem()
                    {
                        IdWiringAccessoriesItem = quantity.IdWiringAccessoriesItem,
                        WiringAccessoriesItem = quantity.WiringAccessoriesItem,
                        IdWiringAccessoriesItemParent = idParent
                    });

                    for (i = 0; i < quantity.DefaultItemQuantity; i++)
                    {
                        var currentSocketItem = new SocketWiringAccessoriesItem()
                        {
                            IdWiringAccessoriesItem = quantity.IdWiringAccessoriesItem,
                            WiringAccessoriesItem = quantity.WiringAccessoriesItem
                        };

                        // German bathroom power sockets request a double plate. Example with three
                        // sockets: the first finds no plate to join and gets its own, the second
                        // joins the first one's plate, and the third finds no single-socket plate
                        // left and gets a new plate.
                        var doublePlateRequired =
                            _marketFeatureService.IsGermanMarket &&
                            location.LocationType == LocationType.Bathroom &&
                            quantity.WiringAccessoriesItem.RoomApplianceType == RoomApplianceType.PowerSocket;

                        room.WiringAccessoriesItems.Add(currentSocketItem);

                        GeneratePlateFunctionItemForWiringAccessories(room, currentSocketItem, i + 1, doublePlateRequired);
                    }

                    break;

                // Specialized circuits and universal sockets get only a type entry here; their
                // concrete items are added later by other calls.
                case WiringAccessoriesItemInputType.HeatingExpertConfigurator:
                    room.WiringAccessoriesItemTypes.Add(new SpecializedCircuitWiringAccessoriesItem()
                    {
                        IdWiringAccessoriesItem = quantity.IdWiringAccessoriesItem,
                        WiringAccessoriesItem = quantity.WiringAccessoriesItem,
                        ApplianceLabel = quantity.WiringAccessoriesItem.Label,
                        IdWiringAccessoriesItemParent = idParent
                    });

                    break;

                case WiringAccessoriesItemInputType.UniversalSocket:
                    room.WiringAccessoriesItemTypes.Add(new AdditionalWiringAccessoriesItem()
                    {
                        IdWiringAccessoriesItem = quantity.IdWiringAccessoriesItem,
                        WiringAccessoriesItem = quantity.WiringAccessoriesItem,
                        IdWiringAccessoriesItemParent = idParent
                    });

                    break;
            }
        }

        private void RemoveItemFromRoom(IRoom room, IComfortLevelItemQuantityLocation quantity)
        {
            // Removes the type entry, then the parent group when no sibling remains, then every
            // concrete item of that catalog id together with its mechanisms.
            var itemToRemove = room.WiringAccessoriesItemTypes.FirstOrDefault(item =>
                item.IdWiringAccessoriesItem == quantity.IdWiringAccessoriesItem);

            if (itemToRemove != null)
            {
                room.WiringAccessoriesItemTypes.Remove(itemToRemove);

                // Siblings are found by shared parent id; when none remains, the group entry the
                // type was filed under is removed too.
                if (room.WiringAccessoriesItemTypes.Any(item =>
                        item.IdWiringAccessoriesItemParent == itemToRemove.IdWiringAccessoriesItemParent) == false)
                {
                    var itemToRemoveParent = room.WiringAccessoriesItemTypes.FirstOrDefault(item =>
                        item.IdWiringAccessoriesItem == itemToRemove.IdWiringAccessoriesItemParent);

                    if (itemToRemoveParent != null)
                    {
                        room.WiringAccessoriesItemTypes.Remove(itemToRemoveParent);
                    }
                }

                var allItemsOfTypeAdded =
                    room.WiringAccessoriesItems.Where(item => item?.IdWiringAccessoriesItem ==
                                                              itemToRemove.IdWiringAccessoriesItem).ToList();

                if (allItemsOfTypeAdded != null && allItemsOfTypeAdded.Any())
                {
                    foreach (var itemAdded in allItemsOfTypeAdded)
                    {
                        room.WiringAccessoriesItems.Remove(itemAdded);
                        RemoveMechanismsFromPlatesForWiringAccesorriesItem(itemAdded);
                    }
                }
            }
        }

        private void DowngradePlateFunctionItem(IRoom room, IPlateFunctionItem plateFunctionItem,
            IList<Guid> guidsToBeRemoved)
        {
            // Children released from dissolved multiple mechanisms that remain on the plate; if
            // the plate cannot hold them all they are moved to plates of their own.
            var remainingSimpleMechanismsPartOfAMultipleMechanism =
                new List<IWiringAccessoriesItemMechanismAssociation>();

            var hasMultipleMechanism =
                plateFunctionItem.WiringAccessoriesItemMechanismAssociations.Any(association =>
                    association.Children.Any());

            // Whether the original plate function offers exactly one backlight product; this later
            // allows switching automatically to the single backlight of a new plate function.
            var hasBacklightAvailable = GetBacklightProductsByPlateFunctionRangeAndMountingType(
                plateFunctionItem.IdPlateFunction, plateFunctionItem.IdWiringAccessoriesRange,
                plateFunctionItem.MountingType).Count() == 1;

            if (hasMultipleMechanism)
            {
                // A multiple mechanism containing a targeted child is dissolved: its children
                // become top-level on the plate and the parent is removed, so the loop below can
                // then remove the targeted child itself.
                foreach (var guid in guidsToBeRemoved)
                {
                    var association = plateFunctionItem
                        .WiringAccessoriesItemMechanismAssociations.FirstOrDefault(
                            association => association.Children.Any(child =>
                                child.IdWiringAccessoriesItemMechanismAssociation == guid));
                    if (association != null)
                    {
                        association.Children.ForEach(child =>
                        {
                            plateFunctionItem.WiringAccessoriesItemMechanismAssociations.Add(child);
                            remainingSimpleMechanismsPartOfAMultipleMechanism.Add(child);
                        });
                        plateFunctionItem.WiringAccessoriesItemMechanismAssociations.Remove(association);
                    }
                }
            }

            foreach (var guid in guidsToBeRemoved)
            {
                var association = plateFunctionItem.WiringAccessoriesItemMechanismAssociations.FirstOrDefault(
                    association => association.IdWiringAccessoriesItemMechanismAssociation == guid);
                if (association != null)
                {
                    plateFunctionItem.WiringAccessoriesItemMechanismAssociations.Remove(association);
                    // A released child that is itself being removed is dropped from the relocation
                    // candidates.
                    remainingSimpleMechanismsPartOfAMultipleMechanism.Remove(association);
                }
            }

            if (plateFunctionItem.WiringAccessoriesItemMechanismAssociations.Any())
            {
                // When the plate had a multiple mechanism and the rest can again form one, the
                // plate is recomputed without the texture check, and textures are corrected
                // separately below.
                if (hasMultipleMechanism &&
                    DoesPlateContainMechanismsReplaceableByMultipleMechanisms(plateFunctionItem))
                {
                    var replacedPlateWithMultipleMechanism = TryComputePlateForMultipleMechanisms(plateFunctionItem,
                        hasMultipleMechanism, false);
                    if (replacedPlateWithMultipleMechanism != null)
                    {
                        var selectedWiringAccessoriesRange =
                            _wiringAccessoriesRangeRepository.FindById(replacedPlateWithMultipleMechanism
                                .IdWiringAccessoriesRange);
                        if (IsPlateTextureAvailable(replacedPlateWithMultipleMechanism.IdWiringAccessoriesRange,
                            replacedPlateWithMultipleMechanism.IdPlateTexture,
                            replacedPlateWithMultipleMechanism.IdPlateFunction) == false)
                        {
                            replacedPlateWithMultipleMechanism.IdPlateTexture =
                                selectedWiringAccessoriesRange.IdTexturePlateDefault;
                        }

                        // The rocker texture falls back only when rockers are the first failure; a
                        // plate texture problem was already corrected just above.
                        if (CheckIfTexturesCanBeAppliedForPlateFunctionItem(
                            replacedPlateWithMultipleMechanism,
                            replacedPlateWithMultipleMechanism.IdWiringAccessoriesRange,
                            replacedPlateWithMultipleMechanism.IdPlateTexture,
                            replacedPlateWithMultipleMechanism.IdRockerTexture, out _, false) ==
                            TextureCompatibility.RockerTextureNotAvailable)
                        {
                            replacedPlateWithMultipleMechanism.IdRockerTexture =
                                selectedWiringAccessoriesRange.IdTextureRockerDefault;
                        }

                        // A selected backlight is dropped when the plate function changes to one
                        // without any backlight.
                        if (plateFunctionItem.IsBacklightSelected &&
                            (plateFunctionItem.IdPlateFunction != replacedPlateWithMultipleMechanism.IdPlateFunction) &&
                            IsBacklightAvailable(replacedPlateWithMultipleMechanism.IdPlateFunction, plateFunctionItem.IdWiringAccessoriesRange, plateFunctionItem.MountingType) == false)
                        {
                            plateFunctionItem.IsBacklightSelected = false;
                            plateFunctionItem.IdBacklightProduct = 0;
                        }

                        // The result is copied onto the original plate object so existing
                        // references to it stay valid.
                        plateFunctionItem.IdPlateFunction = replacedPlateWithMultipleMechanism.IdPlateFunction;
                        plateFunctionItem.IdRockerTexture = replacedPlateWithMultipleMechanism.IdRockerTexture;
                        plateFunctionItem.IdPlateTexture = replacedPlateWithMultipleMechanism.IdPlateTexture;
                        plateFunctionItem.WiringAccessoriesItemMechanismAssociations =
                            replacedPlateWithMultipleMechanism.WiringAccessoriesItemMechanismAssociations;
                    }
                }
                else
                {
                    // Otherwise the plate shrinks to the smallest plate function of the same
                    // orientation, layout and center distance that fits what remains.
                    var oldPlateFunction = _plateFunctionRepository.FindById(plateFunctionItem.IdPlateFunction);
                    var mechanismsSize = GetMechanismsSizeFromPlate(plateFunctionItem);

                    var newPlateFunction = GetTheSmallestPlateFunctionAvailable(
                        plateFunctionItem.IdWiringAccessoriesRange, mechanismsSize,
                        oldPlateFunction.PlateOrientationType,
                        oldPlateFunction.PlateLayoutType, oldPlateFunction.CenterDistance);

                    // No fitting plate while released children remain: each child moves to its own
                    // horizontal standard plate in the same range and rocker texture, and the
                    // remaining mechanisms are sized again.
                    if (newPlateFunction == null && remainingSimpleMechanismsPartOfAMultipleMechanism.Any())
                    {
                        foreach (var simpleMechanism in remainingSimpleMechanismsPartOfAMultipleMechanism)
                        {
                            plateFunctionItem.WiringAccessoriesItemMechanismAssociations.Remove(simpleMechanism);
                            var mechanismFunction =
                                _mechanismFunctionRepository.FindById(simpleMechanism.IdMechanismFunction);

                            var newPlateFunctionForSimpleMechanismFunction = GetTheSmallestPlateFunctionAvailable(
                                plateFunctionItem.IdWiringAccessoriesRange, mechanismFunction.Size,
                                PlateOrientationType.Horizontal,
                                PlateLayoutType.Standard, null);

                            var newPlateFunctionItem = new PlateFunctionItem()
                            {
                                IdPlateFunction = newPlateFunctionForSimpleMechanismFunction.Id,
                                IdRockerTexture = plateFunctionItem.IdRockerTexture,
                                IdWiringAccessoriesRange = plateFunctionItem.IdWiringAccessoriesRange,
                                MountingType = plateFunctionItem.MountingType,
                                ProductType = plateFunctionItem.ProductType,
                                WiringAccessoriesItemMechanismAssociations =
                                    new List<IWiringAccessoriesItemMechanismAssociation>
                                    {
                                        simpleMechanism
                                    }
                            };

                            // The moved child keeps the plate texture when its new plate function
                            // offers it, otherwise it gets the range default.
                            if (IsPlateTextureAvailable(plateFunctionItem.IdWiringAccessoriesRange,
                                plateFunctionItem.IdPlateTexture, newPlateFunctionForSimpleMechanismFunction.Id))
                            {
                                newPlateFunctionItem.IdPlateTexture = plateFunctionItem.IdPlateTexture;
                            }
                            else
                            {
                                var selectedWiringAccessoriesRange =
                                    _wiringAccessoriesRangeRepository.FindById(plateFunctionItem
                                        .IdWiringAccessoriesRange);
                                newPlateFunctionItem.IdPlateTexture = selectedWiringAccessoriesRange.IdTexturePlateDefault;
                            }

                            room.PlateFunctionItems.Add(newPlateFunctionItem);
                        }

                        mechanismsSize = GetMechanismsSizeFromPlate(plateFunctionItem);
                        newPlateFunction = GetTheSmallestPlateFunctionAvailable(
                            plateFunctionItem.IdWiringAccessoriesRange, mechanismsSize,
                            oldPlateFunction.PlateOrientationType,
                            oldPlateFunction.PlateLayoutType, oldPlateFunction.CenterDistance);
                    }

                    // The plate function changes only to a different one that offers the current
                    // plate texture; otherwise the plate keeps its old function.
                    if (newPlateFunction != null && newPlateFunction.Id != oldPlateFunction.Id &&
                        IsPlateTextureAvailable(plateFunctionItem.IdWiringAccessoriesRange,
                            plateFunctionItem.IdPlateTexture, newPlateFunction.Id))
                    {
                        // When the selected backlight product is not offered by the new function,
                        // the single offered backlight is chosen if the old function also had
                        // exactly one; otherwise the backlight is cleared.
                        if (plateFunctionItem.IsBacklightSelected &&
                            plateFunctionItem.IdPlateFunction != newPlateFunction.Id)
                        {
                            var backlightProductRanges =
                                GetBacklightProductsByPlateFunctionRangeAndMountingType(newPlateFunction.Id, plateFunctionItem.IdWiringAccessoriesRange, plateFunctionItem.MountingType)?.ToList();

                            if (backlightProductRanges == null || !backlightProductRanges.Any(backlightProductRange => backlightProductRange.Product != null && backlightProductRange.IdProduct == plateFunctionItem.IdBacklightProduct))
                            {
                                if (hasBacklightAvailable && backlightProductRanges.Count(backlightProductRange => backlightProductRange.Product != null) == 1)
                                {
                                    plateFunctionItem.IdBacklightProduct = backlightProductRanges.First(backlightProductRange => backlightProductRange.Product != null).IdProduct;
                                }
                                else
                                {
                                    plateFunctionItem.IsBacklightSelected = false;
                                    plateFunctionItem.IdBacklightProduct = 0;
                                }
                            }
                        }

                        plateFunctionItem.IdPlateFunction = newPlateFunction.Id;
                    }
                }
            }
        }

        private int GetMechanismQuantity(
            IWiringAccessoriesItemMechanismFunction wiringAccessoriesItemMechanismFunction,
            int? controlPointCount)
        {
            var mechanismQuantity = 0;

            // Example with three control points: ControlPointCount gives 3 and
            // ControlPointCountMinusOne gives 2. A null count gives 0, a FixedValue without a
            // quantity gives 0, and any other quantity type gives 0.
            switch (wiringAccessoriesItemMechanismFunction.MechanismItemQuantityType)
            {
                case MechanismItemQuantityType.FixedValue:
                    mechanismQuantity = wiringAccessoriesItemMechanismFunction.FixedQuantity.GetValueOrDefault();
                    break;
                case MechanismItemQuantityType.ControlPointCount:
                    mechanismQuantity = controlPointCount.GetValueOrDefault();
                    break;
                case MechanismItemQuantityType.ControlPointCountMinusOne:
                    mechanismQuantity = controlPointCount.HasValue
                        ? controlPointCount.Value - 1
                        : 0;
                    break;
            }

            return mechanismQuantity;
        }

        #endregion
    }
}
