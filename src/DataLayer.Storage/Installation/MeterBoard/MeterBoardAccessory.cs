/*
 * Pairs a catalog product id with a quantity; enclosures, fields and energy management systems
 * each hold a list of these.
 */
namespace DataLayer.Storage.Installation.MeterBoard
{
    using DataLayer.Portable.Installation;

    public class MeterBoardAccessory : IMeterBoardAccessory
    {
        #region Properties

        public int IdProduct { get; set; }

        public int Quantity { get; set; }

        #endregion
    }
}
