/*
 * Watches the embedded web view's navigations to drive the view model. A navigation to the custom
 * meterBoard data-exchange address is cancelled, and its first query value goes to the
 * product-tree command. Returning to the view model's starting URL sets the loading flag. A
 * finished navigation clears that flag on success or starts an internet check on failure.
 */
using System;
using System.Web;
using RenroFen.Forms.Helpers;
using RenroFen.ViewModels.Projects.MeterBoard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.Pages.Projects.MeterBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MeterBoardConfiguratorPage : BasePage<MeterBoardConfiguratorViewModel>
    {
        public MeterBoardConfiguratorPage()
        {
            InitializeComponent();

            // Removing before adding keeps each handler attached only once.
            webView.Navigated -= WebView_Navigated;
            webView.Navigated += WebView_Navigated;

            webView.Navigating -= WebView_Navigating;
            webView.Navigating += WebView_Navigating;
        }

        private void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            if (e.NavigationEvent == WebNavigationEvent.NewPage)
            {
                if (e.Url.StartsWith("com.braroren.renrofen:/dataExchange/meterBoard"))
                {
                    e.Cancel = true;
                    var uri = new Uri(e.Url);
                    // Get(0) takes the first query value whatever its key, already URL-decoded by
                    // ParseQueryString.
                    var codeDecoded = HttpUtility.ParseQueryString(uri.Query).Get(0);

                    if (ViewModel.GetMeterBoardProductTreeCommand.CanExecute(codeDecoded))
                    {
                        ViewModel.GetMeterBoardProductTreeCommand.Execute(codeDecoded);
                    }
                }
                else
                {
                    var currentUrl = e.Url.Replace("/", string.Empty);
                    var initialUrl = ViewModel.Url.Replace("/", string.Empty);

                    if (currentUrl.Equals(initialUrl, StringComparison.InvariantCulture))
                    {
                        ViewModel.IsDataLoading = true;
                    }
                }
            }
        }

        private async void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // Any other result, such as cancellation, leaves the loading flag unchanged.
            if (e.Result == WebNavigationResult.Success)
            {
                ViewModel.IsDataLoading = false;
            }
            else if (e.Result == WebNavigationResult.Failure)
            {
                await ViewModel.CheckInternetConnectionAsync(true);
            }
        }
    }
}
