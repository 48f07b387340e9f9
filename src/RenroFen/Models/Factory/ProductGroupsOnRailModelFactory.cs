/*
 * Turns a list of data-layer rail product groups into a single ProductGroupsOnRailModel, passing
 * the injected rail product group model factory along with the list.
 */
using System.Collections.Generic;
using DataLayer.Portable.Installation;
using RenroFen.Services;

namespace RenroFen.Models.Factory
{
    public class ProductGroupsOnRailModelFactory: IModelFactory<ProductGroupsOnRailModel, List<IRailProductGroup>>
    {
        private readonly IModelFactory<RailProductGroupModel, IRailProductGroup> _railProductGroupModelFactory;
        public ProductGroupsOnRailModelFactory(IModelFactory<RailProductGroupModel, IRailProductGroup> railProductGroupModelFactory)
        {
            _railProductGroupModelFactory = railProductGroupModelFactory;
        }

        /// <summary>
        /// The whole list becomes one model. No null or empty check is made, so an empty list or a
        /// null reaches the model constructor as it is.
        /// </summary>
        public ProductGroupsOnRailModel CreateInstance(List<IRailProductGroup> dataLayerInstance)
        {
            return new ProductGroupsOnRailModel(dataLayerInstance, _railProductGroupModelFactory);
        }
    }
}
