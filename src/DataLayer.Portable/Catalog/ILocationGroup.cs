/*
 * Describes a location group: name, type, order and label. ILocationGroupLocation records tie
 * locations to groups by id.
 */
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the location group.
    /// </summary>
    public interface ILocationGroup : IBaseDataObject, IGuidBasedObject
    {
        string Name { get; set; }
        LocationGroupType LocationGroupType { get; set; }
        int Order { get; set; }
        string Label { get; set; }
    }
}
