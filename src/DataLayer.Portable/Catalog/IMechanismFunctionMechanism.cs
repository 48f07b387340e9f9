using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the mechanism function mechanism.
    /// </summary>
    public interface IMechanismFunctionMechanism : IBaseDataObject, IGuidBasedObject
    {
        /// <summary>
        /// Gets or sets the identifier parent mechanism function.
        /// </summary>
        /// <value>The identifier parent mechanism function.</value>
        int IdMechanismFunctionParent { get; set; }
        /// <summary>
        /// Gets or sets the parent mechanism function.
        /// </summary>
        /// <value>The parent mechanism function.</value>
        IMechanismFunction MechanismFunctionParent { get; set; }
        /// <summary>
        /// Gets or sets the identifier child mechanism function.
        /// </summary>
        /// <value>The identifier child mechanism function.</value>
        int IdMechanismFunctionChild { get; set; }
        /// <summary>
        /// Gets or sets the child mechanism function.
        /// </summary>
        /// <value>The child mechanism function.</value>
        IMechanismFunction MechanismFunctionChild { get; set; }
        /// <summary>
        /// Gets or sets the order.
        /// </summary>
        /// <value>The order.</value>
        int Order { get; set; }
        /// <summary>
        /// Gets or sets the name of the image file.
        /// </summary>
        /// <value>The name of the image file.</value>
        string ImageFileName { get; set; }
    }
}
