using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Preferences
{
    /// <summary>
    /// Represents an Option.
    /// </summary>
    public interface IOption : IBaseDataObject, IGuidBasedObject
    {
        /// <summary>
        /// Gets or sets the key of this option.
        /// </summary>
        string Key { get; set; }

        /// <summary>
        /// Gets or sets the value of this option.
        /// </summary>
        string Value { get; set; }
    }
}
