using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Installation
{
    /// <summary>
    /// Creates the products placed on a distribution rail.
    /// </summary>
    public interface IRailProductFactory : IDataObjectFactory<IRailProduct>
    {
    }
}
