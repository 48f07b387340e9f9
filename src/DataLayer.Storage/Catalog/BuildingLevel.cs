/*
 * SQLite row for the BuildingLevel table, keyed by the IdBuildingLevel column. Order sets the sort
 * that BuildingLevelRepository applies when it loads the rows.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("BuildingLevel")]
    public class BuildingLevel : GuidBasedObject, IBuildingLevel
    {
        [PrimaryKey, Column("IdBuildingLevel")]
        public int Id { get; set; }
        public BuildingLevelType BuildingLevelType { get; set; }
        public int Order { get; set; }
        public string Name { get; set; }
        public string Label { get; set; }
        public int Level { get; set; }
    }
}
