/*
 * In-memory room of an installation, holding its wiring accessories items, plate function items
 * and autonomous mechanism associations. It also holds the texture, range, mounting and product
 * type choices that apply to it. The constructor creates all four lists empty, Clone copies
 * settings and two item lists into a new Room, and FindWiringAccessoriesItem searches
 * WiringAccessoriesItems by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Installation.WiringAccessoriesItems;
using DataLayer.Portable.Catalog;
using IWiringAccessoriesItem = DataLayer.Portable.Installation.WiringAccessoriesItems.IWiringAccessoriesItem;

namespace DataLayer.Storage.Installation
{
    public class Room : IRoom
    {
        #region Properties

        public int IdLocation { get; set; }

        public string Name { get; set; }

        public string Notes { get; set; }

        public int Index { get; set; }

        /// <summary>
        /// Concatenates the decimal digits of IdLocation and Index and parses the result:
        /// IdLocation 12 and Index 3 give 123. Convert.ToInt32 throws OverflowException when the
        /// joined digits exceed Int32.MaxValue, as with IdLocation 300000 and Index 12345.
        /// </summary>
        public int UniqueId => Convert.ToInt32($"{IdLocation}{Index}");

        public IList<IWiringAccessoriesItem> WiringAccessoriesItemTypes { get; set; }

        public IList<IWiringAccessoriesItem> WiringAccessoriesItems { get; set; }

        // Appareillages autonomes.
        public IList<IWiringAccessoriesItemMechanismAssociation> AutonomousWiringAccessoriesItemMechanismAssociations { get; set; }

        public IList<IPlateFunctionItem> PlateFunctionItems { get; set; }

        public int IdPlateTexture { get; set; }

        public int IdRockerTexture { get; set; }

        public int IdWiringAccessoriesRange { get; set; }

        public bool AreTexturesAppliedOnlyForVisiblePlates { get; set; }

        public MountingType MountingType { get; set; }

        public WiringAccessoriesProductType ProductType { get; set; }

        public int? IdBuildingLevel { get; set; }

        #endregion

        #region Constructors


        public Room()
        {
            WiringAccessoriesItemTypes = new List<IWiringAccessoriesItem>();
            WiringAccessoriesItems = new List<IWiringAccessoriesItem>();
            PlateFunctionItems = new List<IPlateFunctionItem>();
            AutonomousWiringAccessoriesItemMechanismAssociations = new List<IWiringAccessoriesItemMechanismAssociation>();
        }

        #endregion

        #region IRoom implementation

        public IRoom Clone()
        {
            // A new Room starts with four empty lists. Index, IdBuildingLevel, PlateFunctionItems
            // and the autonomous associations are not copied, so they keep their defaults of 0,
            // null and empty.
            var room = new Room();

            room.Name = Name;
            room.Notes = Notes;
            room.IdLocation = IdLocation;
            room.IdPlateTexture = IdPlateTexture;
            room.IdRockerTexture = IdRockerTexture;
            room.IdWiringAccessoriesRange = IdWiringAccessoriesRange;
            room.AreTexturesAppliedOnlyForVisiblePlates = AreTexturesAppliedOnlyForVisiblePlates;
            room.MountingType = MountingType;
            room.ProductType = ProductType;

            // The clone's lists are new, but the same item objects are added, so changing an item
            // through the clone also changes it here; a null source list leaves the clone's list
            // empty.
            if (null != WiringAccessoriesItemTypes)
            {
                foreach (var item in WiringAccessoriesItemTypes)
                {
                    room.WiringAccessoriesItemTypes.Add(item);
                }
            }

            if (null != WiringAccessoriesItems)
            {
                foreach (var item in WiringAccessoriesItems)
                {
                    room.WiringAccessoriesItems.Add(item);
                }
            }

            return room;
        }

        /// <inheritdoc />
        /// <summary>
        /// 	Find wiring accessories item.
        /// </summary>
        /// <returns>
        /// 	The wiring accessories item.
        /// </returns>
        /// <param name='idWiringAccessoriesItem'> Id wiring accessories item.</param>
        public IWiringAccessoriesItem FindWiringAccessoriesItem(int idWiringAccessoriesItem)
        {
            // Returns the first item whose IdWiringAccessoriesItem matches, or null when none
            // does; WiringAccessoriesItemTypes is not searched.
            return WiringAccessoriesItems.FirstOrDefault(item => item.IdWiringAccessoriesItem == idWiringAccessoriesItem);
        }

        #endregion
    }
}
