/*
 * Exposes the web view's own navigation as bindable commands and a bindable title. The constructor
 * wraps the base GoBack and GoForward in commands. After every navigation it reads document.title
 * through script into PageTitle, where a binding can show it.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
    /// <summary>
    /// A web view that hands its back and forward commands to the view model and reports the title
    /// of each page it shows.
    /// </summary>
    public class GenericWebView : WebView
    {
        public static readonly BindableProperty BackCommandProperty = BindableProperty.Create(nameof(BackCommand), typeof(ICommand), typeof(GenericWebView));

        public static readonly BindableProperty ForwardCommandProperty = BindableProperty.Create(nameof(ForwardCommand), typeof(ICommand), typeof(GenericWebView));

        public static readonly BindableProperty PageTitleProperty = BindableProperty.Create(nameof(PageTitle), typeof(string), typeof(GenericWebView));

        public GenericWebView()
        {
            // CanExecute reads CanGoBack and CanGoForward afresh each time it is asked rather than
            // holding a copy.
            BackCommand = new Command(GoBack, () => CanGoBack);
            ForwardCommand = new Command(GoForward, () => CanGoForward);
            // PageTitle keeps its previous value until the script's result comes back.
            Navigated += async (sender, e) => PageTitle = await EvaluateJavaScriptAsync("document.title");
        }

        public ICommand BackCommand
        {
            get => (ICommand)GetValue(BackCommandProperty);
            set => SetValue(BackCommandProperty, value);
        }

        public ICommand ForwardCommand
        {
            get => (ICommand)GetValue(ForwardCommandProperty);
            set => SetValue(ForwardCommandProperty, value);
        }

        public string PageTitle
        {
            get => (string)GetValue(PageTitleProperty);
            set => SetValue(PageTitleProperty, value);
        }
    }
}
