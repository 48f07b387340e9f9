/*
 * Builds one display string from a list of document types. Convert walks the list,
 * TranslateDocumentType maps each entry to a localized label, and the labels are joined with " ,
 * ". ConvertBack passes the value through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DataLayer.Portable.Installation;
using Message.Portable.Resources;
using Xamarin.Forms;

namespace RenroFen.Forms.Converters
{
    public class DocumentTypeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a List<DocumentType>; any other value, including null, makes
            // documentTypes null and an empty string is returned.
            var documentTypes = value as List<DocumentType>;
            string text = string.Empty;

            if (documentTypes == null)
            {
                return text;
            }

            // A single entry is translated directly; the loop below would produce the same text.
            if (documentTypes.Count == 1)
            {
                text = TranslateDocumentType(documentTypes.FirstOrDefault());
            }
            else
            {
                // An empty list skips the loop and returns an empty string. For example, [Layout,
                // Inventory] gives the layout label, then " , ", then the inventory label.
                foreach (var documentType in documentTypes)
                {
                    // While the text is still empty, the next translation starts it without a
                    // separator. A translation that comes back empty later in the list still adds
                    // " , ".
                    if (string.IsNullOrEmpty(text))
                    {
                        text = TranslateDocumentType(documentType);
                    }
                    else
                    {
                        text = text + " , " + TranslateDocumentType(documentType);
                    }
                }
            }

            return text;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        /// <summary>
        /// Maps each listed document type to its resource label. Any other value falls back to its
        /// enum name, or to its number when it is not a defined member.
        /// </summary>
        private string TranslateDocumentType(DocumentType documentType)
        {
            switch (documentType)
            {
                case DocumentType.Labeling: return AppResources.ProjectPropertiesDocumentLabel;
                case DocumentType.WiringDiagram: return AppResources.ProjectPropertiesDocumentDiagram;
                case DocumentType.Layout: return AppResources.ProjectPropertiesDocumentLayout;
                case DocumentType.Material: return AppResources.ProjectPropertiesDocumentBillOfMaterials;
                case DocumentType.MaterialWithPrice: return AppResources.ProjectPropertiesDocumentBillOfMaterialsWithPrices;
                case DocumentType.Inventory: return AppResources.ProjectPropertiesDocumentInventory;
                case DocumentType.MarkingSheet: return AppResources.ProjectPropertiesDocumentMarkingSheet;
                case DocumentType.OverviewPdf: return AppResources.ProjectPropertiesDocumentOverviewPdf;
                default: return documentType.ToString();
            }
        }
    }
}
