/*
 * Drives the app end to end against a local web API server: sign-in, a new project, a manual
 * distribution board and one product added from the product guide. It then prints labels and
 * exports the overview as PDF files. The server and the app each get their own temporary folder,
 * and the server's folder is filled with sample data before the app starts. The polling and
 * tapping helpers come from PageControlTests. HOME and both culture settings are saved first and
 * restored in finally, where the server is also stopped and both folders are deleted.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using RenroFen.Droid;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.Pages.Home;
using RenroFen.Forms.Pages.Projects;
using RenroFen.Forms.Pages.Projects.DistributionBoard;
using RenroFen.Host;
using RenroFen.WebApi;
using Xamarin.Forms;
using Xunit;
using static RenroFen.Tests.Forms.PageControlTests;

namespace RenroFen.Tests.Forms
{
    /// <summary>A board made by taps from the start, on the sample data of a market with the board tool.</summary>
    [Collection("Mvx")]
    public class BoardControlTests
    {
        /// <summary>
        /// Clicks the view with this id on the top activity, then, if next is given, waits at most
        /// 300 × 100 ms, about 30 s, for an activity of that type. This wait asserts nothing, so a
        /// screen that never comes shows up in the steps after it.
        /// </summary>
        private static void Click(int id, Type next)
        {
            // A click counts once the screen has bound its handler to the button.
            WaitFor(() => ActivityThread.Top.Views.TryGetValue(id, out var view) && view.Visibility == Android.Views.ViewStates.Visible && view.PerformClick());
            for (var wait = 0; wait < 300 && next != null && ActivityThread.Top.GetType() != next; wait++)
                Thread.Sleep(100);
        }

        [Fact]
        public async Task AProductIsAddedToANewBoardAndItsMenuPrintsLabelsAndExportsTheOverview()
        {
            var home = Environment.GetEnvironmentVariable("HOME");
            var culture = CultureInfo.DefaultThreadCurrentCulture;
            var current = CultureInfo.CurrentCulture;
            var folder = Directory.CreateTempSubdirectory("renrofen-server-").FullName;
            var appFolder = Directory.CreateTempSubdirectory("renrofen-app-").FullName;
            // Port 0 lets the system pick a free port; the real address is read back from
            // server.Urls after the start.
            var server = WebApiServer.Create(new[] { "--urls", "http://127.0.0.1:0", "--data", folder });
            try
            {
                await server.StartAsync();
                SampleBuilder.Build(folder, server.Urls.Single());
                // The product below is looked up by its nl-NL text, so both culture settings
                // change before the app starts.
                CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("nl-NL");
                // The app reaches this server under its /api/ path.
                AppHost.Run(appFolder, new StringWriter(), 500, server.Urls.Single() + "/api/");
                Click(Resource.Id.sign_in_btn, typeof(RenroFen.Droid.Views.Login.InitializationAppLaunchView));
                // Null while the top activity has no title view, which lets the waits below tell
                // screens apart.
                string Title() => ActivityThread.Top.Views.TryGetValue(Resource.Id.title_text_view, out var title) ? ((Android.Widget.TextView)title).Text : null;
                WaitFor(() => Title() != null);
                // The first title is kept so the wait after the yes button can see the next screen
                // replace it.
                var consent = Title();
                Click(Resource.Id.yes_button, null);
                WaitFor(() => Title() != consent);
                Click(Resource.Id.no_button, typeof(RenroFen.Droid.Views.MainView));

                var homeTab = Shown<HomeTabPage>();
                Tap(homeTab, () => homeTab.ViewModel.CreateNewProjectCommand);
                var create = Shown<CreateNewProjectPage>();
                Tap(create, () => create.ViewModel.ValidateNewProjectCommand);
                TapText(Shown<ProjectHomePage>(), Message.Portable.Resources.AppResources.ProjectToolDistributionBoard);
                var mode = Shown<BoardCreationModePage>();
                var manual = Find<CardView>(mode, card => card.CardTitle == Message.Portable.Resources.AppResources.DistributionBoardSummaryScreenManual);
                // The card's command exists only once the page has loaded; it is executed directly
                // instead of through a tap.
                WaitFor(() => manual.OnTapCommand?.CanExecute(null) == true);
                manual.OnTapCommand.Execute(null);

                var board = Shown<DistributionBoardMainPage>();
                Tap(board, () => board.ViewModel.GoToProductGuideCommand);
                TapText(Shown<ProductsGuidePage>(), "Installatieautomaat 16 A 1P+N");
                // The product counts as added once rail 0 holds a group with reference MB116.
                WaitFor(() => board.ViewModel.Rails[0].RailProductsGroups.Any(group => group.Reference == "MB116"));

                Tap(board, () => board.ViewModel.OpenThreeDotsMenuCommand);
                Tap(board, () => board.ViewModel.PrintLabelsCommand);
                var documents = Path.Combine(appFolder, "Documents");
                // Labels land as Labeling-*.pdf files in Documents/pdf under the app folder; the
                // check also covers the folder not existing yet.
                WaitFor(() => Directory.Exists(Path.Combine(documents, "pdf")) && Directory.GetFiles(Path.Combine(documents, "pdf"), "Labeling-*.pdf").Any());

                // The overview data is computed on its own tab and waited for before the board tab
                // is shown again for the menu.
                board.ViewModel.SelectOverviewTabCommand.Execute(null);
                WaitFor(() => !board.ViewModel.DistributionOverviewViewModel.IsOverviewDataComputing);
                board.ViewModel.SelectBoardTabCommand.Execute(null);
                Tap(board, () => board.ViewModel.OpenThreeDotsMenuCommand);
                Tap(board, () => board.ViewModel.ExportOverviewAsPdfCommand);
                // Checked straight after the tap, without polling: the file must already exist and
                // have content.
                Assert.True(new FileInfo(Path.Combine(documents, "distributionBoardOverview.pdf")).Length > 0);
            }
            finally
            {
                // Both culture settings go back to their saved values so later tests in the
                // collection run in the original culture.
                CultureInfo.DefaultThreadCurrentCulture = culture;
                CultureInfo.CurrentCulture = current;
                await server.StopAsync();
                Environment.SetEnvironmentVariable("HOME", home);
                Directory.Delete(folder, true);
                Directory.Delete(appFolder, true);
            }
        }
    }
}
