using System;
using System.Collections.Generic;
using DataLayer.Portable.Catalog;

namespace DataLayer.Portable.Installation.WiringAccessoriesItems
{
    /// <summary>
    /// A plate with its functions, textures and mechanism associations.
    /// </summary>
    public interface IPlateFunctionItem
    {
        /// <summary>
        /// Represents the id of <see cref="IPlateFunctionItem"/>. It is used mostly in selection mode like 'visible plate' & 'wrong plate'.
        /// </summary>
        Guid IdPlateFunctionItem { get; set; }

        /// <summary>
        /// Id of the catalog plate function this item uses.
        /// </summary>
        int IdPlateFunction { get; set; }

        int IdPlateTexture { get; set; }

        int IdRockerTexture { get; set; }

        int IdWiringAccessoriesRange { get; set; }

        /// <summary>
        /// Id of the backlight product; relevant when IsBacklightSelected is true.
        /// </summary>
        int IdBacklightProduct { get; set; }

        bool IsClawSelected { get; set; }

        MountingType MountingType { get; set; }

        WiringAccessoriesProductType ProductType { get; set; }

        bool IsBacklightSelected { get; set; }

        /// <summary>
        /// All mechanism associations of the plate, including nested children.
        /// </summary>
        IList<IWiringAccessoriesItemMechanismAssociation> WiringAccessoriesItemMechanismAssociations { get; set; }

        /// <summary>
        /// Read-only view derived from the associations list; it has no setter.
        /// </summary>
        IEnumerable<IWiringAccessoriesItemMechanismAssociation> SimpleMechanismAssociations { get; }
    }
}
