// Stand-in for Telerik.XamarinForms.PdfViewer (not served here): link annotations and their actions, as 009's PdfViewerPage reads them.
using System;
using Telerik.Windows.Documents.Fixed.Model.Annotations;

namespace Telerik.XamarinForms.PdfViewer.Annotations
{
    public class LinkAnnotationTappedEventArgs : EventArgs
    {
        public LinkAnnotationTappedEventArgs(LinkAnnotation linkAnnotation)
        {
            LinkAnnotation = linkAnnotation;
        }

        public LinkAnnotation LinkAnnotation { get; }

        /// <summary>True stops the viewer's own handling of the link.</summary>
        public bool Handled { get; set; }
    }
}

namespace Telerik.Windows.Documents.Fixed.Model.Annotations
{
    public class LinkAnnotation
    {
        public LinkAnnotation(Actions.Action action)
        {
            Action = action;
        }

        public Actions.Action Action { get; }
    }
}

namespace Telerik.Windows.Documents.Fixed.Model.Actions
{
    public abstract class Action
    {
    }

    public class UriAction : Action
    {
        public UriAction(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; }
    }
}
