/*
 * Declares index creation: counting the indexes to create and creating them all, with an optional
 * progress reporter that defaults to null.
 */
using System;
using System.Threading.Tasks;
using DataLayer.Portable.Infrastructure;
using DataLayer.Storage.Catalog;

namespace DataLayer.Valvovan.Repository
{
    public interface IIndexRepository : IRepository<Product>
    {
        int CountIndexesToCreate();

        Task CreateAllIndexesAsync(IProgress<int> updateProgress = null);
    }
}
