/*
 * Declares product image lookups, one image or all images per product id, each with a FromDeep
 * variant.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DataLayer.Valvovan.Catalog;
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Valvovan.Repository
{
    public interface IPImageRepository
    {
        Task<PImage> GetImageAsync(int productId);
        Task<List<PImage>> GetImagesAsync(int productId);
        Task<PImage> GetImageFromDeepAsync(int productId);
        Task<List<PImage>> GetImagesFromDeepAsync(int productId);
    }
}
