/*
 * Describes a location: name, label, order, spoken term, type and photo file name.
 */
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog {
    /// <summary>
    /// Represents the Location.
    /// </summary>
    public interface ILocation : IBaseDataObject, IGuidBasedObject {
        string Name { get; set; }
        string Label { get; set; }
        /// <summary>
        /// Order is a string, so ordering by it compares text, and "10" sorts before "9".
        /// </summary>
        string Order { get; set; }
        string VocalTerm { get; set; }
        LocationType LocationType { get; set; }
        string PhotoFileName { get; set; }
    }

}
