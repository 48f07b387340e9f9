/*
 * Returns a new RailProduct with Id 1 in an already completed task, so every call yields the same
 * Id.
 */
using System.Threading.Tasks;
using DataLayer.Portable.Installation;

namespace DataLayer.Storage.Installation
{
    public class RailProductFactory : IRailProductFactory
    {
        public Task<IRailProduct> CreateNewAsync()
        {
            return Task.FromResult<IRailProduct>(new RailProduct() { Id = 1 });
        }
    }
}
