using RenroFen.ViewModels.Catalog;
using Xamarin.Forms;

namespace RenroFen.Forms.Pages.Catalog
{
    /// <summary>
    /// The technical features of a project's product, name and value, with their download.
    /// </summary>
    public class ProjectTechnicalFeaturesPage : BasePage<ProjectTechnicalFeaturesViewModel>
    {
        public ProjectTechnicalFeaturesPage()
        {
            Content = CreateContent();
        }

        /// <summary>The features list and download button of any technical features view model.</summary>
        internal static View CreateContent()
        {
            var features = new ListView { ItemTemplate = new DataTemplate(typeof(TextCell)) };
            features.ItemTemplate.SetBinding(TextCell.TextProperty, "FeatureName");
            features.ItemTemplate.SetBinding(TextCell.DetailProperty, "FeatureValue");
            features.SetBinding(ListView.ItemsSourceProperty, nameof(TechnicalFeaturesBaseViewModel.ProductFeatures));
            var download = new Button { Text = "PDF" };
            download.SetBinding(Button.CommandProperty, nameof(TechnicalFeaturesBaseViewModel.DownloadCommand));
            download.SetBinding(IsVisibleProperty, nameof(TechnicalFeaturesBaseViewModel.IsDownloadVisible));
            return new StackLayout { Children = { features, download } };
        }
    }
}
