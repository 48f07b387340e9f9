/*
 * Common base for room wiring accessories items. It links each item to a catalog wiring
 * accessories item by id and loads that item lazily through a static repository shared by all
 * instances. It also exposes the subclass's object type as the serialized typeId. Subclasses only
 * implement GetObjectType.
 */
using System;
using System.Collections.Generic;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation.WiringAccessoriesItems;
using Newtonsoft.Json;

namespace DataLayer.Storage.Installation.WiringAccessoriesItems
{
    public abstract class WiringAccessoriesItemBase : DataLayer.Portable.Installation.WiringAccessoriesItems.IWiringAccessoriesItem
    {
		/// <summary>
		/// Cache for the catalog item, set directly or filled on the first read of
		/// WiringAccessoriesItem.
		/// </summary>
		private DataLayer.Portable.Catalog.IWiringAccessoriesItem _wiringAccessoriesItem;

        #region Properties

        /// <summary>
        /// Unique instance of the wiring accessories repository.
        /// </summary>
        /// <value>
        /// The wiring accessories repository.
        /// </value>
        [JsonIgnore]
        public static IWiringAccessoriesItemRepository WiringAccessoriesItemRepository { get; set; }

        public int IdWiringAccessoriesItem { get; set; }

        [JsonIgnore]
        public DataLayer.Portable.Catalog.IWiringAccessoriesItem WiringAccessoriesItem 
		{
            get
            {
                // Looks up only when nothing is cached and the static repository has been
                // assigned. A null result is not cached, so the next read tries again. Changing
                // IdWiringAccessoriesItem later does not refresh an item already cached.
                if (null == _wiringAccessoriesItem && null != WiringAccessoriesItemRepository)
                {
                    _wiringAccessoriesItem = WiringAccessoriesItemRepository.FindById(IdWiringAccessoriesItem);
                }

                return _wiringAccessoriesItem;
            }
            set
            {
                _wiringAccessoriesItem = value;
            }
        }

        public IList<Guid> WiringAccessoriesItemMechanismAssociationIds { get; set; }

        public int IdWiringAccessoriesItemParent { get; set; }

        /// <summary>
        /// Written to JSON as typeId from GetObjectType; with no setter, Json.NET does not read it
        /// back.
        /// </summary>
        [JsonProperty("typeId")]
        public int ObjectTypeId 
		{
            get
            {
                return (int)GetObjectType();
            }
        }

        public int Index { get; set; }

        #endregion

        #region Constructors

        protected WiringAccessoriesItemBase()
        {
            WiringAccessoriesItemMechanismAssociationIds = new List<Guid>();
        }

        #endregion

        #region Methods

        protected abstract WiringAccessoriesObjectType GetObjectType();

        #endregion
    }
}
