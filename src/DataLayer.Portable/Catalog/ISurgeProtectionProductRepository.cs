/*
 * Finds surge protection product links by id or by protection and product ids, and lists the
 * products for a protection case.
 */
using DataLayer.Portable.Infrastructure;
using System.Collections.Generic;

namespace DataLayer.Portable.Catalog
{
    public interface ISurgeProtectionProductRepository : IReadOnlyRepository<ISurgeProtectionProduct>
    {
        ISurgeProtectionProduct FindById(int id);
        ISurgeProtectionProduct FindSurgeProtectionProduct(int idSurgeProtection, int idProduct);
        IList<IProduct> FindProducts(ISurgeProtection surgeProtection);
        IList<IProduct> FindProducts(int idSurgeProtection);
        /// <summary>
        /// Takes plain bool and enum criteria where ISurgeProtection holds nullable ones, plus an
        /// economy preference.
        /// </summary>
        ISurgeProtectionProduct FindSurgeProtectionProduct(PowerNetworkType powerNetworkType, PowerLineType powerLineType, bool hasLightningProtectionSystem, bool hasSurgeProtectionUpstream, bool isEconomicalSolutionPreferred);
    }
}
