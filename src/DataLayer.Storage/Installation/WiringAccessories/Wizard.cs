/*
 * Holds one nullable comfort level id, null until set; the class has no other state or behaviour.
 */
using DataLayer.Portable.Installation.WiringAccessories;

namespace DataLayer.Storage.Installation.WiringAccessories
{
    public class Wizard : IWizard
    {
        #region Properties

        public int? IdComfortLevel { get; set; }

        #endregion

        #region Constructors

        #endregion

        #region Methods

        #endregion
    }
}
