/*
 * SQLite async connection that passes its path to the base, with tick-based DateTime storage on by
 * default.
 */
using SQLite;

namespace DataLayer.Storage.Infrastructure
{
    public class RenroFenDatabaseConnection : SQLiteAsyncConnection
    {
        public RenroFenDatabaseConnection(string databasePath, bool storeDateTimeAsTicks = true)
            : base(databasePath, storeDateTimeAsTicks)
        {
        }
    }
}
