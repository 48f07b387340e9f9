using System.Collections.Generic;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation.WiringAccessoriesItems;
using IWiringAccessoriesItem = DataLayer.Portable.Installation.WiringAccessoriesItems.IWiringAccessoriesItem;

namespace DataLayer.Portable.Installation
{
    /// <summary>
    /// Represents the location in the project.
    /// </summary>
    public interface IRoom
    {
        /// <summary>
        /// Id of the location record this room maps to.
        /// </summary>
        int IdLocation { get; set; }

        string Name { get; set; }

        string Notes { get; set; }

        /// <summary>
        /// Position of the room used for ordering within the project.
        /// </summary>
        int Index { get; set; }

        /// <summary>
        /// Read-only identity, distinct from the settable Index and IdLocation.
        /// </summary>
        int UniqueId { get; }

        /// <summary>
        /// Item types offered in this room, kept apart from the items actually placed below.
        /// </summary>
        IList<IWiringAccessoriesItem> WiringAccessoriesItemTypes { get; set; }

        IList<IWiringAccessoriesItem> WiringAccessoriesItems { get; set; }

        IList<IPlateFunctionItem> PlateFunctionItems { get; set; }

        /// <summary>
        /// Mechanism associations that belong to the room itself rather than to a plate function
        /// item.
        /// </summary>
        IList<IWiringAccessoriesItemMechanismAssociation> AutonomousWiringAccessoriesItemMechanismAssociations { get; set; }

        int IdPlateTexture { get; set; }

        int IdRockerTexture { get; set; }

        int IdWiringAccessoriesRange { get; set; }

        /// <summary>
        /// When true, the plate and rocker textures apply only to plates marked visible.
        /// </summary>
        bool AreTexturesAppliedOnlyForVisiblePlates { get; set; }

        MountingType MountingType { get; set; }

        WiringAccessoriesProductType ProductType { get; set; }

        /// <summary>
        /// Nullable: a room need not belong to a building level.
        /// </summary>
        int? IdBuildingLevel { get; set; }

        /// <summary>
        /// Returns a copy of the room so it can be edited without touching the original.
        /// </summary>
        IRoom Clone();

        /// <summary>
        /// Gets the wiring accessories item based on its id.
        /// </summary>
        /// <param name="idWiringAccessoriesItem">The id of <see cref="IWiringAccessoriesItem"/> to retrieve.</param>
        /// <returns>The requested <see cref="IWiringAccessoriesItem"/> when found, NULL otherwise.</returns>
        IWiringAccessoriesItem FindWiringAccessoriesItem(int idWiringAccessoriesItem);
    }
}
