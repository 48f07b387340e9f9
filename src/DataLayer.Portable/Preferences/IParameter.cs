using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Preferences
{
    /// <summary>
    /// Represents the read-only parameter from Mobile.Parameter table.
    /// </summary>
    public interface IParameter : IBaseDataObject, IGuidBasedObject
    {
        /// <summary>
        /// Gets or sets the key of this parameter.
        /// </summary>
        string Key { get; set; }

        /// <summary>
        /// Gets or sets the value of this parameter.
        /// </summary>
        string Value { get; set; }
    }
}
