namespace RenroFen.ViewModels.Items
{
    /// <summary>
    /// This class represents the switches which are included within the radio buttons.
    /// </summary>
    public class SwitchItemViewModel : GenericRadioItemViewModel
    {
        /// <summary>
        /// This plain auto-property raises no PropertyChanged when it changes.
        /// </summary>
        public int IdWiringAccsessoriesItem { get; set; }
    }
}
