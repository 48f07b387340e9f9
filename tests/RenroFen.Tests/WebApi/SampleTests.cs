/*
 * Runs the web API server from this project on a free local port and builds a sample into its data
 * folder. It then starts the app against that server and checks that the app's repositories were
 * filled from the sample. After the initialization screen is confirmed, the test polls until
 * another view model is on top. It then checks the log for new errors and checks the default
 * client product, the building levels and the top categories. Finally it waits for the full-text
 * search flag.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Preferences;
using DataLayer.Valvovan.Repository;
using Microsoft.AppCenter;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android.Views;
using RenroFen.Host;
using RenroFen.ViewModels;
using RenroFen.WebApi;
using Xunit;

namespace RenroFen.Tests.WebApi
{
    [Collection("Mvx")]
    public class SampleTests
    {
        /// <summary>A new data folder downloads the GB sample from the stand-in and opens its databases.</summary>
        [Fact]
        public async Task TheBuiltSampleIsDownloadedAndEveryRepositoryIsInitialised()
        {
            var home = Environment.GetEnvironmentVariable("HOME");
            var folder = Directory.CreateTempSubdirectory("renrofen-server-").FullName;
            var appFolder = Directory.CreateTempSubdirectory("renrofen-app-").FullName;
            // Port 0 lets the system choose a free port; server.Urls.Single() reads back the bound
            // address, which both the sample builder and the app's API base use.
            var server = WebApiServer.Create(new[] { "--urls", "http://127.0.0.1:0", "--data", folder });
            try
            {
                await server.StartAsync();
                SampleBuilder.Build(folder, server.Urls.Single());
                // Only log entries written after this count are checked, so errors recorded by
                // earlier tests in the shared record do not fail this one.
                var reported = LocalRecord.Entries.Count;
                // A new container replaces the one earlier tests filled, and the synchronization
                // context is cleared before the host runs.
                Mvx.IoCProvider = new MvxIoCContainer();
                SynchronizationContext.SetSynchronizationContext(null);
                AppHost.Run(appFolder, new StringWriter(), 500, server.Urls.Single() + "/api/");
                var start = (InitializationViewModel)((IMvxAndroidView)ActivityThread.Top).ViewModel;
                start.ConfirmationCommand.Execute(null);
                // Polls up to 300 times at 100 ms, about 30 seconds, until the top view model is
                // no longer the start screen; a timeout does not fail the loop itself, the
                // assertions below do.
                for (var wait = 0; wait < 300 && ((IMvxAndroidView)ActivityThread.Top).ViewModel == start; wait++)
                    Thread.Sleep(100);

                Assert.DoesNotContain(LocalRecord.Entries.Skip(reported), entry => entry.StartsWith("Error:"));
                Assert.True(Mvx.IoCProvider.Resolve<IClientProductRepository>().GetDefaultClientProduct().HasReadyPlusFeature);
                Assert.Equal(2, (await Mvx.IoCProvider.Resolve<IBuildingLevelRepository>().GetAllAsync()).Count());
                Assert.Equal(2, (await Mvx.IoCProvider.Resolve<ICategoryRepository>().GetTopCategoriesAsync()).Count());

                // The search index is still being filled in the catalogue's folder after the start.
                for (var wait = 0; wait < 300 && !Mvx.IoCProvider.Resolve<IOptionRepository>().IsFtsPopulated; wait++)
                    Thread.Sleep(100);
            }
            finally
            {
                await server.StopAsync();
                Environment.SetEnvironmentVariable("HOME", home);
                Directory.Delete(folder, true);
                Directory.Delete(appFolder, true);
            }
        }
    }
}
