/*
 * Maps a row of the Products table: identifiers such as EAN, reference and E-number, a category
 * link, brand, packaging and pricing fields, market status, a flag with validity strings, and full
 * and short descriptions.
 */
using DataLayer.Portable;
using SQLite;

namespace DataLayer.Valvovan.Catalog
{
    [Table("Products")]
    public class ValvovanProduct : GuidBasedObject, IBaseDataObject
    {
        [PrimaryKey]
        [Column("Id")]
        public int Id { get; set; }
        public string EAN { get; set; }
        public int CategoryId { get; set; }
        public string CategoryName { get; set; }
        public string Reference { get; set; }
        public int PriorityImage { get; set; }
        public string BaseUnit { get; set; }
        public string Brand { get; set; }
        public decimal PackQuantity { get; set; }
        public string MarketStatus { get; set; }
        public int PriceQuantity { get; set; }
        public string PriceCurrency { get; set; }
        public decimal Price { get; set; }
        public string PriceGroup { get; set; }
        public string PriceUnit { get; set; }
        public string ENumber { get; set; }
        public int Order { get; set; }
        /// <summary>
        /// Stored by sqlite-net as the enum's integer value, so 2 reads back as TopSeller, and
        /// PhaseOut and Obsolete share the value 3.
        /// </summary>
        public ValvovanProductFlagType FlagType { get; set; }
        /// <summary>
        /// Validity bounds are kept as plain strings rather than DateTime values.
        /// </summary>
        public string FlagValidFrom { get; set; }
        public string FlagValidUntil { get; set; }
        public bool ZPL { get; set; }
        public int Market { get; set; }
        public string Description { get; set; }
        public string ShortDescription { get; set; }
    }
}
