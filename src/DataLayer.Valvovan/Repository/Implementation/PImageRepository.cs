/*
 * Reads the PImage rows of one product through the connection given to InitializeAsync, then
 * orders them in memory. The single-image methods return the first row of the ordered list, or
 * null when there are none. GetImagesAsync puts images with Style "PI" first, while the deep
 * variant sorts by numeric Style.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Valvovan.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Valvovan.Repository.Implementation
{
    public class PImageRepository : ISqliteRepository, IPImageRepository, IResetRepository
    {
        private SQLiteAsyncConnection _connection;
        private const string ConstantProductImageStyle = "PI";
        private const int ConstantMaxPImageStyle = 99;
        public async Task<PImage> GetImageAsync(int productId)
        {
            return (await GetImagesAsync(productId)).FirstOrDefault();
        }

        public async Task<PImage> GetImageFromDeepAsync(int productId)
        {
            return (await GetImagesFromDeepAsync(productId)).FirstOrDefault();
        }

        public async Task<List<PImage>> GetImagesAsync(int productId)
        {
            // OrderBy is stable, so within each group the rows keep the order the query returned.
            return (await _connection.Table<PImage>().Where(pImage => pImage.ProductId == productId).ToListAsync()).OrderBy(pImage => pImage.Style == ConstantProductImageStyle ? 0 : 1).ToList();
        }

        public async Task<List<PImage>> GetImagesFromDeepAsync(int productId)
        {
            return (await _connection.Table<PImage>().Where(pImage => pImage.ProductId == productId).ToListAsync()).OrderBy(pImage =>
            {
                // Styles that don't parse as an int sort as 99, after 0–98. For example, styles
                // "3", "x" and "1" come out as 1, 3, x.
                return int.TryParse(pImage.Style, out int n) ? n : ConstantMaxPImageStyle;
            }).ToList();
        }

        public Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _connection = connection;
            return Task.CompletedTask;
        }

        public void Reset()
        {
            _connection = null;
        }
    }
}
