using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog {
    /// <summary>
    /// Represents the lighting area.
    /// </summary>
    public interface ILightingArea : IBaseDataObject, IGuidBasedObject
    {
        /// <summary>
        /// Name and Label are separate strings, as in other catalog records.
        /// </summary>
        string Name { get; set; }
        string Label { get; set; }
    }
}
