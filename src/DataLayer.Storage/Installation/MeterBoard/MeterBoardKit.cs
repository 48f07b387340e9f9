/*
 * A kit placed in the enclosure column given by ColumnIndex, holding its fields; the kit product
 * object is JsonIgnore'd, so JSON keeps only IdProduct, and Fields starts null.
 */
namespace DataLayer.Storage.Installation.MeterBoard
{
    using System.Collections.Generic;
    using DataLayer.Portable.Catalog;
    using DataLayer.Portable.Installation;
    using Newtonsoft.Json;

    /// <inheritdoc />
    /// <summary>
    /// Meter board kit.
    /// </summary>
    public class MeterBoardKit : IMeterBoardKit
    {
        #region IMeterBoardKit

        public int IdProduct { get; set; }

        public int ColumnIndex { get; set; }

        [JsonIgnore]
        public IMeterEnclosureKitProduct MeterEnclosureKitProduct { get; set; }

        public List<IMeterBoardField> Fields { get; set; }

        #endregion
    }
}
