/*
 * Ticking goes through the view model, not the switch: each cell's switch follows IsChecked one
 * way, and tapping a row hands the item to ItemSelectedCommand. The switch therefore changes only
 * when the item's IsChecked does.
 */
using RenroFen.ViewModels.Catalog;
using Xamarin.Forms;

namespace RenroFen.Forms.Pages
{
    /// <summary>
    /// The categories to filter products by, ticked by a tap, with the buttons that clear them and
    /// show the results.
    /// </summary>
    public class FilterProductsPage : BasePage<FilterProductsViewModel>
    {
        public FilterProductsPage()
        {
            var categories = new ListView { ItemTemplate = new DataTemplate(typeof(SwitchCell)) };
            categories.ItemTemplate.SetBinding(SwitchCell.TextProperty, "Name");
            // OneWay keeps the switch from writing back to IsChecked, so only a change made
            // through the item moves it.
            categories.ItemTemplate.SetBinding(SwitchCell.OnProperty, new Binding("IsChecked", BindingMode.OneWay));
            categories.SetBinding(ListView.ItemsSourceProperty, nameof(FilterProductsViewModel.Categories));
            categories.ItemTapped += (sender, e) => ViewModel?.ItemSelectedCommand.Execute(e.Item);
            // The clear button gets no text here, unlike the results button, whose text comes from
            // ResultsMessage.
            var clearAll = new Button();
            clearAll.SetBinding(Button.CommandProperty, nameof(FilterProductsViewModel.ClearAllCommand));
            var seeResults = new Button();
            seeResults.SetBinding(Button.TextProperty, nameof(FilterProductsViewModel.ResultsMessage));
            seeResults.SetBinding(Button.CommandProperty, nameof(FilterProductsViewModel.SeeResultsCommand));
            Content = new StackLayout { Children = { categories, clearAll, seeResults } };
        }
    }
}
