/*
 * Runs the app against the local web API server and exercises its network services: versioning at
 * start, data package and catalogue downloads, cloud project sync, contributors, sign-in, sign-out
 * and token refresh. One Server fixture serves every test in the class. It writes a versioning
 * file, starts the server on a free port, runs the app host with the API and sign-in addresses,
 * and records the start step. Tests resolve services from the container the host filled and place
 * files with Serve. Sign-in is driven by Browse, which answers the page the app opened and hands
 * the redirect back to Android.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Acr.UserDialogs.Infrastructure;
using Android.App;
using Android.Content;
using DataLayer.Portable.Helpers;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Preferences;
using DataLayer.Storage;
using DataLayer.Storage.Infrastructure;
using DataLayer.Storage.Installation;
using Microsoft.AspNetCore.Builder;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using RenroFen.Droid.Views;
using RenroFen.Forms.Pages;
using RenroFen.Host;
using RenroFen.Models;
using RenroFen.Models.MultiUser;
using RenroFen.Services;
using RenroFen.Tests.Forms;
using RenroFen.ViewModels;
using RenroFen.ViewModels.Account;
using RenroFen.WebApi;
using SQLite;
using Xunit;

namespace RenroFen.Tests.WebApi
{
    /// <summary>The app started with its web API option pointed at the stand-in server, then its services.</summary>
    [Collection("Mvx")]
    public class WebApiTests : IClassFixture<WebApiTests.Server>
    {
        /// <summary>
        /// The xUnit class fixture is built once before the first test and disposed after the last.
        /// The server, the app host and both folders are therefore shared, and state such as a
        /// sign-in carries from one test into the next unless a test resets it.
        /// </summary>
        public sealed class Server : IDisposable
        {
            /// <summary>
            /// HOME is captured before the host run so that Dispose can restore it.
            /// </summary>
            private readonly string _home = Environment.GetEnvironmentVariable("HOME");
            public readonly string Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            public readonly string AppFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            public readonly WebApplication App;
            /// <summary>
            /// Read right after the host run, before any test navigates away, so it holds the step
            /// the start screen reached with this versioning file.
            /// </summary>
            public readonly InitializationStep StartStep;

            public Server()
            {
                Directory.CreateDirectory(Folder);
                // The ApplicationNames key is the private constant read by reflection from
                // ApiUriFactory, so the file uses the same name the factory holds.
                var name = typeof(ApiUriFactory).GetField("ConstantApplicationName", BindingFlags.NonPublic | BindingFlags.Static).GetRawConstantValue();
                // There are two rules for one application type: a general one marking Android and
                // IOS supported, and an Android rule for culture en marked Unsupported with
                // maximum version 1.0. The start test expects ApplicationVersionUnsupported, the
                // second rule's outcome.
                File.WriteAllText(Path.Combine(Folder, "versioning.json"), @"{ ""ApplicationNames"": { """ + name + @""": ""BrarorenReady"" }, ""VersionedApplications"": [
                    { ""ApplicationType"": ""BrarorenReady"", ""ApplicationPlatform"": ""Android, IOS"", ""ValidityState"": ""Supported"" },
                    { ""ApplicationType"": ""BrarorenReady"", ""ApplicationPlatform"": ""Android"", ""ApplicationCulture"": ""en"", ""ValidityState"": ""Unsupported"", ""VersionMaximum"": ""1.0"" } ] }");
                App = WebApiServer.Create(new[] { "--urls", "http://127.0.0.1:0", "--data", Folder });
                // Wait blocks the constructor until the server is listening, because the host run
                // below needs App.Urls.
                App.StartAsync().Wait();
                // The app gets the server address plus /api/ as its API base and the server
                // address plus /signin as its sign-in address.
                AppHost.Run(AppFolder, new StringWriter(), 1000, App.Urls.Single() + "/api/", App.Urls.Single() + "/signin");
                StartStep = ((InitializationViewModel)((IMvxAndroidView)ActivityThread.Top).ViewModel).InitializationStep;
            }

            public void Dispose()
            {
                // The server is stopped before its folder is deleted, then HOME is restored, and
                // both folders are removed recursively.
                App.StopAsync().Wait();
                Environment.SetEnvironmentVariable("HOME", _home);
                Directory.Delete(Folder, true);
                Directory.Delete(AppFolder, true);
            }

            /// <summary>Puts a file where the server serves the given address from.</summary>
            public void Serve(string relativePath, byte[] content, DateTime date)
            {
                // relativePath is resolved under Folder and any missing directories are created.
                // The write time is then set to date so the tests can compare the last-modified
                // value they read back against it.
                var file = Path.Combine(Folder, relativePath);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllBytes(file, content);
                File.SetLastWriteTimeUtc(file, date);
            }
        }

        /// <summary>
        /// This fixed instant is the write time of served files; its UTC kind keeps the
        /// DateTimeOffset comparisons free of the local offset.
        /// </summary>
        private static readonly DateTime Date = new DateTime(2024, 5, 1, 10, 0, 0, DateTimeKind.Utc);
        private readonly Server _server;

        public WebApiTests(Server server) => _server = server;

        private static T Resolve<T>() where T : class => Mvx.IoCProvider.Resolve<T>();

        /// <summary>Plays the browser the app opened: sends the sign-in form (or Cancel) and hands the redirect back to Android.</summary>
        private static void Browse(WebApplication server, string form)
        {
            Intent opened = null;
            // Waits up to 10 seconds for an outgoing intent whose data starts with the server
            // address, taking the last such one; the test fails if none appears in time.
            Assert.True(SpinWait.SpinUntil(() => (opened = ActivityThread.OutsideIntents.LastOrDefault(intent => intent.Data?.ToString().StartsWith(server.Urls.Single()) == true)) != null, 10000));
            // The form is appended to the opened address as query text, so it must start with & or
            // be empty.
            var page = opened.Data + form;
            // Clearing the recorded intents stops a later Browse from picking up this one.
            ActivityThread.OutsideIntents.Clear();
            // Redirects are not followed, so the Location header can be handed to Android as a
            // view intent, as a browser would, letting the waiting login or logout call continue.
            using (var browser = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
                Application.Context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(browser.GetAsync(page).Result.Headers.Location.ToString())));
        }

        /// <summary>Signs in through the app's own login, playing the browser.</summary>
        internal static void SignIn(WebApplication server, string email)
        {
            // The login task is started before Browse and waited on only after it, because Browse
            // needs the intent this call opens.
            var login = Resolve<IOpenIdService>().LoginAsync();
            Browse(server, $"&email={email}&given_name=Ann&family_name=Smith");
            login.Wait();
        }

        private static T Show<T>() where T : IMvxViewModel
        {
            // Navigate is not awaited; the returned view model is whatever the top activity holds
            // right after the call.
            Resolve<IMvxNavigationService>().Navigate<T>();
            return (T)((IMvxAndroidView)ActivityThread.Top).ViewModel;
        }

        internal static async Task<IProjectHeader> UploadAsync(string name)
        {
            // A local-only project with en and GB parameters is saved with the current user as
            // owner and then uploaded for the first time. The returned header carries the Guid
            // that the cloud calls use.
            var project = new Project
            {
                Name = name,
                Guid = Guid.NewGuid(),
                CloudStatus = CloudStatusType.SaveOnlyInLocal,
                ProjectParameters = new ProjectParameters { DataTwoLetterISOLanguageCode = "en", DataTwoLetterISOCountryCode = "GB" }
            };
            var header = await Resolve<IProjectRepository>().SaveProjectAsync(project, new SharingInfo { IsOwner = true });
            await Resolve<IProjectSynchronizationService>().FirstTimeUploadProjectInCloudAsync(header);
            return header;
        }

        [Fact]
        public void TheStartShowsTheValidityTheServerComputesForTheAppVersionAndCulture()
        {
            // The fixture captured this value at start-up, matching the Android en rule in the
            // versioning file.
            Assert.Equal(InitializationStep.ApplicationVersionUnsupported, _server.StartStep);
        }

        [Fact]
        public async Task AServedDataPackageGivesItsDateAndSizeAndIsDownloadedWhole()
        {
            var service = Resolve<IDataPackageService>();
            var content = new byte[] { 1, 2, 3, 4, 5 };
            // The file is placed under dataPackages at the path that follows /dataPackages in the
            // service's own address. For an address ending in /dataPackages/pack.zip, the file
            // goes to dataPackages/pack.zip.
            _server.Serve("dataPackages" + new Uri(service.GetDataPackageFileUri()).AbsolutePath.Split("/dataPackages")[1], content, Date);

            var header = await service.GetRemoteDataPackageHeadersAsync();
            // The cast throws if the service returns any stream other than a MemoryStream.
            var download = (MemoryStream)await service.DownloadDataPackageAsync(null, CancellationToken.None);

            Assert.Equal(new DateTimeOffset(Date), header.LastModifiedDate);
            Assert.Equal(content.Length, header.ContentLength);
            Assert.Equal(content, download.ToArray());
        }

        [Fact]
        public async Task AServedCatalogueGivesItsDateAndSizeAndIsDownloadedWhole()
        {
            var service = Resolve<IDataPackageService>();
            var query = HttpUtility.ParseQueryString(new Uri(service.GetCatalogFileUri()).Query);
            var content = new byte[] { 6, 7, 8 };
            // The file name comes from the catalogue address's countryIsoCode and language query
            // values; GB and en give catalogues/GB-en.zip.
            _server.Serve($"catalogues/{query["countryIsoCode"]}-{query["language"]}.zip", content, Date);

            var info = await service.GetRemoteCatalogFileInfoAsync();
            var download = (MemoryStream)await service.DownloadCatalogAsync(service.GetCatalogFileUri(), null, CancellationToken.None);

            Assert.Equal(new DateTimeOffset(Date), info.LastModification);
            Assert.Equal(content.Length, info.Size);
            Assert.Equal(content, download.ToArray());
        }

        [Fact]
        public async Task AnUploadedProjectIsListedUpdatedReadBackAndDeleted()
        {
            SignIn(_server.App, "owner@example.test");
            // The parameter repository is initialised from a small database holding language en
            // and country GB, created in the app folder before the upload.
            var dataPackage = new SQLiteAsyncConnection(Path.Combine(_server.AppFolder, "data.db"));
            await dataPackage.CreateTableAsync<Parameter>();
            await dataPackage.InsertAllAsync(new[] { new Parameter { Key = "TwoLetterISOLanguageName", Value = "en" }, new Parameter { Key = "TwoLetterISOCountryCode", Value = "GB" } });
            await ((ISqliteRepository)Resolve<IParameterRepository>()).InitializeAsync(dataPackage);
            var sync = Resolve<IProjectSynchronizationService>();
            var header = await UploadAsync("House");

            // The listing is filtered by Guid because projects uploaded by other tests on the
            // shared server are listed too.
            var listed = (await sync.GetHeaderListFromCloudAsync()).Single(cloud => cloud.Guid == header.Guid);
            var project = await Resolve<IProjectRepository>().FindProjectByGuidAsync(header.Guid);
            project.Name = "House 2";
            await sync.PushProjectToCloudAsync(header, project);
            var reread = await sync.GetProjectFromCloudAsync(header.Guid);
            var deleted = await sync.DeleteFromCloudAsync(header.Guid);

            Assert.True(listed.IsOwner);
            Assert.Null(listed.OwnerEmail);
            // CloudVersion goes from 1 after the first upload to 2 after the renamed project is
            // pushed.
            Assert.Equal(("House", 1), (listed.Name, listed.CloudVersion));
            Assert.Equal(("House 2", 2), (reread.Name, reread.CloudVersion));
            Assert.True(deleted);
            // After deletion, the header lookup is expected to return null rather than throw.
            Assert.Null(await sync.GetProjectHeaderFromCloudAsync(header.Guid));
        }

        [Fact]
        public async Task AContributorIsAddedRemovedAndGivenTheOwnership()
        {
            SignIn(_server.App, "owner@example.test");
            var contributors = Resolve<IContributorService>();
            var header = await UploadAsync("Shop");

            // The created contributor's GuidUser is reused for every later call in this test.
            var added = (await contributors.AddContributorsAsync(new[] { new ContributorDto { NickName = "Bob", Email = "bob@example.test" } })).Single();
            // Queried before the contributor joins the project, so the not-in-project list must
            // hold exactly that contributor.
            var offered = await contributors.GetContributorsNotInProjectAsync(header.Guid);
            await contributors.AddContributorsToSingleProjectAsync(header.Guid, new[] { added });
            var inProject = await contributors.GetContributorsForProjectAsync(header.Guid);
            await contributors.DeleteContributorFromSingleProjectAsync(header.Guid, new[] { added });
            var afterRemoval = await contributors.GetContributorsForProjectAsync(header.Guid);
            // The contributor is added back so that it belongs to the project when ownership is
            // transferred to it.
            await contributors.AddContributorsToSingleProjectAsync(header.Guid, new[] { added });
            await contributors.PostTransferOwnershipProjectAsync(header.Guid, added.GuidUser);
            var cloudHeader = await Resolve<IProjectSynchronizationService>().GetProjectHeaderFromCloudAsync(header.Guid);

            Assert.Equal(added.GuidUser, offered.Single().GuidUser);
            Assert.Equal("Bob", inProject.Single().NickName);
            Assert.Empty(afterRemoval);
            // After the transfer, the signed-in user is no longer the owner, the owner email is
            // the contributor's, and the contributor count is 1.
            Assert.False(cloudHeader.IsOwner);
            Assert.Equal(("bob@example.test", 1), (cloudHeader.OwnerEmail, cloudHeader.ContributorCount));
        }

        [Fact]
        public void LoggingInOnMyAccountStoresTheTokensAndProfileAndShowsTheNameWithoutTheLoginButton()
        {
            var account = Show<MyAccountViewModel>();

            // The command task is started, the browser step answered, and only then is the task
            // waited on, the same order SignIn uses.
            var pressed = ((MvxAsyncCommand)account.LoginCommand).ExecuteAsync();
            Browse(_server.App, "&email=cleo@example.test&given_name=Cleo&family_name=Martin");
            pressed.Wait();

            var options = Resolve<IOptionService>();
            Assert.All(new[] { options.AccessToken, options.IdentityToken, options.RefreshToken }, token => Assert.False(string.IsNullOrEmpty(token)));
            Assert.Equal(("Cleo", "Martin", "cleo@example.test"), (options.AuthenticatedUserProfile.FirstName, options.AuthenticatedUserProfile.LastName, options.AuthenticatedUserProfile.Email));
            Assert.EndsWith(" Cleo", account.TopMessage);
            Assert.IsType<MyAccountView>(ActivityThread.Top);
            // Find returning null means no visible button bound to LoginCommand remains on the
            // shown page.
            Assert.Null(PageControlTests.Find<Xamarin.Forms.Button>(PageControlTests.Shown<MyAccountPage>(), button => button.Command == account.LoginCommand && button.IsVisible));
        }

        [Fact]
        public void LoggingOutOnMyAccountClearsTheTokensAndProfileAndLeavesMyAccountOnScreen()
        {
            SignIn(_server.App, "ann@example.test");
            var account = Show<MyAccountViewModel>();

            // A true answer is queued for the dialog driver, so a yes/no prompt raised during
            // logout is answered yes.
            DialogDriver.Answers.Enqueue(true);
            var pressed = ((MvxAsyncCommand)account.LogoutCommand).ExecuteAsync();
            // The form is empty because the sign-out page needs no fields, only the redirect back.
            Browse(_server.App, "");
            pressed.Wait();

            var options = Resolve<IOptionService>();
            Assert.Null(options.AuthenticatedUserProfile);
            Assert.All(new[] { options.AccessToken, options.IdentityToken, options.RefreshToken }, token => Assert.True(string.IsNullOrEmpty(token)));
            Assert.DoesNotContain("Ann", account.TopMessage);
            Assert.IsType<MyAccountView>(ActivityThread.Top);
        }

        [Fact]
        public void ASignInRefusedOnTheCreateProjectLoginScreenLeavesItOpenAndTheUserSignedOut()
        {
            // Authentication data is cleared first so that a sign-in left by an earlier test
            // sharing the fixture cannot hide the refusal.
            Resolve<IOpenIdService>().ClearAuthenticationData();
            var login = Show<CreateNewProjectLoginViewModel>();

            var pressed = ((MvxAsyncCommand)login.LoginCommand).ExecuteAsync();
            // The form carries error=access_denied, the OAuth refusal code, so the app receives a
            // failed sign-in.
            Browse(_server.App, "&error=access_denied");
            pressed.Wait();

            Assert.False(Resolve<IOpenIdService>().IsAuthenticated);
            Assert.IsType<CreateNewProjectLoginView>(ActivityThread.Top);
        }

        [Fact]
        public async Task AnExpiredAccessTokenIsRefreshedBeforeTheNextCall()
        {
            SignIn(_server.App, "ann@example.test");
            var options = Resolve<IOptionService>();
            // An expiry one second in the past marks the token as expired. The cloud listing must
            // still succeed and leave a later expiry, which shows a refresh ran before the call.
            options.AccessTokenExpirationDate = DateTime.UtcNow.AddSeconds(-1);

            Assert.NotNull(await Resolve<IProjectSynchronizationService>().GetHeaderListFromCloudAsync());
            Assert.True(options.AccessTokenExpirationDate > DateTime.UtcNow);
        }
    }
}
