using System.Collections.Generic;
using DataLayer.Portable.Infrastructure.DistributionBoard;

namespace RenroFen.Parameters
{
    /// <summary>
    /// Parameter for adding a product to a board, with its appliance and its outgoing locations and
    /// appliances.
    /// </summary>
    public class AddProduct
    {
        public int ProductId { get; set; }

        /// <summary>
        /// Id of appliance associated with the outgoing rail, Id_Appliance == 0 if no associated appliance
        /// </summary>
        public int ApplianceId { get; set; }

        /// <summary>
        /// Appliance's label, empty string if no appliance
        /// </summary>
        public string ApplianceLabel { get; set; }

        /// <summary>
        /// Location of the product itself, kept apart from the per-outgoing locations below.
        /// </summary>
        public string Location { get; set; }

        public IList<string> OutgoingLocations { get; set; }

        /// <summary>
        /// Appliance data per outgoing, used next to OutgoingLocations.
        /// </summary>
        public IList<OutgoingApplianceData> OutgoingAppliances { get; set; }
    }
}
