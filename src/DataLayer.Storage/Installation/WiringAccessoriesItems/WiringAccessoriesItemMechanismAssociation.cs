/*
 * Links a wiring accessories item to a mechanism function with a relation type and an order
 * number, and can nest child associations. PlateFunctionItem treats an association with no
 * children as simple.
 */
using System;
using System.Collections.Generic;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation.WiringAccessoriesItems;

namespace DataLayer.Storage.Installation.WiringAccessoriesItems
{
    public class WiringAccessoriesItemMechanismAssociation : IWiringAccessoriesItemMechanismAssociation
    {

        #region Constructors

        public WiringAccessoriesItemMechanismAssociation()
        {
            // Each instance gets a new Guid, which is replaced by the stored value when Json.NET
            // deserializes it.
            IdWiringAccessoriesItemMechanismAssociation = Guid.NewGuid();
            
            // Starts empty rather than null, so Children can be enumerated right away and a fresh
            // association counts as having no children.
            Children = new List<IWiringAccessoriesItemMechanismAssociation>();
        }

        #endregion

        #region IWiringAccessoriesItemMechanismAssociation implementation

        public MechanismItemRelationType MechanismItemRelationType { get; set; }

        public int IdWiringAccessoriesItem { get; set; }

        public int IdMechanismFunction { get; set; }

        public Guid IdWiringAccessoriesItemMechanismAssociation { get; set; }

        public int WiringAccesoriesItemOrderNumber { get; set; }

        public IList<IWiringAccessoriesItemMechanismAssociation> Children { get; set; }

        #endregion
    }
}
