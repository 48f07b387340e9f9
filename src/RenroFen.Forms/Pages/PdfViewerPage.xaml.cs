/*
 * Hosts a PDF viewer page whose link-tap handler sends URI links to the device's launcher and
 * leaves other link actions to the viewer.
 */
using System;
using RenroFen.ViewModels;
using Telerik.XamarinForms.PdfViewer.Annotations;
using Telerik.Windows.Documents.Fixed.Model.Actions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenroFen.Forms.Pages
{
    public partial class PdfViewerPage: BasePage<PdfViewerViewModel>
    {
        public PdfViewerPage()
        {
            InitializeComponent();
        }
        
        void LinkTapped(object sender, LinkAnnotationTappedEventArgs linkAnnotationTappedEventArgs)
        {
            Telerik.Windows.Documents.Fixed.Model.Actions.Action action = linkAnnotationTappedEventArgs.LinkAnnotation.Action;
            UriAction uriAction = action as UriAction;
            // Non-URI actions leave Handled false, so the viewer processes them itself.
            if (uriAction != null)
            {
                linkAnnotationTappedEventArgs.Handled = true;
                // The launch is queued on the main thread and not awaited, so the handler returns
                // at once.
                Device.BeginInvokeOnMainThread(() => { Launcher.OpenAsync(uriAction.Uri); });
            }
        }
    }
}
