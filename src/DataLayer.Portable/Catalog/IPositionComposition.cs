/*
 * Places one entry within a composition, using two indices, a marking made of a sort string and an
 * optional number, and X, Y and Z coordinates.
 */
namespace DataLayer.Portable.Catalog
{
    public interface IPositionComposition
    {
        int IdPositionComposition { get; set; }
        int IdComposition { get; set; }
        int IndexComposition { get; set; }
        int IndexVignette { get; set; }
        string MarkingSort { get; set; }
        /// <summary>
        /// Nullable, so an entry can have a marking sort with no number.
        /// </summary>
        int? MarkingNumber { get; set; }
        decimal X { get; set; }
        decimal Y { get; set; }
        decimal Z { get; set; }
        
    }
}
