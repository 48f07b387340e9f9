// Stand-in for Telerik.XamarinForms.PdfViewer (not served here): the viewer's toolbar and its items, holding what 009's page binds.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Input;
using Xamarin.Forms;

namespace Telerik.XamarinForms.PdfViewer
{
    /// <summary>
    /// Its items take the toolbar's binding context, so they bind to the page's view model.
    /// </summary>
    [ContentProperty(nameof(Items))]
    public class RadPdfViewerToolbar : View
    {
        public static readonly BindableProperty PdfViewerProperty = BindableProperty.Create(nameof(PdfViewer), typeof(RadPdfViewer), typeof(RadPdfViewerToolbar));

        public static readonly BindableProperty IsScrollableProperty = BindableProperty.Create(nameof(IsScrollable), typeof(bool), typeof(RadPdfViewerToolbar), true);

        public RadPdfViewerToolbar()
        {
            Items.CollectionChanged += OnItemsChanged;
        }

        public ObservableCollection<PdfViewerToolbarItemBase> Items { get; } = new ObservableCollection<PdfViewerToolbarItemBase>();

        public RadPdfViewer PdfViewer
        {
            get => (RadPdfViewer)GetValue(PdfViewerProperty);
            set => SetValue(PdfViewerProperty, value);
        }

        public bool IsScrollable
        {
            get => (bool)GetValue(IsScrollableProperty);
            set => SetValue(IsScrollableProperty, value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var item in Items)
                SetInheritedBindingContext(item, BindingContext);
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems == null)
                return;
            foreach (PdfViewerToolbarItemBase item in e.NewItems)
                SetInheritedBindingContext(item, BindingContext);
        }
    }

    public class PdfViewerToolbarItemBase : BindableObject
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(PdfViewerToolbarItemBase));

        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(PdfViewerToolbarItemBase), true);

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(PdfViewerToolbarItemBase));

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public bool IsEnabled
        {
            get => (bool)GetValue(IsEnabledProperty);
            set => SetValue(IsEnabledProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
    }

    /// <summary>
    /// These item classes add nothing to the base, so none of them acts on the toolbar's PdfViewer.
    /// In Telerik's control, each item carries out its own action on the attached viewer, such as
    /// zooming or moving to the next page.
    /// </summary>
    public class SearchToolbarItem : PdfViewerToolbarItemBase
    {
    }

    public class ZoomInToolbarItem : PdfViewerToolbarItemBase
    {
    }

    public class ZoomOutToolbarItem : PdfViewerToolbarItemBase
    {
    }

    public class NavigateToNextPageToolbarItem : PdfViewerToolbarItemBase
    {
    }

    public class NavigateToPreviousPageToolbarItem : PdfViewerToolbarItemBase
    {
    }

    public class NavigateToPageToolbarItem : PdfViewerToolbarItemBase
    {
    }

    public class FitToWidthToolbarItem : PdfViewerToolbarItemBase
    {
    }
}
