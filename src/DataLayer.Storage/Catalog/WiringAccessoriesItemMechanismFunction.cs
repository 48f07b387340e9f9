/*
 * Maps one row of the WiringAccessoriesItemMechanismFunction table, linking an item to a mechanism
 * function with relation, quantity and default settings. The Ignore-marked WiringAccessoriesItem
 * and MechanismFunction references are filled by the repository's InitializeAsync from the stored
 * ids.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("WiringAccessoriesItemMechanismFunction")]
    public class WiringAccessoriesItemMechanismFunction : GuidBasedObject, IWiringAccessoriesItemMechanismFunction
    {
        #region Properties
        [PrimaryKey, Column("IdWiringAccessoriesItemMechanismFunction")]
        public int Id
        {
            get;
            set;
        }
        public int IdWiringAccessoriesItem
        {
            get;
            set;
        }
        [Ignore]
        public IWiringAccessoriesItem WiringAccessoriesItem
        {
            get;
            set;
        }
        public int IdMechanismFunction
        {
            get;
            set;
        }
        /// <summary>
        /// Must be resolved before the autonomous queries run, because they read its
        /// MechanismFunctionType directly.
        /// </summary>
        [Ignore]
        public IMechanismFunction MechanismFunction
        {
            get;
            set;
        }
        /// <summary>
        /// The relation-type query matches this value exactly.
        /// </summary>
        public MechanismItemRelationType MechanismItemRelationType
        {
            get;
            set;
        }
        public MechanismItemQuantityType MechanismItemQuantityType
        {
            get;
            set;
        }
        public int Order
        {
            get;
            set;
        }
        /// <summary>
        /// Filters GetWiringAccessoriesMechanismFunctionsForWiringAccessories and the autonomous
        /// default lookup.
        /// </summary>
        public bool IsDefault
        {
            get;
            set;
        }
        public int? FixedQuantity
        {
            get;
            set;
        }
        public int? DefaultControlPointCount
        {
            get;
            set;
        }
        #endregion
    }
}
