using RenroFen.ViewModels.Items;
using Xamarin.Forms;

namespace RenroFen.Forms.DataTemplateSelectors
{
    /// <summary>
    /// Shows a meter board with its own layout and any other board as a distribution board.
    /// </summary>
    public class BoardDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DistributionBoardDataTemplate { get; set; }
        public DataTemplate MeterBoardDataTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return item is MeterBoardItemViewModel ? MeterBoardDataTemplate : DistributionBoardDataTemplate;
        }
    }
}
