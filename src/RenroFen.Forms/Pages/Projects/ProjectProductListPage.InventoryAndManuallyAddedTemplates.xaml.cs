/*
 * Builds, in code, two header templates for the project product list: one for the tool inventory
 * and one for manually added products. Each stacks a bold title, a styled button and a thin
 * divider. Texts come from Translate, and colours and styles come from FindResource, which checks
 * page resources before application resources. Button commands bind through mainGrid, not through
 * the template's own context.
 */
using RenroFen.ViewModels.Projects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenroFen.ViewModels.Projects.ProductList;
using Xamarin.Essentials;
using RenroFen.Forms.MarkupExtensions;

namespace RenroFen.Forms.Pages.Projects {
	/// <summary>
	/// Project product list page.
	/// </summary>
	public partial class ProjectProductListPage : BasePage<ProjectProductListViewModel> {
		/// <summary>
		/// Creates the template with the tool inventory heading, the button that
		/// starts the inventory and a divider line.
		/// </summary>
		DataTemplate CreateToolInventoryTemplate () {
			// The factory runs each time the template creates content, so every use gets new views
			// and looks its resources up again.
			return new DataTemplate (() => {
				var layout = new StackLayout ();

				var titleLabel = new Label {
					Margin = new Thickness (16, 16, 16, 0),
					FontSize = 24,
					FontAttributes = FontAttributes.Bold,
					TextColor = (Color)FindResource ("DarkBlueColor")
				};
				titleLabel.SetBinding (Label.TextProperty, Translate ("ProjectToolInventory"));
				layout.Children.Add (titleLabel);

				var inventoryButton = new Button {
					Style = (Style)FindResource ("WhiteOrangeButtonStyle"),
					Margin = new Thickness (16)
				};
				inventoryButton.SetBinding (Button.TextProperty, Translate ("ProjectProductListScreenStartInventory"));
				// Using mainGrid as the binding source resolves the command on the grid's binding
				// context; the template's own context would be the item it displays.
				inventoryButton.SetBinding (Button.CommandProperty, new Binding ("BindingContext.GoToInventoryCommand", source: mainGrid));
				layout.Children.Add (inventoryButton);

				// A height of 1 with a background colour draws a thin line; its side margins match
				// the title and button inset.
				var divider = new BoxView {
					Margin = new Thickness (16, 0, 16, 0),
					HeightRequest = 1,
					BackgroundColor = (Color)FindResource ("SmokeGreyColor")
				};
				layout.Children.Add (divider);

				return layout;
			});
		}

	/// <summary>
	/// Same layout as the tool inventory template, but the button starts adding products through
	/// AddProductToOtherTabCommand.
	/// </summary>
	private DataTemplate CreateManuallyAddedTemplate()
	{
	    return new DataTemplate(() =>
	    {
		var titleLabel = new Label
		{
		    Margin = new Thickness(16, 16, 16, 0),
		    FontSize = 24,
		    FontAttributes = FontAttributes.Bold,
		    TextColor = (Color)FindResource("DarkBlueColor"),
		};
		titleLabel.SetBinding(Label.TextProperty, Translate("ProjectProductListManuallyAdded"));

		var addProductsButton = new Button
		{
		    Style = (Style)FindResource("WhiteOrangeButtonStyle"),
		    Margin = new Thickness(16),
		};
		addProductsButton.SetBinding(Button.TextProperty, Translate("ProjectProductListScreenAddProducts"));
		addProductsButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.AddProductToOtherTabCommand", source: mainGrid));

		var separator = new BoxView
		{
		    Margin = new Thickness(16, 0, 16, 0),
		    HeightRequest = 1,
		    BackgroundColor = (Color)FindResource("SmokeGreyColor"),
		};

		return new StackLayout
		{
		    Children = { titleLabel, addProductsButton, separator }
		};
	    });
	}


		/// <summary>
		/// Looks up a resource on the page first and then in the application.
		/// </summary>
		object FindResource (string key) {
			// A key missing on the page falls through to the application dictionary, whose indexer
			// is used without a check.
			if (Resources != null && Resources.TryGetValue (key, out var value))
				return value;
			return Application.Current.Resources[key];
		}
	}
}
