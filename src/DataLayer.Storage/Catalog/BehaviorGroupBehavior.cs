/*
 * Join row linking one behavior group Id to one behavior Id, keyed by its own Id.
 */
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("BehaviorGroupBehavior")]
    public class BehaviorGroupBehavior           
    {
        [PrimaryKey]
        public int IdBehaviorGroupBehavior { get; set; }
        [NotNull]
        public int IdBehaviorGroup { get; set; }
        [NotNull]
        public int IdBehavior { get; set; }
    }
}
