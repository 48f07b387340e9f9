/*
 * Wraps a data-layer meter board configuration in a MeterBoardConfigurationModel and gives each
 * model the field model factory injected into this factory.
 */
using DataLayer.Portable.Installation;
using RenroFen.Models.MeterBoard;

namespace RenroFen.Models.Factory
{
    public class MeterBoardConfigurationModelFactory : IModelFactory<MeterBoardConfigurationModel, IMeterBoardConfiguration>
    {
        private readonly IModelFactory<FieldModel, IMeterBoardField> _fieldModelFactory;

        public MeterBoardConfigurationModelFactory(IModelFactory<FieldModel, IMeterBoardField> fieldModelFactory)
        {
            _fieldModelFactory = fieldModelFactory;
        }

        /// <summary>
        /// Returns null for a null configuration instead of building a model around it, so callers
        /// must check the result before using it.
        /// </summary>
        public MeterBoardConfigurationModel CreateInstance(IMeterBoardConfiguration dataLayerInstance)
        {
            if (dataLayerInstance != null)
            {
                return new MeterBoardConfigurationModel(dataLayerInstance, _fieldModelFactory);
            }
            return null;
        }
    }
}
