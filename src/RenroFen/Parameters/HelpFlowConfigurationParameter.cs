/*
 * Holds a URL and the view model to close.
 */
using MvvmCross.ViewModels;

namespace RenroFen.Parameters
{
    public class HelpFlowConfigurationParameter
    {
        public string Url { get; set; }

        public MvxViewModel ViewModelToClose { get; set; }
    }
}
