/*
 * Maps one PositionComposition row: a position inside a composition, with indexes, a marking, and
 * decimal X, Y and Z coordinates.
 */
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("PositionComposition")]
    public class PositionComposition : IPositionComposition
    {
        public int IdPositionComposition { get; set; }

        public int IdComposition { get; set; }

        public int IndexComposition { get; set; }

        public int IndexVignette { get; set; }

        public string MarkingSort { get; set; }

        /// <summary>
        /// Nullable, so a row can have a marking sort without a number.
        /// </summary>
        public int? MarkingNumber { get; set; }

        public decimal X { get; set; }

        public decimal Y { get; set; }

        public decimal Z { get; set; }
    }
}
