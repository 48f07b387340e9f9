/*
 * Carries the observable collection of support node items to list.
 */
using System.Collections.ObjectModel;
using RenroFen.ViewModels.Items;

namespace RenroFen.Parameters
{
    public class HelpSupportListParameter
    {
        public ObservableCollection<SupportNodeItemViewModel> Nodes { get; set; }
    }
}
