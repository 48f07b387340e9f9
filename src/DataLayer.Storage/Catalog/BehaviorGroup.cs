/*
 * SQLite row for the BehaviorGroup table. Behaviors is marked Ignore, so it is not a column;
 * BehaviorGroupRepository fills it in memory after loading.
 */
using System;
using System.Collections.ObjectModel;
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("BehaviorGroup")]
    public class BehaviorGroup : GuidBasedObject, IBehaviorGroup
    {
        [ColumnAttribute("IdBehaviorGroup"), PrimaryKey]
        public int Id { get; set; }
        [NotNull]
        public String Name { get; set; }
        [Ignore]
        public ObservableCollection<IBehavior> Behaviors { get; set; }
    }
}
