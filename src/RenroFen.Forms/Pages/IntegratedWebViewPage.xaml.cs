/*
 * Hosts a web view showing the view model's Url and decides where each new-page navigation goes.
 * Loading that Url (slashes ignored) marks data as loading and clears the loaded flag. A
 * successful load while the page is visible sets the flag, after which other links go to the
 * open-link command instead of loading in place. URLs containing ".pdf" go to the download
 * command, and failed loads trigger a connection check.
 */
using System;
using System.Text.RegularExpressions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IntegratedWebViewPage : BasePage<RenroFen.ViewModels.IntegratedWebViewViewModel>
    {
        /// <summary>
        /// Stays false until the target page finishes loading, so earlier redirects still load
        /// inside the web view.
        /// </summary>
        bool _mainPageLoaded;

        public IntegratedWebViewPage()
        {
            InitializeComponent();

            // Removing before adding leaves exactly one subscription per handler.
            webView.Navigated -= InspirationWebView_Navigated;
            webView.Navigated += InspirationWebView_Navigated;

            webView.Navigating -= InspirationWebView_Navigating;
            webView.Navigating += InspirationWebView_Navigating;
        }

        void InspirationWebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            if (e.NavigationEvent == WebNavigationEvent.NewPage)
            {
                var currentUrl = e.Url.Replace("/", string.Empty);
                var targetUrl = this.ViewModel.Url.Replace("/", string.Empty);
                if (currentUrl.Equals(targetUrl, StringComparison.InvariantCulture))
                {
                    this.ViewModel.IsDataLoading = true;
                    _mainPageLoaded = false;
                    return;
                }

                // Escaping makes the dot literal; ".PDF" anywhere in the URL, query string
                // included, also matches.
                if (Regex.IsMatch(e.Url, Regex.Escape(".pdf"), RegexOptions.IgnoreCase))
                {
                    this.ViewModel.DownloadDocumentCommand?.Execute(e.Url);
                    e.Cancel = true;
                    return;
                }

                // about:blank and Facebook URLs keep loading in place even after the main page has
                // loaded.
                if (_mainPageLoaded
                    && !e.Url.Contains("about:blank")
                    && !e.Url.StartsWith("https://www.facebook.com", StringComparison.InvariantCultureIgnoreCase))
                {
                    ViewModel.OpenLinkCommand.Execute(e.Url);
                    e.Cancel = true;
                }
            }
        }

        async void InspirationWebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // A success while the page is hidden leaves the loading state and the flag unchanged.
            if (e.Result == WebNavigationResult.Success
                && this.ViewModel.IsPageVisible)
            {
                this.ViewModel.IsDataLoading = false;
                _mainPageLoaded = true;
            }
            else if (e.Result == WebNavigationResult.Failure)
            {
                await this.ViewModel.CheckInternetConnectionAsync(true);
            }
        }
    }
}
