namespace RenroFen.ViewModels.Items
{
    using DataLayer.Portable.Catalog;
    using RenroFen.Extensions;

    /// <summary>
    /// View model for a power line type.
    /// </summary>
    public class PowerLineTypeItemViewModel : GenericRadioItemViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PowerLineTypeItemViewModel" /> class.
        /// </summary>
        /// <param name="powerLineType">The power line type.</param>
        public PowerLineTypeItemViewModel(PowerLineType powerLineType)
        {
            PowerLineType = powerLineType;
            // Label is set once from the type; a later change of PowerLineType does not update it.
            Label = powerLineType.ToText();
        }

        public PowerLineType PowerLineType { get; set; }

        public void UpdateSelected(PowerLineType powerLineType)
        {
            // Selects this item only when its type matches, so calling this on every item leaves
            // just one selected.
            IsSelected = PowerLineType == powerLineType;
        }
    }
}
