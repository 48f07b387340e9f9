/*
 * Tests ProjectRepository against real files and an SQLite project database kept in a TestStorage
 * folder, which is disposed when each test ends. Each async test opens the header repository
 * through OpenHeadersAsync and closes that connection before finishing. Project files sit at
 * projects/{Guid}/project.json under storage.Root, and two tests write or block that path directly
 * to force failures. The last test needs no storage and checks only the country defaults for the
 * main incoming device type.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using DataLayer.Storage;
using DataLayer.Storage.Catalog;
using DataLayer.Storage.Infrastructure;
using DataLayer.Storage.Installation;
using Message.Portable.Resources;
using Xunit;

namespace RenroFen.Tests.DataLayer
{
    public class ProjectRepositoryTests
    {
        // Opened as the app opens its project database: RenroFen.db, initialized through ISqliteRepository.
        private static async Task<(RenroFenDatabaseConnection, ProjectHeaderRepository)> OpenHeadersAsync(TestStorage storage)
        {
            var connection = new RenroFenDatabaseConnection(storage.PathOf("RenroFen.db"), true);
            var headers = new ProjectHeaderRepository(storage);
            await ((ISqliteRepository)headers).InitializeAsync(connection);
            return (connection, headers);
        }

        /// <summary>
        /// The same TestStorage fills both storage arguments. Only the naming test passes a
        /// ParameterRepository.
        /// </summary>
        private static ProjectRepository CreateRepository(TestStorage storage, IProjectHeaderRepository headers, ParameterRepository parameters = null)
            => new ProjectRepository(new OptionRepository(storage), headers, parameters, storage, storage, null);

        [Fact]
        public async Task SavedProjectIsReloadedWithItsHeaderAndDeletedWithIt()
        {
            using var storage = new TestStorage();
            var (connection, headers) = await OpenHeadersAsync(storage);
            // One building unit holds one named board with a CommunicationBox, so the reload can
            // check both the nested tree and the board's own parts.
            var project = new Project
            {
                Name = "Kitchen",
                Guid = Guid.NewGuid(),
                ProjectParameters = new ProjectParameters { DataTwoLetterISOLanguageCode = "fr", DataTwoLetterISOCountryCode = "FR" },
                ProjectRootNode = new ProjectRootNode { Children = { new ProjectBuildingUnitNode { Children = {
                    new ProjectDistributionBoardNode { DistributionBoard = new DistributionBoard { Name = "Board A" }, CommunicationBox = new CommunicationBox() } } } } }
            };
            await CreateRepository(storage, headers).SaveProjectAsync(project, new SharingInfo { IsOwner = true });
            // The connection is closed and reopened, and a new repository is built, so the lookups
            // below run on a freshly opened database rather than on the first instance.
            await connection.CloseAsync();

            (connection, headers) = await OpenHeadersAsync(storage);
            var repository = CreateRepository(storage, headers);
            var loaded = await repository.FindProjectByGuidAsync(project.Guid);
            var boardNode = (ProjectDistributionBoardNode)loaded.ProjectRootNode.Children.Single().Children.Single();
            Assert.Equal("Board A", boardNode.DistributionBoard.Name);
            Assert.IsType<CommunicationBox>(boardNode.CommunicationBox);
            // Headers are read with the fr-FR culture that the project was saved under.
            var header = (await headers.GetAllProjectHeadersAsync(ApplicationCultureInfo.Create("fr", "FR"))).Single();
            Assert.Equal("Kitchen", header.Name);

            // After the delete, neither the project list nor a newly initialized header repository
            // on the same connection may still show the project.
            Assert.True(await repository.DeleteAsync(loaded));
            Assert.Empty(await repository.LoadProjectsAsync());
            var reread = new ProjectHeaderRepository(storage);
            await reread.InitializeAsync(connection);
            Assert.Empty(await reread.GetAllAsync());
            await connection.CloseAsync();
            // TestStorage must have recorded no errors during save, load or delete.
            Assert.Empty(storage.Errors);
        }

        private static Project NewProject(string name) => new Project
        {
            Name = name,
            Guid = Guid.NewGuid(),
            ProjectParameters = new ProjectParameters { DataTwoLetterISOLanguageCode = "fr", DataTwoLetterISOCountryCode = "FR" }
        };

        [Fact]
        public async Task ACopyMadeAfterADeleteGetsAnIdNoOtherProjectHas()
        {
            using var storage = new TestStorage();
            var (connection, headers) = await OpenHeadersAsync(storage);
            var repository = CreateRepository(storage, headers);
            var source = NewProject("Kitchen");
            await repository.SaveProjectAsync(source, new SharingInfo { IsOwner = true });
            // The source and its two copies exist at this point. Deleting the first copy lowers
            // the project count, so an id taken as count plus one would match the second copy's id
            // again.
            var firstCopy = await repository.CopyProjectAsync(source);
            var secondCopy = await repository.CopyProjectAsync(source);

            await repository.DeleteAsync(firstCopy);
            var thirdCopy = await repository.CopyProjectAsync(source);

            Assert.NotEqual(secondCopy.Id, thirdCopy.Id);
            // The id must find the third copy itself, not another project.
            Assert.Equal(thirdCopy.Guid, (await repository.FindByIdAsync(thirdCopy.Id)).Guid);
            await connection.CloseAsync();
        }

        [Fact]
        public async Task ACorruptProjectFileLeavesTheOtherProjectsListed()
        {
            using var storage = new TestStorage();
            var (connection, headers) = await OpenHeadersAsync(storage);
            var repository = CreateRepository(storage, headers);
            var names = new[] { "Attic", "Barn", "Cellar", "Den" };
            var projects = names.Select(NewProject).ToList();
            foreach (var project in projects)
                await repository.SaveProjectAsync(project, new SharingInfo { IsOwner = true });
            // Writes truncated JSON into Barn's file. LoadProjectsAsync must skip that project and
            // still list the other three.
            File.WriteAllText(Path.Combine(storage.Root, "projects", projects[1].Guid.ToString(), "project.json"), "{ \"Name\": ");

            // The names are sorted before comparing because the test does not check the load
            // order.
            Assert.Equal(new[] { "Attic", "Cellar", "Den" }, (await repository.LoadProjectsAsync()).Select(project => project.Name).OrderBy(name => name));
            await connection.CloseAsync();
        }

        [Fact]
        public async Task AFailedProjectFileWriteIsNotReportedAsSaved()
        {
            using var storage = new TestStorage();
            var (connection, headers) = await OpenHeadersAsync(storage);
            var project = NewProject("Kitchen");
            // A directory at the project.json path makes the file write fail. The save must return
            // null and leave no header for the Guid.
            Directory.CreateDirectory(Path.Combine(storage.Root, "projects", project.Guid.ToString(), "project.json"));

            Assert.Null(await CreateRepository(storage, headers).SaveProjectAsync(project, null));
            Assert.Null(await headers.FindProjectHeaderByGuidAsync(project.Guid));
            await connection.CloseAsync();
        }

        [Fact]
        public async Task NewProjectNameFollowsTheHighestNumberOfTheDataCulture()
        {
            using var storage = new TestStorage();
            var (connection, headers) = await OpenHeadersAsync(storage);
            // A separate data package database holds Parameter rows for fr and FR, which the
            // ParameterRepository reads as the data culture.
            var dataPackage = new SQLite.SQLiteAsyncConnection(storage.PathOf("data.db"), true);
            await dataPackage.CreateTableAsync<Parameter>();
            await dataPackage.InsertAsync(new Parameter { Key = "TwoLetterISOLanguageName", Value = "fr" });
            await dataPackage.InsertAsync(new Parameter { Key = "TwoLetterISOCountryCode", Value = "FR" });
            var parameters = new ParameterRepository();
            await parameters.InitializeAsync(dataPackage);
            // For example, the fr-FR headers end in 3, 7 and "7 copy", and the de-DE header ends
            // in 50. The copy suffix and the other culture are not counted, so the highest plain
            // number is 7 and the new name ends in 8.
            foreach (var (name, country) in new[] { (" 3", "FR"), (" 7", "FR"), (" 7 copy", "FR"), (" 50", "DE") })
            {
                var header = await headers.CreateNewAsync();
                header.Name = AppResources.GlobalProject + name;
                header.DataTwoLetterISOLanguageName = country == "FR" ? "fr" : "de";
                header.DataTwoLetterISOCountryCode = country;
                await headers.SaveProjectHeaderAsync(header);
            }

            Assert.Equal(AppResources.GlobalProject + " 8", await CreateRepository(storage, headers, parameters).GetProjectNameAsync());
            await connection.CloseAsync();
            await dataPackage.CloseAsync();
        }

        [Fact]
        public void MainIncomingDeviceTypeTakesTheCountryDefaultOnlyWhenUnset()
        {
            // Every dependency is null here because only InitializeMainIncomingDeviceType is
            // called.
            var repository = new ProjectRepository(null, null, null, null, null, null);
            MainIncomingDeviceType Initialize(string country, MainIncomingDeviceType type, Product device = null)
            {
                var node = new ProjectDistributionBoardNode { DistributionBoard = new DistributionBoard { MainIncomingDeviceType = type, MainIncomingDevice = device } };
                var project = new Project { ProjectParameters = new ProjectParameters { DataTwoLetterISOCountryCode = country } };
                // The lambda supplies RotarySwitch, which becomes the result when no other rule
                // decides.
                repository.InitializeMainIncomingDeviceType(project, node, () => MainIncomingDeviceType.RotarySwitch);
                return node.DistributionBoard.MainIncomingDeviceType;
            }

            // DE with no type set gives the RCBO. FR with a main incoming breaker device gives
            // Switch, and FR with no device falls back to the lambda's RotarySwitch. A type
            // already set, such as External, is kept.
            Assert.Equal(MainIncomingDeviceType.ResidualCurrentCircuitBreaker, Initialize("DE", MainIncomingDeviceType.Undefined));
            Assert.Equal(MainIncomingDeviceType.Switch, Initialize("FR", MainIncomingDeviceType.Undefined, new Product { IsMainIncomingBreaker = true }));
            Assert.Equal(MainIncomingDeviceType.RotarySwitch, Initialize("FR", MainIncomingDeviceType.Undefined));
            Assert.Equal(MainIncomingDeviceType.External, Initialize("DE", MainIncomingDeviceType.External));
        }
    }
}
