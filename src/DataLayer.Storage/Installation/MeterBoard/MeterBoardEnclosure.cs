/*
 * Top of the meter board data: an enclosure holds kits, each kit holds fields, each field holds
 * meter slots, and each slot holds meter appliances. The enclosure product object is JsonIgnore'd,
 * so JSON keeps only IdProduct; both lists start null.
 */
namespace DataLayer.Storage.Installation.MeterBoard
{
    using System.Collections.Generic;
    using DataLayer.Portable.Catalog;
    using DataLayer.Portable.Installation;
    using Newtonsoft.Json;

    /// <summary>
    /// Meter board enclosure.
    /// </summary>
    public class MeterBoardEnclosure : IMeterBoardEnclosure
    {
        #region IMeterboardEnclosure

        public int IdProduct { get; set; }

        public string ImageUri { get; set; }

        [JsonIgnore]
        public IMeterEnclosureProduct MeterEnclosureProduct { get; set; }

        public List<IMeterBoardKit> Kits { get; set; }

        public List<IMeterBoardAccessory> Accessories { get; set; }

        #endregion
    }
}
