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
            var features = new ListView { ItemTemplate = new DataTemplate(typeof(TextCell)) };
            features.ItemTemplate.SetBinding(TextCell.TextProperty, "FeatureName");
            features.ItemTemplate.SetBinding(TextCell.DetailProperty, "FeatureValue");
            features.SetBinding(ListView.ItemsSourceProperty, nameof(ProjectTechnicalFeaturesViewModel.ProductFeatures));
            var download = new Button { Text = "PDF" };
            download.SetBinding(Button.CommandProperty, nameof(ProjectTechnicalFeaturesViewModel.DownloadCommand));
            download.SetBinding(IsVisibleProperty, nameof(ProjectTechnicalFeaturesViewModel.IsDownloadVisible));
            Content = new StackLayout { Children = { features, download } };
        }
    }
}
