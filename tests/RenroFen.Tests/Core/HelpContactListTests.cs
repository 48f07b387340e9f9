/*
 * Builds a catalog database with two support nodes, only the first of which has a contact, and
 * gives the real node and contact repositories to the help contact list view model. The view model
 * is prepared with both nodes and then initialized, so Prepare has to run before Initialize. The
 * single expected row shows that the node without contacts adds no row and does not drop the
 * contact of the other node.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Storage.Catalog;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Parameters;
using RenroFen.Services;
using RenroFen.Tests.DataLayer;
using RenroFen.Tests.Droid;
using RenroFen.ViewModels.Help;
using RenroFen.ViewModels.Items;
using SQLite;
using Xunit;

namespace RenroFen.Tests.Core
{
    /// <summary>
    /// Tests sharing the "Mvx" collection name run one after another in xUnit, not in parallel,
    /// because they all use the same static Mvx container.
    /// </summary>
    [Collection("Mvx")]
    public class HelpContactListTests
    {
        [Fact]
        public async Task ANodeWithoutContactsKeepsTheContactsOfTheOtherNodes()
        {
            using var storage = new TestStorage();
            var connection = new SQLiteAsyncConnection(storage.PathOf("catalog.db"), true);
            await connection.CreateTableAsync<SupportNode>();
            await connection.CreateTableAsync<SupportContact>();
            await connection.InsertAllAsync(new[] { new SupportNode { Id = 1, Name = "Sales" }, new SupportNode { Id = 2, Name = "Returns" } });
            await connection.InsertAsync(new SupportContact { Id = 7, IdSupportNode = 1, Label = "Sales desk" });
            var nodes = new SupportNodeRepository();
            var contacts = new SupportContactRepository();
            // The repositories are initialized only after the tables and rows exist, on the same
            // open connection.
            await nodes.InitializeAsync(connection);
            await contacts.InitializeAsync(connection);
            var viewModel = new HelpContactListViewModel(Fake.Of<IMvxLogProvider>(), Fake.Of<IMvxNavigationService>(), null, Fake.Of<IAnalyticsService>(), contacts, nodes);

            viewModel.Prepare(new HelpSupportListParameter { Nodes = new ObservableCollection<SupportNodeItemViewModel>
                { new SupportNodeItemViewModel { Id = 1, Name = "Sales" }, new SupportNodeItemViewModel { Id = 2, Name = "Returns" } } });
            await viewModel.Initialize();

            // The row takes its Id from the contact (7) but its Name from the contact's node
            // ("Sales"), not from the contact's label "Sales desk".
            var row = Assert.IsType<SupportContactItemViewModel>(Assert.Single(viewModel.SupportItems));
            Assert.Equal((7, "Sales"), (row.Id, row.Name));
            // The connection is closed before the storage is disposed; if deleting the folder
            // fails with IOException, Dispose ignores it and the folder stays behind.
            await connection.CloseAsync();
        }
    }
}
