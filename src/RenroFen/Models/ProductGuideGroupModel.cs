/*
 * A list of product guide entries with a function label and separate expanded and collapsed flags,
 * none of which raise change notifications.
 */
using System.Collections.Generic;

namespace RenroFen.Models
{
  public class ProductGuideGroupModel : List<ProductGuideModel>
  {
    public ProductGuideGroupModel(IEnumerable<ProductGuideModel> collection)
      : base(collection)
    {
    }

    public string Function { get; set; }

    public bool IsExpanded { get; set; }

    public bool IsCollapsed { get; set; }
  }
}
