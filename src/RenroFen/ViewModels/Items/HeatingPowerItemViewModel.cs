/*
 * Details item whose second label shows the heating power in watts, and updates whenever
 * PowerLevel is set.
 */
using Message.Portable.Resources;

namespace RenroFen.ViewModels.Items
{
    public class HeatingPowerItemViewModel : GenericDetailsItemViewModel
    {
        public HeatingPowerItemViewModel() { }

        private int _powerLevel;
        public int PowerLevel
        {
            get => _powerLevel;
            set
            {
                SetProperty(ref _powerLevel, value);
                // The label is rebuilt on every set, even when the value is unchanged. For
                // example, 1500 gives "1500" followed by the watt abbreviation.
                SecondLabel = PowerLevel + AppResources.WattAbbreviation;
            }
        }
    }
}
