/*
 * One field of a meter board kit, with flags for distribution rails and the distribution role. It
 * holds a surge protection device by id and object, plus lists of meter slots, distribution rails
 * and accessories. No list is initialized, so each stays null until assigned.
 */
namespace DataLayer.Storage.Installation.MeterBoard
{
    using System.Collections.Generic;
    using DataLayer.Portable.Installation;

    /// <summary>
    /// Meter board field.
    /// </summary>
    public class MeterBoardField : IMeterBoardField
    {
        #region IMeterBoardField

        public bool HasDistributionRails { get; set; }

        public bool IsDistributionField { get; set; }

        public int IdSurgeProtectionDevice { get; set; }

        public IMarkingProduct SurgeProtectionDevice { get; set; }

        public List<IMeterBoardMeterSlot> MeterSlots { get; set; }

        public List<IDistributionRail> DistributionRails { get; set; }

        public List<IMeterBoardAccessory> Accessories { get; set; }

        #endregion
    }
}
