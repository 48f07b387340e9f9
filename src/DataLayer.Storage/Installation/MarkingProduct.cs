/*
 * Holds a marking's sort key, number and optional rail product group Guid for JSON storage, plus a
 * cached IProduct that is excluded from JSON and so is null after loading.
 */
using System;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using Newtonsoft.Json;

namespace DataLayer.Storage.Installation
{
    public class MarkingProduct : IMarkingProduct
    {
        /// <summary>
        /// Cached product data.
        /// </summary>
        [JsonIgnore]
        public IProduct Product { get; set; }

        #region IMarking implementation

        public string MarkingSort { get; set; }

        public int MarkingNumber { get; set; }

        public Guid? RailProductGroupGuid { get; set; }

        #endregion
    }
}
