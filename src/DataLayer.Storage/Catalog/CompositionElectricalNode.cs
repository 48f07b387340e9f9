/*
 * Maps one node of a product's electrical composition, keyed by IdCompositionElectricalNode and
 * tied to its product by IdProduct. Properties marked Ignore are not columns.
 * CompositionElectricalNodeRepository rebuilds Children in memory from link rows.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using SQLite;
using System.Collections.Generic;

namespace DataLayer.Storage.Catalog
{
    [Table("CompositionElectricalNode")]
    public class CompositionElectricalNode : ICompositionElectricalNode
    {
        [PrimaryKey]
        [Column("IdCompositionElectricalNode")]
        public int Id { get; set; }
        /// <summary>
        /// Nullable foreign keys: a node can lack an appliance, a location or a composition.
        /// </summary>
        public int? IdAppliance { get; set; }

        [Ignore]
        public IAppliance Appliance { get; set; }
        public int? IdLocation { get; set; }
        public int? IdComposition { get; set; }

        [Ignore]
        public IComposition Composition { get; set; }
        public int IdProduct { get; set; }
        public CompositionElectricalNodeType CompositionElectricalNodeType { get; set; }
        public ArrivalType ArrivalType { get; set; }
        public BusType BusType { get; set; }
        public OutgoingJunctionType OutgoingJunctionType { get; set; }
        public int? IndexComposition { get; set; }
        public string MarkingSort { get; set; }
        public int? MarkingNumber { get; set; }
        public decimal X { get; set; }
        public decimal Y { get; set; }
        public decimal Z { get; set; }
        public int IndexDocument { get; set; }
        [Ignore]
        public IList<ICompositionElectricalNode> Children { get; set; }
    }
}
