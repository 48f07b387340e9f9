using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the main incoming device option repository.
    /// </summary>
    public interface IMainIncomingDeviceOptionRepository : IReadOnlyRepository<IMainIncomingDeviceOption>
    {
        /// <summary>
        /// Gets a value indicating whether this instance has any visible option.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has any visible option; otherwise, <c>false</c>.
        /// </value>
        bool HasAnyVisibleOption { get; }

        /// <summary>
        /// Finds the id in the repository
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>IMainIncomingDeviceOption.</returns>
        IMainIncomingDeviceOption FindById(int id);

        /// <summary>
        /// Finds the default option.
        /// </summary>
        /// <returns>IMainIncomingDeviceOption.</returns>
        IMainIncomingDeviceOption FindDefaultOption();
    }

}
