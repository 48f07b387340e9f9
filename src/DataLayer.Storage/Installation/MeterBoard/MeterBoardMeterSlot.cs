/*
 * A meter position in a field, identified by GuidMeterSlot and placed by MeterIndex. It carries
 * product ids and marking products for the meter and the selective main circuit breaker, the
 * appliances fed from it, and a flag for sitting above the distribution field. None of its members
 * is JsonIgnore'd.
 */
namespace DataLayer.Storage.Installation.MeterBoard
{
    using System;
    using System.Collections.Generic;
    using DataLayer.Portable.Installation;

    /// <inheritdoc />
    /// <summary>
    /// Meter board meter slot.
    /// </summary>
    public class MeterBoardMeterSlot : IMeterBoardMeterSlot
    {
        #region IMeterBoardMeterSlot

        public Guid GuidMeterSlot { get; set; }

        public int MeterIndex { get; set; }

        public int IdMeterProduct { get; set; }

        public int IdSelectiveMainCircuitBreakerProduct { get; set; }

        public IMarkingProduct SelectiveMainCircuitBreaker { get; set; }

        public IMarkingProduct MeterMarkingProduct { get; set; }

        public List<IMeterBoardMeterAppliance> Appliances { get; set; }

        public bool IsAboveDistributionField { get; set; }

        #endregion
    }
}
