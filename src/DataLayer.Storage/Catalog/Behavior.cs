/*
 * SQLite row for the Behavior table, keyed by the IdBehavior column, with Name required to be
 * non-null.
 */
using System;
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("Behavior")]
    public class Behavior : GuidBasedObject, IBehavior
    {
        [ColumnAttribute("IdBehavior"), PrimaryKey]
        public int Id { get; set; }
        [NotNull]
        public String Name { get; set; }
        public String DefaultMarkingSort { get; set; }
    }
}
