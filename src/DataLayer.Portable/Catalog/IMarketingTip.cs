using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the marketing tips.
    /// </summary>
    /// <seealso cref="DataLayer.Portable.Infrastructure.IBaseDataObject" />
    public interface IMarketingTip : IBaseDataObject, IGuidBasedObject
    {
        /// <summary>
        /// Gets or sets the marketing tips name.
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Gets or sets the marketing tips title.
        /// </summary>
        string Title { get; set; }
        /// <summary>
        /// Gets or sets the marketing tips text.
        /// </summary>
        string Description { get; set; }
        /// <summary>
        /// Gets or sets the marketing tips image.
        /// </summary>
        string ImageFileName { get; set; }
    }
}
