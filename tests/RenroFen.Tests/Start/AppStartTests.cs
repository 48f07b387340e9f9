/*
 * Starts the app host in a fresh temporary data folder and checks which screens come up and what
 * they are bound to. The first test checks that the top activity after the run is the
 * initialization view, that its title text equals the view model's non-empty title, and that the
 * same text appears in the host's output. It also checks that the database file was created under
 * Documents. The second test replaces the current screen with the main view model, then collects
 * the Forms pages hosted inside each tab fragment. It checks their order and their bindings.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Widget;
using MvvmCross;
using MvvmCross.Navigation;
using RenroFen.Droid;
using RenroFen.Droid.Views;
using RenroFen.Droid.Views.Login;
using RenroFen.Extensions;
using RenroFen.Forms.Pages.Help;
using RenroFen.Forms.Pages.Home;
using RenroFen.Forms.Pages.Projects;
using RenroFen.Forms.Pages.Showroom;
using RenroFen.Host;
using RenroFen.ViewModels;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace RenroFen.Tests.Start
{
    [Collection("Mvx")]
    public class AppStartTests
    {
        [Fact]
        public void TheAppStartsOnTheInitializationScreenBoundToItsViewModel()
        {
            var home = Environment.GetEnvironmentVariable("HOME");
            var dataFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                var output = new StringWriter();

                // A zero return from Run is the precondition for every later assertion; the writer
                // collects the host's output, which is searched below for the title line.
                Assert.Equal(0, AppHost.Run(dataFolder, output, 1000));

                var view = Assert.IsType<InitializationView>(ActivityThread.Top);
                var viewModel = Assert.IsType<InitializationViewModel>(view.ViewModel);
                var title = (TextView)view.Views[Resource.Id.title_text];
                Assert.False(string.IsNullOrEmpty(viewModel.InitializationScreenTitle));
                Assert.Equal(viewModel.InitializationScreenTitle, title.Text);
                // The output is expected to hold the title as title_text: followed by the quoted
                // text, so this matches the rendered string exactly, quotes included.
                Assert.Contains("title_text: \"" + title.Text + "\"", output.ToString());
                Assert.True(File.Exists(Path.Combine(dataFolder, "Documents", "RenroFen.db")));
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", home);
                Directory.Delete(dataFolder, true);
            }
        }

        [Fact]
        public void TheMainScreenShowsItsTabPagesBoundToTheirViewModels()
        {
            var home = Environment.GetEnvironmentVariable("HOME");
            var dataFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                Assert.Equal(0, AppHost.Run(dataFolder, new StringWriter(), 500));

                // As the sign-in does: the main screen replaces the initialization screen.
                Mvx.IoCProvider.Resolve<IMvxNavigationService>().ReplaceImmediatelyAsync<MainViewModel>().Wait();

                var view = Assert.IsType<MainView>(ActivityThread.Top);
                // Pages sit two levels down: each top-level fragment is a tab, and its child
                // fragment manager holds the PageFragment that wraps the Forms page.
                var pages = view.SupportFragmentManager.Fragments.SelectMany(tab => tab.ChildFragmentManager.Fragments)
                    .OfType<PageFragment>().Select(fragment => fragment.Page).ToList();
                // The catalog tab has no page without a market that has it.
                Assert.Equal(new[] { typeof(HomeTabPage), typeof(ProjectsTabPage), typeof(ShowroomTabPage), typeof(HelpTabPage) }, pages.Select(page => page.GetType()));
                // Each page's binding context type name must be its own type name with Page
                // replaced by ViewModel, for example HomeTabPage bound to a HomeTabViewModel.
                Assert.All(pages, page => Assert.Equal(page.GetType().Name.Replace("Page", "ViewModel"), page.BindingContext.GetType().Name));
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", home);
                Directory.Delete(dataFolder, true);
            }
        }
    }
}
