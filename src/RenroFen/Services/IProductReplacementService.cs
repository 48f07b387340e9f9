/*
 * Attempts to put a new product in place of a rail product group's product, returning success as a
 * bool.
 */
using DataLayer.Portable.Catalog;
using RenroFen.Models;
using System.Threading.Tasks;

namespace RenroFen.Services
{
    public interface IProductReplacementService
    {
        Task<bool> TryReplaceAsync(ProjectModel project, RailProductGroupModel railProductGroup, IProduct newProduct);
    }
}
