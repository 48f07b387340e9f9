/*
 * Describes one developer option by its DeveloperOption value, title and description, none of
 * which raise notifications.
 */
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class DeveloperOptionItemViewModel : MvxViewModel
    {
        public DeveloperOption DeveloperOption { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }
    }
}
