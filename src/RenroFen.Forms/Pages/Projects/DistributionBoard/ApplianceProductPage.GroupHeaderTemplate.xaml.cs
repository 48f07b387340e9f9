/*
 * Builds a Grid holding one bold 18-point label, colored from the app's DarkGreyColor resource,
 * that displays the Text of its binding context.
 */
using RenroFen.Forms.Pages;
using RenroFen.ViewModels.Projects.DistributionBoard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.DistributionBoard {
    [XamlFilePath("Pages/Projects/DistributionBoard/ApplianceProductPage.xaml")]
    public partial class ApplianceProductPage : BasePage<ApplianceProductViewModel> {	
    	private CollectionView collectionView;

    	/// <summary>
    	/// Each call creates a new Label and Grid, so no view instance is shared between callers.
    	/// </summary>
    	object LoadDataTemplate () {
    		var label = new Label () {
    			Margin = new Thickness (16, 16, 16, 0),
    			FontSize = 18,
    			FontAttributes = FontAttributes.Bold,
    			TextColor = (Color)Application.Current.Resources ["DarkGreyColor"],
    		};
    		label.SetBinding (Label.TextProperty, "Text");

    		return new Grid () {
    			Children = {
    				label,
    			},
    		};
    	}
    }
}
