/*
 * Plain data holder for one search hit, which is either a product or a category as told apart by
 * Type, with no logic of its own.
 */
using System;

namespace DataLayer.Valvovan.Repository
{
    public class ProductOrCategoryMatchResult
    {
        public NodeType Type { get; set; }
        public int Order { get; set; }
        public string Name { get; set; }
        public int Id { get; set; }
        public int? ParentId { get; set; }
        public int Level { get; set; }
    }
}
