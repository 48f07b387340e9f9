/*
 * One plate function placed in a room, with its textures, range, backlight and claw choices,
 * mounting and product type, and its mechanism associations. SimpleMechanismAssociations narrows
 * those to the associations without children.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Installation.WiringAccessoriesItems;

namespace DataLayer.Storage.Installation.WiringAccessoriesItems
{
    public class PlateFunctionItem : IPlateFunctionItem
    {


		#region Constructors

        public PlateFunctionItem()
        {
            // Each new instance gets a fresh Guid; Json.NET sets properties after the constructor
            // runs, so a deserialized item takes its stored id instead.
            IdPlateFunctionItem = Guid.NewGuid();
        }

		#endregion

        #region IPlateFunctionItem implementation

        public Guid IdPlateFunctionItem { get; set; }

        public int IdPlateFunction { get; set; }

        public int IdPlateTexture { get; set; }

        public int IdRockerTexture { get; set; }

        public int IdWiringAccessoriesRange { get; set; }

		public int IdBacklightProduct { get; set; }

        public bool IsClawSelected { get; set; }

        public bool IsBacklightSelected { get; set; }

        public MountingType MountingType { get; set; }

        public WiringAccessoriesProductType ProductType { get; set; }

        public IList<IWiringAccessoriesItemMechanismAssociation> WiringAccessoriesItemMechanismAssociations { get; set; }

        public IEnumerable<IWiringAccessoriesItemMechanismAssociation> SimpleMechanismAssociations
        {
            get
            {
                // Evaluated lazily on each enumeration. The constructor leaves
                // WiringAccessoriesItemMechanismAssociations null, so it must be assigned first.
                // Associations built by WiringAccessoriesItemMechanismAssociation start with empty
                // Children and so count as simple.
                return WiringAccessoriesItemMechanismAssociations.Where(association => !association.Children.Any());
            }
        }

		#endregion
    }
}
