using System;
using System.Collections.Generic;
using DataLayer.Portable.Catalog;

namespace DataLayer.Portable.Installation.WiringAccessoriesItems
{
    /// <summary>
    /// Links a wiring accessories item to a mechanism function, possibly forming a tree through
    /// Children.
    /// </summary>
    public interface IWiringAccessoriesItemMechanismAssociation
    {
        /// <summary>
        /// Kind of relation between the item and the mechanism.
        /// </summary>
        MechanismItemRelationType MechanismItemRelationType { get; set; }

        /// <summary>
        /// Gets or sets the association between <see cref="IWiringAccessoriesItem" /> and <see cref="IMechanismItem" />.
        /// </summary>
        int IdWiringAccessoriesItem { get; set; }

        /// <summary>
        /// Id of the mechanism function taking part in the association.
        /// </summary>
        int IdMechanismFunction { get; set; }

        /// <summary>
        /// Gets or sets the Guid that uniquely identifies the association between <see cref="IWiringAccessoriesItem" /> and <see cref="IMechanismItem" />.
        /// </summary>
        Guid IdWiringAccessoriesItemMechanismAssociation { get; }

        /// <summary>
        /// Order of the item within the association.
        /// </summary>
        int WiringAccesoriesItemOrderNumber { get; set; }

        /// <summary>
        /// Nested associations; forms the tree below this one.
        /// </summary>
        IList<IWiringAccessoriesItemMechanismAssociation> Children { get; set; }
    }
}
