/*
 * Locates a mechanism by its wiring accessories item id and by its plate function item, mechanism
 * association and room Guids.
 */
using System;

namespace RenroFen.Parameters
{
    public class MechanismOptionsParameter
    {
        public int IdWiringAccessoriesItem { get; set; }

        public Guid IdPlateFunctionItem { get; set; }

        public Guid IdWiringAccessoriesItemMechanismAssociation { get; set; }

        public Guid IdRoom { get; set; }
    }
}
