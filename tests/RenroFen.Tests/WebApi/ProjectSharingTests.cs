/*
 * Starts a local web API server and the Android app against it once for all tests in the class,
 * then drives the app through its resolved services and its top screen's view model. Each test
 * first signs in an account on the server, then uploads or creates a project, so tests touch
 * different projects in the same data folders. Polling helpers wait for a screen or a popup to
 * reach the expected state. Server-side changes are made by rewriting the server's project files
 * directly, and the tests check both the local copy and the cloud copy.
 */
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
using Newtonsoft.Json.Linq;
using RenroFen.Droid;
using RenroFen.Host;
using RenroFen.Models.MultiUser;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.Services.Implementation;
using RenroFen.ViewModels;
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Projects;
using RenroFen.WebApi;
using Xunit;

namespace RenroFen.Tests.WebApi
{
    /// <summary>Projects synchronised with the web API stand-in, and a project's contributors screen and add screen, their popups answered as a user would.</summary>
    [Collection("Mvx")]
    public class ProjectSharingTests : IClassFixture<ProjectSharingTests.Started>
    {
        /// <summary>The stand-in serving the sample, and the app started on it with its data downloaded.</summary>
        public sealed class Started : IDisposable
        {
            /// <summary>
            /// Read before anything else runs so that Dispose can put HOME back as it was, whatever
            /// the app run did to it.
            /// </summary>
            private readonly string _home = Environment.GetEnvironmentVariable("HOME");
            /// <summary>
            /// Each folder gets a fresh name, so runs never share server or app data; Dispose
            /// deletes both with their contents.
            /// </summary>
            public readonly string Folder = Directory.CreateTempSubdirectory("renrofen-server-").FullName;
            public readonly string AppFolder = Directory.CreateTempSubdirectory("renrofen-app-").FullName;
            public readonly WebApplication App;

            public Started()
            {
                // Port 0 lets the OS pick a free port. The server must finish starting before Urls
                // is read, because only then does it hold the single real address that the later
                // lines build on.
                App = WebApiServer.Create(new[] { "--urls", "http://127.0.0.1:0", "--data", Folder });
                App.StartAsync().Wait();
                SampleBuilder.Build(Folder, App.Urls.Single());
                // The app is given the server's API base (address plus "/api/") and its sign-in
                // page, both built from the same bound address.
                AppHost.Run(AppFolder, new StringWriter(), 500, App.Urls.Single() + "/api/", App.Urls.Single() + "/signin");
                // Confirming the first screen downloads the app's data; the loop polls every 100
                // ms, up to 300 times (about 30 s), until another view model is on top. If that
                // never happens, the constructor still returns and the tests go on.
                var start = (InitializationViewModel)((IMvxAndroidView)ActivityThread.Top).ViewModel;
                start.ConfirmationCommand.Execute(null);
                for (var wait = 0; wait < 300 && ((IMvxAndroidView)ActivityThread.Top).ViewModel == start; wait++)
                    Thread.Sleep(100);
            }

            public void Dispose()
            {
                // Stopping the server before deleting its folder keeps the folder from being
                // deleted while the server is still running on it.
                App.StopAsync().Wait();
                Environment.SetEnvironmentVariable("HOME", _home);
                Directory.Delete(Folder, true);
                Directory.Delete(AppFolder, true);
            }
        }

        private readonly Started _server;

        public ProjectSharingTests(Started server) => _server = server;

        /// <summary>
        /// Every service comes from the app's MvvmCross container, so tests act on the same
        /// instances the app's screens use.
        /// </summary>
        private static T Resolve<T>() where T : class => Mvx.IoCProvider.Resolve<T>();

        /// <summary>The view model of the screen on top once the app has shown it and it is ready.</summary>
        internal static async Task<T> ShownAsync<T>(Func<T, bool> ready = null) where T : class
        {
            // Polls every 50 ms, up to 200 times (about 10 s), until the top view model is a T
            // and, when given, ready accepts it. A null ready accepts any T.
            for (var wait = 0; wait < 200 && !(((IMvxAndroidView)ActivityThread.Top).ViewModel is T shown && (ready?.Invoke(shown) ?? true)); wait++)
                await Task.Delay(50);
            // After a timeout the top view model may not be a T, and this cast then throws, which
            // fails the test.
            return (T)((IMvxAndroidView)ActivityThread.Top).ViewModel;
        }

        /// <summary>
        /// Searches the last dialog still showing, so the most recently opened popup wins over
        /// older ones.
        /// </summary>
        private static T DialogView<T>(int id) where T : View => ((View)ActivityThread.Dialogs.Last(dialog => dialog.IsShowing).ContentView).FindViewById<T>(id);

