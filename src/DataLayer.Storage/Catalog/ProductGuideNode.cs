/*
 * Maps one node of a product guide tree. The parent id is stored, while the parent, children and
 * product objects are not columns and must be filled in after loading. A node with no label of its
 * own shows its product's label.
 */
using System.Collections.Generic;
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("ProductGuideNode")]
    public class ProductGuideNode : GuidBasedObject, IProductGuideNode
    {
        private string _label;

        [PrimaryKey]
        [Column("IdProductGuideNode")]
        public int Id { get; set; }

        public int IdProductGuideNodeParent { get; set; }

        [Ignore]
        public IProductGuideNode ParentNode { get; set; }

        public int IdProduct { get; set; }

        public string Label
        {
            get
            {
                // An empty or null stored label falls back to the product label. With no product
                // set, the stored value, possibly null, is returned.
                if (string.IsNullOrEmpty(_label) && Product != null)
                {
                    return Product.Label;
                }
                return _label;
            }
            set { _label = value; }
        }

        [Ignore]
        public string NodeIconPath
        {
            // Every node returns the same icon, and assigned values are discarded.
            get { return "ProductGuideNode.svg"; }
            set { }
        }

        [Ignore]
        public List<IProductGuideNode> Children { get; set; }

        [Ignore]
        public IProduct Product { get; set; }

        public int Order { get; set; }
    }
}
