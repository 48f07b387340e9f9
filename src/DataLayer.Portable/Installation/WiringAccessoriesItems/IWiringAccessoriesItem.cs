using System;
using System.Collections.Generic;
using DataLayer.Portable.Catalog;

namespace DataLayer.Portable.Installation.WiringAccessoriesItems
{
    /// <summary>
    /// Represents the list of wring accessories item types that can be placed under a load center item.
    /// </summary>
    public interface IWiringAccessoriesItem
    {
        /// <summary>
        /// Id of this item within the room, used by lookups such as FindWiringAccessoriesItem.
        /// </summary>
        int IdWiringAccessoriesItem { get; set; }

        /// <summary>
        /// Gets or sets the assigned wiring accessories item.
        /// </summary>
        Catalog.IWiringAccessoriesItem WiringAccessoriesItem { get; set; }

        /// <summary>
        /// Gets or sets the unique ids of <see cref="IWiringAccessoriesItemMechanismAssociation"/>.
        /// </summary>
        IList<Guid> WiringAccessoriesItemMechanismAssociationIds { get; set; }

        /// <summary>
        /// Id of the parent item when items are nested.
        /// </summary>
        int IdWiringAccessoriesItemParent { get; set; }

        /// <summary>
        /// Read-only type id fixed by each implementing item type.
        /// </summary>
        int ObjectTypeId { get; }

        /// <summary>
        /// Sort position among sibling items.
        /// </summary>
        int Index { get; set; }
    }
}
