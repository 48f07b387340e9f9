/*
 * Keeps an observable list of rail product group models for binding in step with a plain list of
 * the underlying rail product groups, so that both hold the same groups at the same positions.
 * Each public add, insert, move, remove and replace method changes the observable collection first
 * and then the same index in the stored list. When the stored list is null, only the observable
 * side changes. ReplaceRange rewrites a span with notifications suppressed and raises one Reset
 * afterwards, and Dispose disposes each model and drops the stored list.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;

using DataLayer.Portable.Installation;

using MvvmCross.ViewModels;

using RenroFen.Models.Factory;
using RenroFen.Services;

namespace RenroFen.Models
{
  public class ProductGroupsOnRailModel : MvxObservableCollection<RailProductGroupModel>, IDisposable
  {
    private List<IRailProductGroup> _railProducts;
    private bool _isDisposed;

    /// <summary>
    /// The list passed in is kept by reference, so later edits here also change the caller's list;
    /// a null list yields an empty collection.
    /// </summary>
    public ProductGroupsOnRailModel(List<IRailProductGroup> railProducts, IModelFactory<RailProductGroupModel, IRailProductGroup> railProductGroupModelFactory)
    {
      _railProducts = railProducts;
      if (railProducts != null)
      {
        foreach (var rail in railProducts)
        {
          Add(railProductGroupModelFactory.CreateInstance(rail));
        }
      }
    }

    public RailProductGroupModel LeftMostProduct => this[0];

    public RailProductGroupModel RightMostProduct => this[Count - 1];

    public void AddProduct(RailProductGroupModel railProductGroupModel)
    {
      if (railProductGroupModel == null)
      {
        return;
      }

      Add(railProductGroupModel);
      // A model without an underlying group is added to the observable side only.
      if (railProductGroupModel.RailProductGroup != null && _railProducts != null)
      {
        _railProducts.Add(railProductGroupModel.RailProductGroup);
      }
    }

    public void AddRangeProducts(IEnumerable<RailProductGroupModel> railProductGroupModels)
    {
      if (railProductGroupModels == null)
      {
        return;
      }

      AddRange(railProductGroupModels);
      foreach (var railProductGroupModel in railProductGroupModels)
      {
        if (railProductGroupModel?.RailProductGroup != null && _railProducts != null)
        {
          _railProducts.Add(railProductGroupModel.RailProductGroup);
        }
      }
    }

    public void InsertProduct(int index, RailProductGroupModel railProductGroupModel)
    {
      if (railProductGroupModel == null)
      {
        return;
      }

      Insert(index, railProductGroupModel);
      if (railProductGroupModel.RailProductGroup != null && _railProducts != null)
      {
        _railProducts.Insert(index, railProductGroupModel.RailProductGroup);
      }
    }

    public void MoveAnyProductByIndex(int oldIndex, int newIndex)
    {
      // Only the target index is checked against the stored list. When it is out of range or the
      // list is null, a debugger break is requested and nothing moves.
      if (_railProducts == null || newIndex >= _railProducts.Count)
      {
        Debugger.Break();
        return;
      }

      Move(oldIndex, newIndex);
      // The stored list is moved by removing at the old index and inserting at the new one, which
      // matches what Move does to the observable side.
      var productToMove = _railProducts[oldIndex];
      _railProducts.RemoveAt(oldIndex);
      _railProducts.Insert(newIndex, productToMove);
    }

    public void RemoveProductAt(int index)
    {
      // An index outside the stored list, or outside the view when there is no stored list, is ignored.
      if (index > (_railProducts?.Count ?? Count) - 1 || index < 0)
      {
        return;
      }

      RemoveAt(index);
      if (_railProducts != null)
      {
        _railProducts.RemoveAt(index);
      }
    }

    public void RemoveAllRailProducts()
    {
      // Returns without touching the observable side when the stored list is null or empty;
      // otherwise both lists lose that many items from the start.
      if (_railProducts == null || _railProducts.Count == 0)
      {
        return;
      }

      RemoveRange(0, _railProducts.Count);
      _railProducts.RemoveRange(0, _railProducts.Count);
    }

    public void RemoveProduct(RailProductGroupModel railProductGroupModel)
    {
      Remove(railProductGroupModel);
      _railProducts?.Remove(railProductGroupModel.RailProductGroup);
    }

    public override void ReplaceRange(IEnumerable<RailProductGroupModel> items, int firstIndex, int oldSize)
    {
      if (_railProducts == null || items == null)
      {
        string message;
        if (items == null)
        {
          message = "Provided list of elements is null: items";
        }
        else
        {
          message = "Inner list is null: _railProducts";
        }

        Logger.AddLog(nameof(ProductGroupsOnRailModel), message, true);
        Debugger.Break();
        return;
      }

      using (SuppressEvents())
      {
        // Trailing old items are removed until the span matches the new count. Example: firstIndex
        // 2, oldSize 4 and two items give lastIndex 5. Indexes 5 and 4 are removed, lastIndex
        // drops to 3, and the items overwrite indexes 2 and 3.
        var lastIndex = firstIndex + oldSize - 1;
        while (firstIndex + items.Count() <= lastIndex)
        {
          RemoveProductAt(lastIndex--);
        }

        // Items overwrite old positions while any remain and are inserted after that. With
        // firstIndex 0, oldSize 2 and five items, indexes 0 and 1 are set and indexes 2 to 4 are
        // inserted.
        foreach (var item in items)
        {
          if (firstIndex <= lastIndex)
          {
            SetItem(firstIndex++, item);
          }
          else
          {
            InsertProduct(firstIndex++, item);
          }
        }
      }

      // Per-item events were suppressed, so views learn of the whole change through this single
      // Reset.
      OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (!_isDisposed)
      {
        if (disposing)
        {
          foreach (var product in this)
          {
            product.Dispose();
          }
        }

        _railProducts = null;
        _isDisposed = true;
      }
    }

    /// <summary>
    /// Hides the base SetItem, so that ReplaceRange also writes the new group into the stored list
    /// at the same index.
    /// </summary>
    private new void SetItem(int index, RailProductGroupModel railProductGroupModel)
    {
      if (railProductGroupModel == null)
      {
        return;
      }

      base.SetItem(index, railProductGroupModel);
      if (railProductGroupModel.RailProductGroup != null && _railProducts != null)
      {
        _railProducts[index] = railProductGroupModel.RailProductGroup;
      }
    }

    private new void Add(RailProductGroupModel item)
    {
      base.Add(item);
    }

    private new void Remove(RailProductGroupModel railProduct)
    {
      base.Remove(railProduct);
    }

    private new void Insert(int index, RailProductGroupModel item)
    {
      base.Insert(index, item);
    }

    private new void RemoveAt(int index)
    {
      base.RemoveAt(index);
    }

    private new void RemoveRange(int start, int count)
    {
      base.RemoveRange(start, count);
    }
  }
}
