/*
 * Starts the app host, makes the main screen the root, switches to the projects tab, and pushes
 * the search page from that tab's command. While the search page is shown the command stays
 * running. Back has to return the tab to the same projects view model, and the command then has to
 * finish and become executable again. HOME and the data folder are restored and removed
 * afterwards.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using RenroFen.Attributes;
using RenroFen.Droid.Views;
using RenroFen.Extensions;
using RenroFen.Host;
using RenroFen.ViewModels;
using RenroFen.ViewModels.Projects;
using Xunit;

namespace RenroFen.Tests.Droid
{
    [Collection("Mvx")]
    public class PageLifecycleTests
    {
        [Fact]
        public async Task APagePushedIntoATabHasItsCommandsAndBackReleasesTheTabsOwn()
        {
            var home = Environment.GetEnvironmentVariable("HOME");
            var dataFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                Assert.Equal(0, AppHost.Run(dataFolder, new StringWriter(), 500));
                // Wait blocks until the root has been replaced, so ActivityThread.Top is the main
                // view on the next line.
                Mvx.IoCProvider.Resolve<IMvxNavigationService>().ReplaceImmediatelyAsync<MainViewModel>().Wait();
                var view = Assert.IsType<MainView>(ActivityThread.Top);
                view.SwitchTab(TabType.Projects);
                var projects = Assert.IsType<ProjectsTabViewModel>(view.CurrentViewModel);

                var goToSearch = (MvxAsyncCommandBase)projects.GoToSearchCommand;
                // Execute does not wait, so the command is still running while the pushed search
                // page is on screen.
                goToSearch.Execute(null);
                var search = Assert.IsType<SearchProjectViewModel>(view.CurrentViewModel);
                // The pushed page has its own close command, set up when it was pushed into the
                // tab.
                Assert.NotNull(search.CloseCommand);
                Assert.True(goToSearch.IsRunning);

                ActivityThread.Back();
                // Back keeps the tab's original view model instead of building a new one.
                Assert.Same(projects, view.GetViewModel(TabType.Projects));
                // The search screen's Navigate returns once its page is popped.
                for (var i = 0; i < 50 && goToSearch.IsRunning; i++)
                    await Task.Delay(100);
                Assert.False(goToSearch.IsRunning);
                // Once the command has finished, it can be executed again.
                Assert.True(projects.GoToSearchCommand.CanExecute(null));
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", home);
                Directory.Delete(dataFolder, true);
            }
        }
    }
}
