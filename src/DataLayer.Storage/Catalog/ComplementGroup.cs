/*
 * Maps a ComplementGroup row to its id and name.
 */
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("ComplementGroup")]
    public class ComplementGroup : IComplementGroup
    {
        public int IdComplementGroup { get; set; }
        public string Name { get; set; }
    }
}
