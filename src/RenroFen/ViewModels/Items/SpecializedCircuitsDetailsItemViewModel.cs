using DataLayer.Storage.Installation.WiringAccessoriesItems;

namespace RenroFen.ViewModels.Items
{
    /// <summary>
    /// This class represents circuits which are included within the radio buttons.
    /// </summary>
    public class SpecializedCircuitsDetailsItemViewModel : GenericDetailsItemViewModel
    {
        /// <summary>
        /// The parameter may be null; the item then keeps default values and an empty Label.
        /// </summary>
        public SpecializedCircuitsDetailsItemViewModel(SpecializedCircuitWiringAccessoriesItem specializedItem = null)
        { 
            if (specializedItem != null)
            {
                Label = specializedItem.ApplianceLabel;
                // The caption adds the unit to the caliber, e.g. a caliber of 16 gives "16 A".
                SecondLabel = specializedItem.Caliber.ToString() + " A";
                // Amperage holds the same caliber cast to int, for numeric use rather than
                // display.
                Amperage = (int)specializedItem.Caliber;
                Id = specializedItem.Id;
                // The source item is kept so the choice can be traced back to its wiring
                // accessories entry.
                WiringAccessoriesItem = specializedItem;
            }
        }

        /// <summary>
        /// Gets or sets the index of the current specialized circuit.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Gets or sets the id of the current specialized circuit.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the amperage of the current specialized circuit.
        /// </summary>
        public int Amperage { get; set; }

        /// <summary>
        /// Gets or sets the id of the wiring accessories item based on the current specialized circuit.
        /// </summary>
        public int IdWiringAccessoriesItem { get; set; }

        /// <summary>
        /// Gets or sets the wiring accessories item based on the current specialized circuit.
        /// </summary>
        public SpecializedCircuitWiringAccessoriesItem WiringAccessoriesItem { get; set; }
    }
}
