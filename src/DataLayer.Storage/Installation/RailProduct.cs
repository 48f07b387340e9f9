/*
 * A product placed on a rail at a decimal RailPosition; JSON keeps only IdProduct, because the
 * Product object itself is ignored by Json.NET.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using Newtonsoft.Json;

namespace DataLayer.Storage.Installation
{
    public class RailProduct : BaseDataObject, IRailProduct
    {
        private IProduct _product;

        [JsonIgnore]
        public IProduct Product
        {
            get => this._product;
            // Assigning a product copies its Id into IdProduct, while assigning null leaves the
            // last IdProduct in place.
            set
            {
                this._product = value;
                if (this._product != null)
                {
                    this.IdProduct = this._product.Id;
                }
            }
        }
        
        public int IdProduct { get; set;  }

        public decimal RailPosition { get; set; }
    }
}
