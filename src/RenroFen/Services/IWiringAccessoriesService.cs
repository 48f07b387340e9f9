/*
 * Declares the wiring accessories operations on rooms. These cover filling or updating a room,
 * adding and removing socket, heating, lighting and specialized circuit items, and placing
 * mechanisms on plates. They also cover applying plate and rocker textures and looking up catalog
 * plate, frame, backlight and mechanism products by function, texture, range and mounting type.
 * TextureCompatibility carries the result of the texture check.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Installation.WiringAccessories;
using DataLayer.Portable.Installation.WiringAccessoriesItems;
using DataLayer.Storage.Installation.WiringAccessoriesItems;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RenroFen.Services
{
    /// <summary>
    /// Undefined is member 0 and so the default value of this type; every other value names one
    /// outcome of the texture check.
    /// </summary>
    public enum TextureCompatibility
    {
        Undefined,
        Compatible,
        PlateFunctionNotInRange,
        MechanismFunctionNotInRange,
        PlateTextureNotAvailable,
        RockerTextureNotAvailable,
        MultipleIncompatibilities,
    }

    public interface IWiringAccessoriesService
    {
        double DefaultPlateCenterDistance { get; }
        /// <summary>
        /// Upper counts for specialized circuits, lighting areas, and underfloor and convector
        /// heating items.
        /// </summary>
        int MaximumSpecializedCircuits { get; }
        int MaximumLightingAreas { get; }
        int MaximumUnderfloorHeating { get; }
        int MaximumConvectorHeating { get; }

        /// <summary>
        /// Takes the same rooms, extra plate, range and texture ids as
        /// CheckIfTexturesCanBeAppliedForRoomsOrPlate, plus mounting and product types, so a caller
        /// can run that check first with identical arguments.
        /// </summary>
        void ApplyTexturesForRooms(IEnumerable<IRoom> rooms, IPlateFunctionItem extraPlateFunctionItem, int idWiringAccessoriesRange, int idPlateTexture, int idRockerTexture, MountingType mountingType, WiringAccessoriesProductType productType);

        TextureCompatibility CheckIfTexturesCanBeAppliedForRoomsOrPlate(IEnumerable<IRoom> rooms, IPlateFunctionItem extraPlateFunctionItem, int idWiringAccessoriesRange, int idPlateTexture, int idRockerTexture);

        /// <summary>
        /// UpdateRoom takes explicit item quantities per location, while FillRoom below takes only
        /// a comfort level id; both take the same options and visibilities lists.
        /// </summary>
        void UpdateRoom(IRoom room, IEnumerable<IComfortLevelItemQuantityLocation> quantities, IList<int> options, IList<IWiringAccessoriesItemVisibility> visibilities);

        void FillRoom(IRoom room, int idComfortLevel, IList<int> options, IList<IWiringAccessoriesItemVisibility> visibilities);

        /// <summary>
        /// Two interfaces share the name IWiringAccessoriesItem in the imported namespaces, so this
        /// one is fully qualified as the installation item; both optional flags default to false.
        /// </summary>
        bool GeneratePlateFunctionItemForWiringAccessories(IRoom room, DataLayer.Portable.Installation.WiringAccessoriesItems.IWiringAccessoriesItem wiringAccessoriesItem,
                                                           int orderNumber, bool shouldUseDoublePlate = false, bool isDefaultWiringAccesoriesRangeUsed = false);

        /// <summary>
        /// Returns the concrete PlateFunctionItem, not the IPlateFunctionItem interface used by the
        /// other plate members.
        /// </summary>
        PlateFunctionItem AddNewSimplePlate(IRoom room);

        /// <summary>
        /// Takes the guids of the mechanisms to remove and a plate to leave out, and returns a list
        /// of plate function items.
        /// </summary>
        List<IPlateFunctionItem> RemoveMechanismsFromPlate(IList<Guid> guidsToBeRemoved, IRoom room, IPlateFunctionItem plateFunctionItemToExclude);

        IPlateFunction GetPlateFunctionAvailable(int capacity, PlateOrientationType plateOrientationType, PlateLayoutType plateLayoutType, int idWiringAccessoriesRange);

        int GetMechanismsSizeFromPlate(IPlateFunctionItem plateFunctionItem);

        /// <summary>
        /// Unlike the heating, specialized and lighting adders, this one takes an itemCount and
        /// returns a bool instead of the added item.
        /// </summary>
        bool AddNewSocketItemToRoom(IRoom room, SocketWiringAccessoriesItem itemToAdd, int itemCount, bool isDefaultWiringAccesoriesRangeUsed = false);

        /// <summary>
        /// Takes the catalog IWiringAccessoriesItem and returns the installation item of the
        /// heating kind.
        /// </summary>
        HeatingWiringAccessoriesItem AddNewHeatingItemToRoom(IRoom room, DataLayer.Portable.Catalog.IWiringAccessoriesItem itemToAdd, bool isDefaultWiringAccesoriesRangeUsed = false);

        /// <summary>
        /// This is the only member that returns a Task, so callers await it; every other member
        /// here completes synchronously.
        /// </summary>
        Task MoveMechanismToRoomAsync(IRoom sourceRoom, IRoom destinationRoom, IWiringAccessoriesItemMechanismAssociation wiringAccessoriesItemMechanismAssociation);

        /// <summary>
        /// newCommandPointCount is nullable while the new light control item id is not.
        /// </summary>
        void UpdateLightingItem(IRoom room, LightingAreaWiringAccessoriesItem lightingAreaWiringAccessoriesItem, int? newCommandPointCount, int idNewLightControlWiringAccessoriesItem);

        SpecializedCircuitWiringAccessoriesItem AddNewSpecializedItemToRoom(IRoom room, DataLayer.Portable.Catalog.IWiringAccessoriesItem itemToAdd, bool isDefaultWiringAccesoriesRangeUsed = false);

        LightingAreaWiringAccessoriesItem AddNewLightingItemToRoom(IRoom room, DataLayer.Portable.Catalog.IWiringAccessoriesItem itemToAdd, bool isDefaultWiringAccesoriesRangeUsed = false);

        void RemoveItemFromRoom(IRoom room, DataLayer.Portable.Installation.WiringAccessoriesItems.IWiringAccessoriesItem wiringAccessoriesItem);

        /// <summary>
        /// The three plate lookups differ in keys: the first and second take function, texture and
        /// range, and the third takes a backlight product id in place of a texture.
        /// </summary>
        IPlateRangeProduct GetProductByPlateFunctionAndPlateTextureAndRange(int idPlateFunction, int idPlateTexture, int idWiringAccessoriesRange, MountingType mountingType);

        IPlateRangeProduct GetDedicatedPlateProductForBacklight(int idPlateFunction, int idPlateTexture, int idWiringAccessoriesRange, MountingType mountingType);

        IPlateRangeProduct GetBacklightProduct(int idPlateFunction, int idWiringAccessoriesRange, int idBacklightProduct, MountingType mountingType);

        /// <summary>
        /// The rocker and mechanism lookups take the same three ids, while the autonomous lookup
        /// takes only the mechanism function.
        /// </summary>
        IMechanismRangeProduct GetRockerProductByMechanismFunctionAndRockerTextureAndRange(int idMechanismFunction, int idMechanismTexture, int idWiringAccessoriesRange);

        IMechanismRangeProduct GetMechanismProductByMechanismFunctionAndRange(int idMechanismFunction, int idMechanismTexture, int idWiringAccessoriesRange);

        IMechanismRangeProduct GetAutonomousMechanismProductByMechanismFunction(int idMechanismFunction);

        /// <summary>
        /// The frame lookup depends on the claw choice and the construction site state instead of a
        /// texture or mounting type.
        /// </summary>
        IPlateRangeProduct GetFrameProductByPlateFunctionAndRange(int idPlateFunction, bool isClawSelected, int idWiringAccessoriesRange, ConstructionSiteState constructionSiteState);

        IEnumerable<IPlateRangeProduct> GetBacklightProductsByPlateFunctionRangeAndMountingType(int idPlateFunction, int idWiringAccessoriesRange, MountingType mountingType);

        /// <summary>
        /// Takes the same three arguments as the backlight product list lookup above.
        /// </summary>
        bool IsBacklightAvailable(int idPlateFunction, int idWiringAccessoriesRange, MountingType mountingType);

        IList<IWiringAccessoriesItemMechanismFunction> GetMechanismFunctionsForWiringAccesoriesAndRelationType(int idWiringAccessoriesItem, int idWiringAccessoriesRange, MechanismItemRelationType mechanismItemRelationType);

        bool IsPlateFunctionItemVisible(IPlateFunctionItem plateFunctionItem);

        /// <summary>
        /// These four checks match the four single causes in TextureCompatibility: plate texture,
        /// rocker texture, mechanism function range and plate function range.
        /// </summary>
        bool IsPlateTextureAvailable(int idWiringAccessoriesRange, int idPlateTexture, int idPlateFunction);

        bool IsRockerTextureAvailable(int idWiringAccessoriesRange, int idRockerTexture, int idMechanismFunction);

        bool IsMechanismFunctionInRange(int idMechanismFunction, int idWiringAccessoriesRange);

        bool IsPlateFunctionInRange(int idPlateFunction, int idWiringAccessoriesRange);

        bool DoesPlateContainMechanismsReplaceableByMultipleMechanisms(IPlateFunctionItem plateFunctionItem);

        /// <summary>
        /// shouldCheckTextures defaults to true, while areMultipleMechanismsEnabled has no default
        /// and must always be passed.
        /// </summary>
        IPlateFunctionItem TryComputePlateForMultipleMechanisms(IPlateFunctionItem plateFunctionItem, bool areMultipleMechanismsEnabled, bool shouldCheckTextures = true);

        IMechanismRangeProduct GetCompleteMechanismProduct(IPlateFunctionItem plateFunctionItem);

        bool HasAloneMechanism(IPlateFunctionItem plateFunctionItem);
        bool CheckIfMechanismIsAvailableInRangeOfRoom(IRoom room, DataLayer.Portable.Catalog.IWiringAccessoriesItem itemToCheck);
    }
}
