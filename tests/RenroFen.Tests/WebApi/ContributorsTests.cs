using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;
using DataLayer.Portable.Installation;
using Message.Portable.Resources;
using Microsoft.AspNetCore.Builder;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Views;
using RenroFen.Droid;
using RenroFen.Host;
using RenroFen.Models.MultiUser;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels;
using RenroFen.ViewModels.Projects;
using RenroFen.WebApi;
using Xunit;

namespace RenroFen.Tests.WebApi
{
    /// <summary>A project's contributors screen and its add screen, their popups answered as a user would, against the web API stand-in.</summary>
    [Collection("Mvx")]
    public class ContributorsTests : IClassFixture<ContributorsTests.Started>
    {
        /// <summary>The stand-in serving the sample, and the app started on it with its data downloaded.</summary>
        public sealed class Started : IDisposable
        {
            private readonly string _home = Environment.GetEnvironmentVariable("HOME");
            public readonly string Folder = Directory.CreateTempSubdirectory("renrofen-server-").FullName;
            public readonly string AppFolder = Directory.CreateTempSubdirectory("renrofen-app-").FullName;
            public readonly WebApplication App;

            public Started()
            {
                App = WebApiServer.Create(new[] { "--urls", "http://127.0.0.1:0", "--data", Folder });
                App.StartAsync().Wait();
                SampleBuilder.Build(Folder, App.Urls.Single());
                AppHost.Run(AppFolder, new StringWriter(), 500, App.Urls.Single() + "/api/");
                var start = (InitializationViewModel)((IMvxAndroidView)ActivityThread.Top).ViewModel;
                start.ConfirmationCommand.Execute(null);
                for (var wait = 0; wait < 300 && ((IMvxAndroidView)ActivityThread.Top).ViewModel == start; wait++)
                    Thread.Sleep(100);
            }

            public void Dispose()
            {
                App.StopAsync().Wait();
                Environment.SetEnvironmentVariable("HOME", _home);
                Directory.Delete(Folder, true);
                Directory.Delete(AppFolder, true);
            }
        }

        private readonly Started _server;

        public ContributorsTests(Started server) => _server = server;

        private static T Resolve<T>() where T : class => Mvx.IoCProvider.Resolve<T>();

        private static async Task<T> ShownAsync<T>(Func<T, bool> ready = null) where T : class
        {
            for (var wait = 0; wait < 200 && !(((IMvxAndroidView)ActivityThread.Top).ViewModel is T shown && (ready?.Invoke(shown) ?? true)); wait++)
                await Task.Delay(50);
            return (T)((IMvxAndroidView)ActivityThread.Top).ViewModel;
        }

        private static T DialogView<T>(int id) where T : View => ((View)ActivityThread.Dialogs.Last(dialog => dialog.IsShowing).ContentView).FindViewById<T>(id);

        /// <summary>Signs in, uploads a project and opens its contributors screen from the projects list's parameter.</summary>
        private async Task<(Guid, ProjectContributorsViewModel)> OpenContributorsAsync(string owner, string name, Contributor contributor = null)
        {
            WebApiTests.SignIn(_server.App, owner);
            var header = await WebApiTests.UploadAsync(name);
            if (contributor != null)
                await Resolve<IContributorService>().AddContributorsToSingleProjectAsync(header.Guid, new[] { contributor });
            var project = await Resolve<IProjectRepository>().FindProjectByGuidAsync(header.Guid);
            _ = Resolve<IMvxNavigationService>().Navigate<ProjectContributorsViewModel, ProjectContributorsParameter, EmptyResult>(
                new ProjectContributorsParameter { IdKeyProject = Resolve<INavigationParameterService>().AddParameter(project) });
            return (header.Guid, await ShownAsync<ProjectContributorsViewModel>(screen => screen.Contributors != null));
        }

        [Fact]
        public async Task AContributorTypedOnTheAddScreenIsAddedToThisProjectAndInvitedByMail()
        {
            var (guid, screen) = await OpenContributorsAsync("ann@example.test", "Barn");

            screen.AddContributorCommand.Execute(null);
            var addScreen = await ShownAsync<AddContributorViewModel>();
            await ((IMvxAsyncCommand)addScreen.ShowAddNewContributorPopupCommandd).ExecuteAsync();
            DialogView<EditText>(Resource.Id.FirstInput).Text = "Bob";
            DialogView<EditText>(Resource.Id.SecondInput).Text = "bob@example";
            DialogView<Button>(Resource.Id.OkButton).PerformClick();
            await Task.Delay(200);
            Assert.Equal(AppResources.MultiUserAddNewContributorInvalidEmail, DialogView<TextView>(Resource.Id.SubTitle).Text);
            DialogView<EditText>(Resource.Id.SecondInput).Text = "bob@example.test";
            DialogView<Button>(Resource.Id.OkButton).PerformClick();
            await ShownAsync<AddContributorViewModel>(shown => shown.Contributors.Any(item => item.IsSelected));
            addScreen.ValidateCommand.Execute(null);
            DialogView<Button>(Resource.Id.btnOk).PerformClick();
            screen = await ShownAsync<ProjectContributorsViewModel>(shown => shown.HasContributors);

            Assert.Equal("bob@example.test", (await Resolve<IContributorService>().GetContributorsForProjectAsync(guid)).Single().Email);
            Assert.Equal("Bob", screen.Contributors.Single().NickName);
            Assert.Contains(Directory.GetFiles(Path.Combine(_server.Folder, "mails")).Select(File.ReadAllText), mail => mail.Contains("bob@example.test") && mail.Contains("Barn"));
        }

        [Fact]
        public async Task AContributorRemovedFromThisProjectNoLongerSeesIt()
        {
            WebApiTests.SignIn(_server.App, "carl@example.test");
            var dora = (await Resolve<IContributorService>().AddContributorsAsync(new[] { new ContributorDto { NickName = "Dora", Email = "dora@example.test" } })).Single();
            var (guid, screen) = await OpenContributorsAsync("carl@example.test", "Mill", dora);

            screen.DeleteContributorCommand.Execute(screen.Contributors.Single());
            DialogView<Button>(Resource.Id.btnOk).PerformClick();
            await ShownAsync<ProjectContributorsViewModel>(shown => !shown.HasContributors);
            WebApiTests.SignIn(_server.App, "dora@example.test");

            Assert.Empty(screen.Contributors);
            Assert.Null(await Resolve<IProjectSynchronizationService>().GetProjectHeaderFromCloudAsync(guid));
        }
    }
}
