/*
 * Builds a meter board FieldModel from a data-layer field and hands every field model the same
 * injected distribution rail model factory, which is its only dependency.
 */
using DataLayer.Portable.Installation;
using RenroFen.Models.MeterBoard;

namespace RenroFen.Models.Factory
{
    public class FieldModelFactory : IModelFactory<FieldModel, IMeterBoardField>
    {
        private readonly IModelFactory<DistributionRailModel, IDistributionRail> _distributionRailModelFactory;

        public FieldModelFactory(IModelFactory<DistributionRailModel, IDistributionRail> distributionRailModelFactory)
        {
            _distributionRailModelFactory = distributionRailModelFactory;
        }

        /// <summary>
        /// No null check is made, so a null field is passed straight to the FieldModel constructor.
        /// </summary>
        public FieldModel CreateInstance(IMeterBoardField dataLayerInstance)
        {
            return new FieldModel(dataLayerInstance, _distributionRailModelFactory);
        }
    }
}
