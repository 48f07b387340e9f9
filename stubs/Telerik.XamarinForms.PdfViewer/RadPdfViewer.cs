// Stand-in for Telerik.XamarinForms.PdfViewer (not served here): RadPdfViewer holds its document source; nothing is rendered.
using System;
using Telerik.XamarinForms.PdfViewer.Annotations;
using Xamarin.Forms;

namespace Telerik.XamarinForms.PdfViewer
{
    public class RadPdfViewer : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(DocumentSource), typeof(RadPdfViewer));

        /// <summary>Raised when a link in the document is tapped.</summary>
        public event EventHandler<LinkAnnotationTappedEventArgs> LinkAnnotationTapped;

        public DocumentSource Source
        {
            get => (DocumentSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }
    }

    public abstract class DocumentSource
    {
    }

    /// <summary>
    /// A PDF document given as its bytes.
    /// </summary>
    public class ByteArrayDocumentSource : DocumentSource
    {
        public ByteArrayDocumentSource(byte[] data, bool isImportAsync)
        {
            Data = data;
            IsImportAsync = isImportAsync;
        }

        public byte[] Data { get; }

        public bool IsImportAsync { get; }
    }
}
