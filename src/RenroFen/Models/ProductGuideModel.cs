/*
 * One product guide entry for binding. Each property raises a change notification through
 * SetProperty, which does so only when the new value differs from the stored one, and OriginalNode
 * keeps a catalog guide node with the entry.
 */
using MvvmCross.ViewModels;

using DataLayer.Portable.Catalog;

namespace RenroFen.Models
{
  public class ProductGuideModel : MvxNotifyPropertyChanged
  {
    private string _familyLabel;
    private string _function;
    private string _icon;
    private string _description;
    private IProductGuideNode _originalNode;

    public string FamilyLabel
    {
      get => _familyLabel;
      set => SetProperty(ref _familyLabel, value);
    }

    public string Function
    {
      get => _function;
      set => SetProperty(ref _function, value);
    }

    public string Icon
    {
      get => _icon;
      set => SetProperty(ref _icon, value);
    }

    public string Description
    {
      get => _description;
      set => SetProperty(ref _description, value);
    }

    public IProductGuideNode OriginalNode
    {
      get => _originalNode;
      set => SetProperty(ref _originalNode, value);
    }
  }
}
