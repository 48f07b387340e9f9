/*
 * Hosts a web view whose navigation events drive the view model's loading flag and send PDF links
 * to its download command. A tap handler opens the view model's URL outside the app. The loading
 * flag is raised on navigations only until the first Navigated event.
 */
using System;
using System.Text.RegularExpressions;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using RenroFen.Forms.ResourceDictionaries;
using RenroFen.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace RenroFen.Forms.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewPage : BasePage<WebViewViewModel>
    {
        bool _mainPageLoaded;
        
        public WebViewPage()
        {
            InitializeComponent();
            webView.Navigating += WebView_Navigating;
            webView.Navigated += WebView_Navigated;
        }

        void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // Any URL containing ".pdf" anywhere, in any case (for example
            // "/files/Report.PDF?x=1"), is cancelled here and passed to the download command.
            if (Regex.IsMatch(e.Url, Regex.Escape(".pdf"), RegexOptions.IgnoreCase))
            {
                ViewModel.DownloadDocumentCommand?.Execute(e.Url);
                e.Cancel = true;
            }
            else if (!_mainPageLoaded)
            {
                // This branch runs only before a navigation has completed.
                ViewModel.IsDataLoading = true;
                _mainPageLoaded = false;
            }
        }

        void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            ViewModel.IsDataLoading = false;
            // Once set, later navigations no longer turn the loading flag on.
            _mainPageLoaded = true;
        }

        async void OpenBrowserTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Browser.OpenAsync(ViewModel.Url, new BrowserLaunchOptions
            {
                LaunchMode = BrowserLaunchMode.SystemPreferred
            });
        }
    }
}
