/*
 * Selects among three project templates by runtime type: the see-all entry, the start-new-project
 * entry and regular projects. Any item not matched, null included, is also drawn as a regular
 * project.
 */
using RenroFen.ViewModels.Items;
using Xamarin.Forms;

namespace RenroFen.Forms.DataTemplateSelectors
{
    public class HomeProjectsDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SeeAllProjectsItemDataTemplate { get; set; }
        public DataTemplate StartNewProjectItemDataTemplate { get; set; }
        public DataTemplate RegularProjectItemDataTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is SeeAllProjectsItemViewModel)
            {
                return SeeAllProjectsItemDataTemplate;
            }
            else if (item is StartNewProjectItemViewModel)
            {
                return StartNewProjectItemDataTemplate;
            }
            else if (item is RegularProjectItemViewModel)
            {
                return RegularProjectItemDataTemplate;
            }
            else
            {
                return RegularProjectItemDataTemplate;
            }
        }
    }
}