        /// <summary>Signs in, uploads a project and opens its contributors screen from the projects list's parameter.</summary>
        private async Task<(Guid, ProjectContributorsViewModel)> OpenContributorsAsync(string owner, string name, Contributor contributor = null)
        {
            // Signing in comes first because the upload and the contributor calls act for the
            // signed-in account.
            WebApiTests.SignIn(_server.App, owner);
            var header = await WebApiTests.UploadAsync(name);
            if (contributor != null)
                await Resolve<IContributorService>().AddContributorsToSingleProjectAsync(header.Guid, new[] { contributor });
            var project = await Resolve<IProjectRepository>().FindProjectByGuidAsync(header.Guid);
            // The project goes through the parameter service and only its key travels in the
            // navigation parameter; the navigation task is discarded and the screen is awaited by
            // polling instead.
            _ = Resolve<IMvxNavigationService>().Navigate<ProjectContributorsViewModel, ProjectContributorsParameter, EmptyResult>(
                new ProjectContributorsParameter { IdKeyProject = Resolve<INavigationParameterService>().AddParameter(project) });
            // A non-null Contributors list marks the screen as having loaded its data.
            return (header.Guid, await ShownAsync<ProjectContributorsViewModel>(screen => screen.Contributors != null));
        }

        /// <summary>What another device's upload leaves in the server's file of the project.</summary>
        private void ChangeOnServer(Guid guid, string name, DateTime modificationDate)
        {
            // Edits the server's own JSON for the project in place, so the cloud copy now has a
            // different name, a CloudVersion of 2 and the given modification date, while the local
            // copy stays untouched.
            var file = Path.Combine(_server.Folder, "projects", guid + ".json");
            var stored = JObject.Parse(File.ReadAllText(file));
            stored["Project"]["Name"] = name;
            stored["Project"]["CloudVersion"] = 2;
            stored["Project"]["ModificationDate"] = modificationDate;
            File.WriteAllText(file, stored.ToString());
        }

        /// <summary>
        /// Fetches the local header and the cloud header for the same project and hands both to the
        /// single-project synchronization.
        /// </summary>
        private static async Task<SingleProjectSynchronizationResult> SynchronizeAsync(Guid guid) =>
            await Resolve<IProjectSynchronizationService>().SynchronizeSingleProjectAsync(
                await Resolve<IProjectHeaderRepository>().FindProjectHeaderByGuidAsync(guid), await Resolve<IProjectSynchronizationService>().GetProjectHeaderFromCloudAsync(guid), null, true);

        private static async Task<string> LocalNameAsync(Guid guid) => (await Resolve<IProjectRepository>().FindProjectByGuidAsync(guid)).Name;

        /// <summary>A project file that cannot be written as the project comes down: the pull ends and leaves no project, the case in which the download says it cannot download.</summary>
        [Fact]
        public async Task AProjectWhoseFileCannotBeWrittenOnItsWayDownIsLeftUnsavedAndThePullEnds()
        {
            // The upload leaves a local folder named after the project's guid somewhere under the
            // app folder; Single throws unless exactly one such folder exists.
            WebApiTests.SignIn(_server.App, "hal@example.test");
            var header = await WebApiTests.UploadAsync("Barn");
            var folder = Directory.GetDirectories(_server.AppFolder, header.Guid.ToString(), SearchOption.AllDirectories).Single();
            Directory.Delete(folder, true);
            // A directory now sits where the project file would be written, so writing the pulled
            // project fails.
            Directory.CreateDirectory(Path.Combine(folder, "project.json"));
            await Resolve<IProjectSynchronizationService>().PullProjectFromCloudAsync(await Resolve<IProjectHeaderRepository>().FindProjectHeaderByGuidAsync(header.Guid), null);
            Assert.Null(await Resolve<IProjectRepository>().FindProjectByGuidAsync(header.Guid));
        }

        [Fact]
        public async Task AProjectChangedOnTheServerComesDown()
        {
            WebApiTests.SignIn(_server.App, "fay@example.test");
            var guid = (await WebApiTests.UploadAsync("Cabin")).Guid;
            // Later date on the server and no local edit: the expected outcome is that the server
            // version wins.
            ChangeOnServer(guid, "Cabin on tablet", DateTime.Now.AddMinutes(1));

            Assert.Equal(SingleProjectSynchronizationResult.Synchronized, await SynchronizeAsync(guid));
            Assert.Equal("Cabin on tablet", await LocalNameAsync(guid));
        }

