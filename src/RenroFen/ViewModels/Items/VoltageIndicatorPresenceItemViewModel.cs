namespace RenroFen.ViewModels.Items
{
    /// <summary>
    /// This class represents a voltage indicator presence included within the radio buttons.
    /// </summary>
    public class VoltageIndicatorPresenceItemViewModel : GenericRadioItemViewModel
    {
        /// <summary>
        /// Gets or sets a value indicating whether the current voltage indicator presence represents a voltage indicator present in the installation or not.
        /// </summary>
        public bool IsPresent { get; set; }
    }
}
