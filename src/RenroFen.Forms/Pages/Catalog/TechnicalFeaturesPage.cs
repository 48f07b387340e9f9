using RenroFen.ViewModels.Catalog;

namespace RenroFen.Forms.Pages.Catalog
{
    /// <summary>
    /// The technical features of a catalogue product, shown in the catalog tab.
    /// </summary>
    public class TechnicalFeaturesPage : BasePage<TechnicalFeaturesViewModel>
    {
        public TechnicalFeaturesPage()
        {
            Content = ProjectTechnicalFeaturesPage.CreateContent();
        }
    }
}