        /// <summary>
        /// Both projects get the same treatment: uploaded, changed on the server with a date one
        /// minute back, and renamed and saved locally, so each side has its own change.
        /// </summary>
        [Fact]
        public async Task ProjectsChangedOnBothSidesAreListedAsConflictsAndEachChoiceKeepsItsVersion()
        {
            WebApiTests.SignIn(_server.App, "gus@example.test");
            var guids = new[] { await Resolve<IProjectOpenService>().CreateNewProject("Loft"), await Resolve<IProjectOpenService>().CreateNewProject("Shed") };
            foreach (var guid in guids)
            {
                await Resolve<IProjectSynchronizationService>().FirstTimeUploadProjectInCloudAsync(await Resolve<IProjectHeaderRepository>().FindProjectHeaderByGuidAsync(guid));
                ChangeOnServer(guid, "on tablet", DateTime.Now.AddMinutes(-1));
                var project = await Resolve<IProjectRepository>().FindProjectByGuidAsync(guid);
                project.Name = "on phone";
                await Resolve<IProjectService>().SaveProjectAsync(project);
                Assert.Equal(SingleProjectSynchronizationResult.InConflict, await SynchronizeAsync(guid));
            }

            // The conflict screen is opened with both guids, and the test waits until both appear
            // as items.
            _ = Resolve<IMvxNavigationService>().Navigate<ProjectConflictListViewModel, ProjectConflictListParameter>(new ProjectConflictListParameter { ConflictProjects = guids.ToList() });
            var conflicts = await ShownAsync<ProjectConflictListViewModel>(shown => shown.ConflictItems?.Count == 2);
            // After the first item is resolved it leaves the list, so Single on the next line
            // finds the second project.
            await ((IMvxAsyncCommand<ProjectTabItemViewModel>)conflicts.SelectOnlineVersionCommand).ExecuteAsync(conflicts.ConflictItems.Single(item => item.Guid == guids[0]));
            await ((IMvxAsyncCommand<ProjectTabItemViewModel>)conflicts.SelectLocalVersionCommand).ExecuteAsync(conflicts.ConflictItems.Single());

            // Choosing online brings the server's name down locally; choosing local pushes the
            // phone's name up to the cloud.
            Assert.Equal("on tablet", await LocalNameAsync(guids[0]));
            Assert.Equal("on phone", (await Resolve<IProjectSynchronizationService>().GetProjectFromCloudAsync(guids[1])).Name);
            Assert.Empty(conflicts.ConflictItems);
        }

        [Fact]
        public async Task AContributorTypedOnTheAddScreenIsAddedToThisProjectAndInvitedByMail()
        {
            var (guid, screen) = await OpenContributorsAsync("ann@example.test", "Barn");

            // From the contributors screen the add screen opens; its popup command is used under
            // the name it has.
            screen.AddContributorCommand.Execute(null);
            var addScreen = await ShownAsync<AddContributorViewModel>();
            await ((IMvxAsyncCommand)addScreen.ShowAddNewContributorPopupCommandd).ExecuteAsync();
            DialogView<EditText>(Resource.Id.FirstInput).Text = "Bob";
            // An address without a domain suffix is rejected: the popup stays open and its
            // subtitle shows the invalid-email message.
            DialogView<EditText>(Resource.Id.SecondInput).Text = "bob@example";
            DialogView<Button>(Resource.Id.OkButton).PerformClick();
            // Gives the popup time to show the validation message before it is read.
            await Task.Delay(200);
            Assert.Equal(AppResources.MultiUserAddNewContributorInvalidEmail, DialogView<TextView>(Resource.Id.SubTitle).Text);
            DialogView<EditText>(Resource.Id.SecondInput).Text = "bob@example.test";
            DialogView<Button>(Resource.Id.OkButton).PerformClick();
            // The accepted contributor appears on the add screen already selected, which is what
            // validation then adds to the project.
            await ShownAsync<AddContributorViewModel>(shown => shown.Contributors.Any(item => item.IsSelected));
            addScreen.ValidateCommand.Execute(null);
            // Confirms the popup that validation opens; the contributors screen is then awaited
            // until it has contributors.
            DialogView<Button>(Resource.Id.btnOk).PerformClick();
            screen = await ShownAsync<ProjectContributorsViewModel>(shown => shown.HasContributors);

            Assert.Equal("bob@example.test", (await Resolve<IContributorService>().GetContributorsForProjectAsync(guid)).Single().Email);
            Assert.Equal("Bob", screen.Contributors.Single().NickName);
            // The invitation is checked as a file in the server's mails folder that holds both the
            // address and the project's name.
            Assert.Contains(Directory.GetFiles(Path.Combine(_server.Folder, "mails")).Select(File.ReadAllText), mail => mail.Contains("bob@example.test") && mail.Contains("Barn"));
            // Sent with the app's own key, which stays out of the process environment.
            Assert.Null(Environment.GetEnvironmentVariable("BrarorenReadyKey"));
        }

        [Fact]
        public async Task AContributorRemovedFromThisProjectNoLongerSeesIt()
        {
            WebApiTests.SignIn(_server.App, "carl@example.test");
            // The contributor is created in the signed-in account first, then attached to the
            // freshly uploaded project by the helper.
            var dora = (await Resolve<IContributorService>().AddContributorsAsync(new[] { new ContributorDto { NickName = "Dora", Email = "dora@example.test" } })).Single();
            var (guid, screen) = await OpenContributorsAsync("carl@example.test", "Mill", dora);

            await ((IMvxAsyncCommand<Contributor>)screen.DeleteContributorCommand).ExecuteAsync(screen.Contributors.Single());
            // Confirms the deletion popup; the screen is awaited until it reports no contributors.
            DialogView<Button>(Resource.Id.btnOk).PerformClick();
            await ShownAsync<ProjectContributorsViewModel>(shown => !shown.HasContributors);
            // Signed in as the removed contributor, the cloud lookup of the project's header comes
            // back null.
            WebApiTests.SignIn(_server.App, "dora@example.test");

            Assert.Empty(screen.Contributors);
            Assert.Null(await Resolve<IProjectSynchronizationService>().GetProjectHeaderFromCloudAsync(guid));
        }
    }
}
