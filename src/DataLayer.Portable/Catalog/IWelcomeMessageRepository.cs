/*
 * Returns the welcome message as a plain string, not as an IWelcomeMessage.
 */
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    public interface IWelcomeMessageRepository : IReadOnlyRepository<IWelcomeMessage>
    {
        string GetWelcomeMessage();
    }
}
