/*
 * Wraps a material record together with its resolved product and a list of accessory models kept
 * alongside the material's own accessory list. The constructor looks up the product by the
 * material's product id and builds one model for each existing accessory. The setters for the
 * product and for its id keep the id and the cached product in step. The add and remove methods
 * change the material's list and the model list together.
 */
using System.Collections.Generic;


using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;

using RenroFen.Models.Factory;

namespace RenroFen.Models
{
  public class MaterialModel
  {
    private readonly IModelFactory<AccessoryModel, IAccessory> _accessoryModelFactory;
    private readonly IAccessoryFactory _accessoryFactory;
    private IProduct _product;
    private IMaterial _material;
    private IProductRepository _productRepository;
    private IList<AccessoryModel> _accessories = new List<AccessoryModel>();

    public MaterialModel(IMaterial material, IProductRepository productRepository, IModelFactory<AccessoryModel, IAccessory> accessoryModelFactory, IAccessoryFactory accessoryFactory)
    {
      _productRepository = productRepository;
      _accessoryModelFactory = accessoryModelFactory;
      _accessoryFactory = accessoryFactory;
      _material = material;
      _product = productRepository.FindById(material.IdProduct);
      if (material.Accessories != null)
      {
        foreach (var accessory in material.Accessories)
        {
          _accessories.Add(accessoryModelFactory.CreateInstance(accessory));
        }
      }
    }

    public IProduct Product
    {
      get => _product;
      set
      {
        // A null value resets the stored id to 0 and clears the cached product.
        if (value != null)
        {
          _product = value;
          _material.IdProduct = value.Id;
        }
        else
        {
          _product = null;
          _material.IdProduct = 0;
        }
      }
    }

    public decimal Quantity { get => _material.Quantity; set => _material.Quantity = value; }

    /// <summary>
    /// Setting the id looks the product up again, so the cache follows the id; the Product setter
    /// works the other way round.
    /// </summary>
    public int IdProduct { get => _material.IdProduct; set { _material.IdProduct = value; _product = _productRepository.FindById(_material.IdProduct); } }

    public int IdMaterial { get => _material.IdMaterial; set => _material.IdMaterial = value; }

    public IList<AccessoryModel> Accessories
    {
      get
      {
        if (_accessories == null)
        {
          _accessories = new List<AccessoryModel>();
        }

        return _accessories;
      }
    }

    public IMaterial Material => _material;

    public void AddAccessory(AccessoryModel accessoryModel)
    {
      _material.Accessories.Add(accessoryModel.Accessory);
      _accessories.Add(accessoryModel);
    }

    /// <summary>
    /// Creates an accessory for the given product with quantity 1, parented to this material's
    /// current product id. It is added through the model overload so that both lists receive it.
    /// </summary>
    public void AddAccessory(IProduct accessoryProduct)
    {
      var accessory = _accessoryFactory.Create();
      accessory.IdProduct = accessoryProduct.Id;
      accessory.IdParentProduct = IdProduct;
      accessory.Quantity = 1;
      AddAccessory(_accessoryModelFactory.CreateInstance(accessory));
    }

    public void RemoveAccessory(AccessoryModel accessoryModel)
    {
      if (accessoryModel == null)
        return;

      _material.Accessories.Remove(accessoryModel.Accessory);
      _accessories.Remove(accessoryModel);
    }

    /// <summary>
    /// Removes only the first accessory whose product is a full or transparent door. Returning
    /// right after the removal stops the foreach from going on over the list it has just changed.
    /// </summary>
    public void RemoveDoorAccessoryIfAny()
    {
      foreach (var accessoryModel in Accessories)
      {
        if (accessoryModel.Product.IsDoorFull || accessoryModel.Product.IsDoorTransparent)
        {
          RemoveAccessory(accessoryModel);
          return;
        }
      }
    }
  }
}
