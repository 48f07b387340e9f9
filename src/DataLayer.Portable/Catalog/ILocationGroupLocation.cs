using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the location group location.
    /// </summary>
    public interface ILocationGroupLocation : IBaseDataObject, IGuidBasedObject
    {
        /// <summary>
        /// Join row placing a location in a group; Order sorts locations within the group.
        /// </summary>
        int IdLocationGroup { get; set; }
        int IdLocation { get; set; }
        int Order { get; set; }
    }
}
