using DataLayer.Portable.Installation;
using System.Collections.Generic;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents a <see cref="ICompositionElectricalNode"/> 
    /// </summary>
    public interface ICompositionElectricalNode
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        int Id { get; set; }

        /// <summary>
        /// Gets or sets the identifier appliance.
        /// </summary>
        /// <value>The identifier appliance.</value>
        int? IdAppliance { get; set; }

        /// <summary>
        /// Gets the appliance.
        /// </summary>
        /// <value>The appliance.</value>
        IAppliance Appliance { get; set; }

        /// <summary>
        /// Gets the identifier location room in plan view.
        /// </summary>
        /// <value>The identifier location room in plan view.</value>
        int? IdLocation { get; set; }

        /// <summary>
        /// Gets or sets the identifier composition.
        /// </summary>
        /// <value>The identifier composition.</value>
        int? IdComposition { get; set; }

        /// <summary>
        /// Gets the composition.
        /// </summary>
        /// <value>The composition.</value>
        IComposition Composition { get; set; }

        /// <summary>
        /// Gets the product.
        /// </summary>
        /// <value>The product.</value>
        int IdProduct { get; set; }

        /// <summary>
        /// Gets the type of the composition's electrical function.
        /// </summary>
        /// <value>The type of the composition's electrical function.</value>
        CompositionElectricalNodeType CompositionElectricalNodeType { get; set; }

        /// <summary>
        /// Gets the type of the arrival.
        /// </summary>
        /// <value>The type of the arrival.</value>
        ArrivalType ArrivalType { get; set; }

        /// <summary>
        /// Gets the type of the bus.
        /// </summary>
        /// <value>The type of the bus.</value>
        BusType BusType { get; set; }

        /// <summary>
        /// Gets the type of the outgoing junction.
        /// </summary>
        /// <value>The type of the outgoing junction.</value>
        OutgoingJunctionType OutgoingJunctionType { get; set; }

        /// <summary>
        /// Gets the index composition.
        /// </summary>
        /// <value>The index composition.</value>
        int? IndexComposition { get; set; }

        /// <summary>
        /// Gets the marking sort.
        /// </summary>
        /// <value>The marking sort.</value>
        string MarkingSort { get; set; }

        /// <summary>
        /// Gets the marking number.
        /// </summary>
        /// <value>The marking number.</value>
        int? MarkingNumber { get; set; }

        /// <summary>
        /// Gets or sets the x.
        /// </summary>
        /// <value>The x.</value>
        decimal X { get; set; }

        /// <summary>
        /// Gets or sets the y.
        /// </summary>
        /// <value>The y.</value>
        decimal Y { get; set; }

        /// <summary>
        /// Gets or sets the z.
        /// </summary>
        /// <value>The z.</value>
        decimal Z { get; set; }
        /// <summary>
        /// Gets or sets the index of the document.
        /// </summary>
        /// <value>The index of the document.</value>
        int IndexDocument { get; set; }

        /// <summary>
        /// Gets the children compositionNodes.
        /// </summary>
        /// <value>The children compositionNodes.</value>
        IList<ICompositionElectricalNode> Children { get; set; }
    }
}
