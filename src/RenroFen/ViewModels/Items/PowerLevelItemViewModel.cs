namespace RenroFen.ViewModels.Items
{
    using Message.Portable.Resources;

    /// <summary>
    /// View model for a power level.
    /// </summary>
    public class PowerLevelItemViewModel : GenericRadioItemViewModel
    {
        /// <summary>
        /// The label is rebuilt from the value plus the watt unit, so 500 shows as "500" followed
        /// by that unit.
        /// </summary>
        private int _powerLevel;

        /// <summary>
        /// Gets or sets the power level.
        /// </summary>
        public int PowerLevel
        {
            get => _powerLevel;

            set
            {
                SetProperty(ref _powerLevel, value);
                // Runs on every set, even when the level is unchanged, so Label always matches
                // PowerLevel.
                Label = PowerLevel + AppResources.WattAbbreviation;
            }
        }
    }
}
