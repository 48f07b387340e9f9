/*
 * Node of a product guide tree that points up through IdProductGuideNodeParent and ParentNode and
 * down through Children, and references a product by id and by object.
 */
using System.Collections.Generic;

namespace DataLayer.Portable.Catalog
{
    public interface IProductGuideNode : IBaseDataObject, IGuidBasedObject
    {
        int IdProductGuideNodeParent { get; set; }
        IProductGuideNode ParentNode { get; set; }
        int IdProduct { get; set; }
        IProduct Product { get; set; }
        int Order { get; set; }
        string Label { get; set; } //vocal term to be read
        string NodeIconPath { get; set; } //attachment key 
        List<IProductGuideNode> Children { get; set; }
    }
}
