using System.Collections.Generic;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Infrastructure.DistributionBoard;

namespace DataLayer.Portable.Installation
{
    /// <summary>
    /// Represents the group of rail products on a rail on the distribution board layout.
    /// </summary>
    public interface IRailProductGroup : IBaseDataObject, IGuidBasedObject, IMarking
    {
        /// <summary>
        /// Gets or sets the contained rail products.
        /// </summary>
        List<IRailProduct> RailProducts { get; set; }

        /// <summary>
        /// Gets or sets the assigned product (outgoing).
        /// </summary>
        IAppliance Appliance { get; set; }

        /// <summary>
        /// Gets or sets the id of assigned product (outgoing).
        /// </summary>
        int IdAppliance { get; set; }

        /// <summary>
        /// Gets or sets the list of produts connected to the assigned product.
        /// </summary>
        IList<OutgoingApplianceData> OutgoingAppliances { get; set; }

        /// <summary>
        /// Gets or sets the product text.
        /// </summary>
        string ApplianceText { get; set; }

        /// <summary>
        /// Gets or sets the location of group (preferably the name of Room).
        /// </summary>
        string Location { get; set; }

        /// <summary>
        /// Gets or sets the locations of outgoings (for generating labels).
        /// </summary>
        IList<string> OutgoingLocations { get; set; }

        /// <summary>
        /// Gets or sets the ribbon colors.
        /// </summary>
        RibbonColor RibbonColor { get; set; }

        /// <summary>
        /// Gets or sets whether the group is preequipped.
        /// </summary>
        bool IsPreequipped { get; set; }

        /// <summary>
        /// Gets or sets the zPlan behaviour type.
        /// </summary>
        ZPlanBehaviourType ZPlanBehaviourType { get; set; }
    }
}
