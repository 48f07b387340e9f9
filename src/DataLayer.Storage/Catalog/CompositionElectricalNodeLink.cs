/*
 * Maps one directed edge from the Begin node to the End node; CompositionElectricalNodeRepository
 * adds the End node to the Children of the Begin node.
 */
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("CompositionElectricalNodeLink")]
    public class CompositionElectricalNodeLink : ICompositionElectricalNodeLink
    {
        [PrimaryKey]
        [Column("IdCompositionElectricalNode")]
        public int Id { get; set; }
        public int IdCompositionElectricalNodeBegin { get; set; }
        public int IdCompositionElectricalNodeEnd { get; set; }
    }
}
