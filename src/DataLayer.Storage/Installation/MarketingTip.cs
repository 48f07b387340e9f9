/*
 * SQLite row for one marketing tip in the MarketingTip table, keyed by Id in the IdMarketingTip
 * column, with a name, title, description and image file name.
 */
using SQLite;
using DataLayer.Portable;
using DataLayer.Portable.Catalog;

namespace DataLayer.Storage.Installation
{
    [Table("MarketingTip")]
    public class MarketingTip : GuidBasedObject, IMarketingTip
    {
        [PrimaryKey]
        [Column("IdMarketingTip")]
        public int Id { get; set; }

        public string Name { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string ImageFileName { get; set; }
    }
}
