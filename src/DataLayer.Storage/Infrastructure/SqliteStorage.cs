/*
 * Compile-time file names for the four SQLite databases: product catalog, e-catalog, application
 * data and device data, shared across the storage layer.
 */
using SQLite;

namespace DataLayer.Storage.Infrastructure
{
    public static class SqliteStorage
    {

        public const string ConstantSqliteCatalogDatabaseFilename = "ProductCatalog.db";

        public const string ConstantSqliteECatalogDatabaseFilename = "valvovan-data.db";

        public const string ConstantSqliteApplicationDatabaseFilename = "RenroFen.db";

        public const string ConstantSqliteDeviceDatabaseFilename = "DeviceData.db";

    }
}
