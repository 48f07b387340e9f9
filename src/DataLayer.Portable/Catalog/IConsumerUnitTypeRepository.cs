using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the consumer unit type repository.
    /// </summary>
    public interface IConsumerUnitTypeRepository : IReadOnlyRepository<IConsumerUnitType>
    {
        /// <summary>
        /// Finds the idConsumerUnitType repository.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>IConsumerUnitType.</returns>
        IConsumerUnitType FindById(int id);
    }
}
