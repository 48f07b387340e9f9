/*
 * Json.NET converter for project data that is typed by interfaces or polymorphic bases. Interfaces
 * maps each interface to the one concrete class to deserialize. Converters sends the two
 * polymorphic bases to converters that pick the class from a field in the JSON. CanConvert and
 * both lookups use exact type equality, so a type must be listed itself to be handled. ReadJson
 * tries the interface map before the converter map.
 */
using DataLayer.Storage.Catalog;
using DataLayer.Storage.Installation;
using DataLayer.Storage.Installation.WiringAccessoriesItems;
using DataLayer.Storage.Installation.MeterBoard;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Installation.WiringAccessoriesItems;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace DataLayer.Storage.Serialization
{
    public class ProjectJsonConverter : JsonConverter
    {
        public static readonly ProjectJsonConverter Instance = new ProjectJsonConverter();

        /// <summary>
        /// The keys here are the types whose concrete class varies from one object to the next. One
        /// instance of each converter is shared by all reads.
        /// </summary>
        private static readonly Dictionary<Type, JsonConverter> Converters = new Dictionary<Type, JsonConverter>
        {
            { typeof(IWiringAccessoriesItem), new WiringAccessoriesItemJsonConverter() },
            { typeof(ProjectNodeBase), new ProjectNodeBaseJsonConverter() },
        };

        /// <summary>
        /// Some names are namespace-qualified because Portable and Storage declare types with the
        /// same name. The catalog IWiringAccessoriesItem here is a different type from the one in
        /// Converters and always maps to a single class. No mapped class is itself a key, so
        /// deserializing into it does not come back to this converter.
        /// </summary>
        private static readonly Dictionary<Type, Type> Interfaces = new Dictionary<Type, Type>
        {
            { typeof(IProject), typeof(Project) },
            { typeof(IClient), typeof(Client) },
            { typeof(IMeterBoardConfiguration), typeof(Installation.MeterBoardConfiguration) },
            { typeof(IMeterBoardEnclosure), typeof(MeterBoardEnclosure) },
            { typeof(IMeterBoardEnergyManagementSystem), typeof(MeterBoardEnergyManagementSystem) },
            { typeof(IMeterBoardKit), typeof(MeterBoardKit) },
            { typeof(IMeterBoardField), typeof(MeterBoardField) },
            { typeof(IMeterBoardMeterSlot), typeof(MeterBoardMeterSlot) },
            { typeof(IMeterBoardMeterAppliance), typeof(MeterBoardMeterAppliance) },
            { typeof(IMeterBoardAccessory), typeof(MeterBoardAccessory) },
            { typeof(IMarkingProduct), typeof(MarkingProduct) },
            { typeof(IDistributionBoard), typeof(DistributionBoard) },
            { typeof(ICommunicationBox), typeof(CommunicationBox) },
            { typeof(ITreeNode), typeof(TreeNode) },
            { typeof(IProjectParameters), typeof(ProjectParameters) },
            { typeof(Portable.Catalog.IProduct), typeof(Product) },
            { typeof(Portable.Catalog.IPowerSource), typeof(PowerSource) },
            { typeof(Portable.Catalog.ICable), typeof(Cable) },
            { typeof(IDistributionRail), typeof(DistributionRail) },
            { typeof(IRailProductGroup), typeof(RailProductGroup) },
            { typeof(IRailProduct), typeof(RailProduct) },
            { typeof(Portable.Catalog.IAppliance), typeof(Appliance) },
            { typeof(IMaterial), typeof(Material) },
            { typeof(IAccessory), typeof(Accessory) },
            { typeof(ILocalCatalog), typeof(LocalCatalog) },
            { typeof(ILocalCatalogProduct), typeof(LocalCatalogProduct) },
            { typeof(IUserProfile), typeof(UserProfile) },
            { typeof(IEnclosuresRowsPermutation), typeof(EnclosuresRowsPermutation) },
            { typeof(IHouseholdTrunkingCoordinate), typeof(HouseholdTrunkingCoordinate) },
            { typeof(Portable.Installation.WiringAccessories.IWizard), typeof(Installation.WiringAccessories.Wizard) },
            { typeof(IRoom), typeof(Room) },
            { typeof(ILightingAreaWiringAccessoriesItem), typeof(LightingAreaWiringAccessoriesItem) },
            { typeof(IPlateFunctionItem), typeof(PlateFunctionItem) },
            { typeof(ISocketWiringAccessoriesItem), typeof(Portable.Installation.WiringAccessoriesItems.SocketWiringAccessoriesItem) },
            { typeof(ISpecializedCircuitWiringAccessoriesItem), typeof(SpecializedCircuitWiringAccessoriesItem) },
            { typeof(IHeatingWiringAccessoriesItem), typeof(HeatingWiringAccessoriesItem) },
            { typeof(IWiringAccessoriesItemMechanismAssociation), typeof(WiringAccessoriesItemMechanismAssociation) },
            { typeof(Portable.Catalog.IWiringAccessoriesItem), typeof(Catalog.WiringAccessoriesItem) },
        };

        public override bool CanConvert(Type objectType)
        {
            return Converters.ContainsKey(objectType) || Interfaces.ContainsKey(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Deserializing as the mapped class lets the serializer build and fill that class with
            // its own contract; for example, an IRoom is read as a Room.
            if (Interfaces.TryGetValue(objectType, out var mappedInterface))
            {
                return serializer.Deserialize(reader, mappedInterface);
            }

            if (Converters.TryGetValue(objectType, out var converter))
            {
                // objectType is passed on unchanged, because the delegate reads the concrete class
                // from the JSON itself.
                return converter.ReadJson(reader, objectType, existingValue, serializer);
            }

            // A type found in neither map yields null.
            return null;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // The lookup uses the runtime type of the value, not the declared interface type.
            var valueType = value.GetType();

            if (Interfaces.TryGetValue(valueType, out var mappedInterface))
            {
                serializer.Serialize(writer, value);
            }
            else if (Converters.TryGetValue(valueType, out var converter))
            {
                converter.WriteJson(writer, value, serializer);
            }
        }
    }
}
