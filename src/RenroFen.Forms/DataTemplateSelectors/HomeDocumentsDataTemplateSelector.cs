/*
 * Gives the see-all-documents entry its own template, and draws product documents and any other
 * item with the document template.
 */
using RenroFen.ViewModels.Items;
using Xamarin.Forms;

namespace RenroFen.Forms.DataTemplateSelectors
{
    public class HomeDocumentsDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SeelAllDocumentImageNameTemplate { get; set; }
        public DataTemplate DocumentImageNameTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is SeeAllDocumentsItemViewModel)
            {
                return SeelAllDocumentImageNameTemplate;
            }
            else if (item is ProductDocumentItemViewModel)
            {
                return DocumentImageNameTemplate;
            }
            else
            {
                return DocumentImageNameTemplate;
            }
        }
    }
}
