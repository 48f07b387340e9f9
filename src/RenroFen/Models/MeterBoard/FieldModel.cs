/*
 * Wraps a meter board field as a railed board model, copies its two distribution flags once at
 * construction, and also clears the distribution rails when all rails are cleared.
 */
using DataLayer.Portable.Installation;
using RenroFen.Models.Factory;

namespace RenroFen.Models.MeterBoard
{
    public class FieldModel : RailedBoardModelBase
    {
        public FieldModel(
            IMeterBoardField meterBoardField, 
            IModelFactory<DistributionRailModel, IDistributionRail> distributionRailModelFactory)
            : base(meterBoardField, distributionRailModelFactory)
        {
            HasDistributionRails = meterBoardField.HasDistributionRails;
            IsDistributionField = meterBoardField.IsDistributionField;
        }
        
        public bool HasDistributionRails { get; private set; }
        public bool IsDistributionField { get; private set; }

        /// <summary>
        /// Clears the base rails first, then empties the RailedBoard's DistributionRails list, so
        /// both rail collections end up empty.
        /// </summary>
        public override void ClearAllRails()
        {
            base.ClearAllRails();
            RailedBoard.DistributionRails.Clear();
        }
    }
}
