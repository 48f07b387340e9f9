/*
 * Tests several catalog and settings repositories against SQLite files and option files kept in a
 * temporary TestStorage. Each database test creates its tables and rows by hand, initializes the
 * repository with the open connection, queries it, and closes the connection before the storage
 * folder is deleted. The last two tests check options written to a file and read back, and how
 * culture strings are completed and then split into a language part and a data package part.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using DataLayer.Storage;
using DataLayer.Storage.Catalog;
using DataLayer.Storage.Infrastructure;
using DataLayer.Storage.Installation;
using DataLayer.Valvovan.Catalog;
using DataLayer.Valvovan.Repository;
using DataLayer.Valvovan.Repository.Implementation;
using SQLite;
using Xunit;

namespace RenroFen.Tests.DataLayer
{
    public class CatalogRepositoryTests
    {
        [Fact]
        public async Task ExternalProgramsAreFilteredByPlatformInTheirOrder()
        {
            using var storage = new TestStorage();
            var connection = new SQLiteAsyncConnection(storage.PathOf("data.db"), true);
            await connection.CreateTableAsync<ExternalProgram>();
            // Each program has a distinct Order, in the reverse of insertion order, so the
            // assertions can check sorting.
            await connection.InsertAllAsync(new[]
            {
                new ExternalProgram { Title = "site", Type = ExternalProgramType.Web, Order = 3 },
                new ExternalProgram { Title = "android", Type = ExternalProgramType.Droid, Order = 2 },
                new ExternalProgram { Title = "ios", Type = ExternalProgramType.Touch, Order = 1 },
                new ExternalProgram { Title = "group", Type = ExternalProgramType.SocialMedia, Order = 0 },
            });
            var repository = new ExternalProgramRepository();
            await ((ISqliteRepository)repository).InitializeAsync(connection);

            // A platform gets its own programs plus the Web ones, ordered by Order ascending:
            // Touch gives ios (1) and then site (3), and Droid gives android (2) and then site
            // (3). The social media entry appears in neither list.
            Assert.Equal(new[] { "ios", "site" }, (await repository.GetFilteredProgramsAsync(ApplicationPlatform.Touch)).Select(p => p.Title));
            Assert.Equal(new[] { "android", "site" }, (await repository.GetFilteredProgramsAsync(ApplicationPlatform.Droid)).Select(p => p.Title));
            // Social media entries are returned by a query of their own, here exactly the one
            // "group" row.
            Assert.Equal("group", (await repository.GetFilteredSocialMediaGroupsAsync()).Single().Title);
            await connection.CloseAsync();
        }

        [Fact]
        public async Task ValvovanProductIsFoundByReferenceUnlessItsCategoryIsHidden()
        {
            using var storage = new TestStorage();
            var connection = new SQLiteAsyncConnection(storage.PathOf("valvovan.db"), true);
            await connection.CreateTableAsync<ValvovanProduct>();
            // The two products differ only in reference and category; the second one must not be
            // found.
            await connection.InsertAllAsync(new[]
            {
                new ValvovanProduct { Id = 1, Reference = "MW110", CategoryId = 5 },
                new ValvovanProduct { Id = 2, Reference = "MW999", CategoryId = 9999999 },
            });
            // Both description tables are created with raw SQL as (ProductId, Language, Value);
            // each product gets a Language 1 row whose value is the table name plus the Id, so
            // product 1 has "ProductDescriptions1".
            foreach (var table in new[] { "ProductDescriptions", "ProductShortDescriptions" })
            {
                await connection.ExecuteAsync($"CREATE TABLE {table} (ProductId integer, Language integer, Value text)");
                for (var id = 1; id <= 2; id++)
                    await connection.ExecuteAsync($"INSERT INTO {table} VALUES (?, 1, ?)", id, table + id);
            }
            var repository = new ValvovanProductRepository();
            ((ISetupValvovanRepository)repository).SetupRepository(false);
            await repository.InitializeAsync(connection);

            var product = await repository.FindByReferenceAsync("MW110");
            // The product found by reference carries both texts joined from the description tables
            // for Id 1.
            Assert.Equal(("ProductDescriptions1", "ProductShortDescriptions1"), (product.Description, product.ShortDescription));
            Assert.Null(await repository.FindByReferenceAsync("MW999"));
            await connection.CloseAsync();
        }

        [Fact]
        public async Task AGroupOfTwoRepresentationsGetsTheVignetteOfThatPair()
        {
            using var storage = new TestStorage();
            var connection = new SQLiteAsyncConnection(storage.PathOf("catalog.db"), true);
            await connection.CreateTableAsync<Vignette>();
            await connection.InsertAllAsync(new[] { new Vignette { Id = 1, Name = "rcd2" }, new Vignette { Id = 2, Name = "rcbo" } });
            await connection.ExecuteAsync("CREATE TABLE RepresentationGroup (IdRepresentationGroup integer)");
            await connection.ExecuteAsync("CREATE TABLE RepresentationGroupRepresentation (IdRepresentationGroup integer, IdRepresentation integer, RepresentationQuantity integer)");
            await connection.ExecuteAsync("CREATE TABLE RepresentationGroupVignette (IdRepresentationGroup integer, IdVignette integer)");
            await connection.ExecuteAsync("INSERT INTO RepresentationGroup VALUES (1), (2)");
            // Group 1 holds representation 11 alone, and group 2 holds 11 and 12, each with
            // quantity 1.
            await connection.ExecuteAsync("INSERT INTO RepresentationGroupRepresentation VALUES (1, 11, 1), (2, 11, 1), (2, 12, 1)");
            await connection.ExecuteAsync("INSERT INTO RepresentationGroupVignette VALUES (1, 1), (2, 2)");
            var repository = new VignetteRepository();
            await repository.InitializeAsync(connection);

            // The rail group's products have representations 11 and 12, which match group 2
            // exactly; representation 11 alone also belongs to group 1, but the pair gets group
            // 2's vignette "rcbo".
            var group = new RailProductGroup { RailProducts = new List<IRailProduct> { new RailProduct { Product = new Product { IdRepresentation = 11 } }, new RailProduct { Product = new Product { IdRepresentation = 12 } } } };
            Assert.Equal("rcbo", (await repository.FindVignetteAsync(group)).Name);
            await connection.CloseAsync();
        }

        [Fact]
        public async Task OptionsAreWrittenToTheFileAndReadBackWithTheirDefaults()
        {
            using var storage = new TestStorage();
            var options = new OptionRepository(storage);
            // On an empty storage, InitializeAsync returns false and the default logo type is in
            // effect.
            Assert.False(await options.InitializeAsync());
            Assert.Equal(LabelingLogoType.BrarorenLogo, options.LabelingLogoType);
            options.LabelingLogoType = LabelingLogoType.None;
            options.CableType = CableType.Size25;
            // SaveOptions is called synchronously, so the file exists before the second instance
            // reads it.
            options.SaveOptions();

            var reread = new OptionRepository(storage);
            // The second instance finds the file, returns true, and reads back both values that
            // were changed.
            Assert.True(await reread.InitializeAsync());
            Assert.Equal((LabelingLogoType.None, CableType.Size25), (reread.LabelingLogoType, reread.CableType));
        }

        [Fact]
        public void CultureIsCompletedFromTheTableAndReducedPerUse()
        {
            // A bare language is completed, for example "en" becomes "en-GB"; a bare region "SE"
            // becomes "sv-SE"; an empty language with region "PL" becomes "pl-PL".
            Assert.Equal("en-GB", ApplicationCultureInfo.Create("en").Culture);
            Assert.Equal("sv-SE", ApplicationCultureInfo.Create("SE").Culture);
            Assert.Equal("pl-PL", ApplicationCultureInfo.Create("", "PL").Culture);
            var swiss = ApplicationCultureInfo.Create("fr-CH");
            // A full culture such as "fr-CH" is used whole for both the language and the data
            // package, while Create("de", "DE") splits into language "de" and data package "DE".
            Assert.Equal(("fr-CH", "fr-CH"), (swiss.LanguageCulture, swiss.DataPackageCulture));
            var german = ApplicationCultureInfo.Create("de", "DE");
            Assert.Equal(("de", "DE"), (german.LanguageCulture, german.DataPackageCulture));
            // A language missing from the table gives null rather than a default culture.
            Assert.Null(ApplicationCultureInfo.GetCultureInfoForLanguage("xx"));
        }
    }
}
