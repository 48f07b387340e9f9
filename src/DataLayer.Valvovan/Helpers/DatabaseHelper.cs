/*
 * Wraps one SQLite connection with schema helpers that inspect and change tables: checking tables
 * and columns, adding and dropping them, and clearing or replacing rows. Table and column names
 * are placed into the SQL text through FormatWith or concatenation. Values, such as the name in
 * TableExistsAsync, are passed as parameters. Each method is a single awaited call or a short
 * sequence of them, and nothing is shared between calls except the connection.
 */
namespace DataLayer.Valvovan.Helpers
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using DataLayer.Valvovan.Repository.Implementation;

    using SQLite;

    using DataLayer.Portable.Infrastructure;

    public class DatabaseHelper
    {
        private readonly SQLiteAsyncConnection _asyncConnection;
        private const string ConstantTableInfo = "PRAGMA table_info('{0}')";

        internal DatabaseHelper(SQLiteAsyncConnection connection)
        {
            _asyncConnection = connection;
        }

        public SQLiteAsyncConnection Connection => _asyncConnection;

        public Task<int> ExecAsync(string sql, params object[] args)
        {
            return _asyncConnection.ExecuteAsync(sql, args);
        }

        public Task DropTableAsync(string tableName)
        {
            return _asyncConnection.ExecuteAsync("drop table if exists [{0}]".FormatWith(tableName));
        }

        /// <summary>
        /// Column names match without regard to case, and passing no column names returns true.
        /// Example: for a table with columns Id and Name, asking for "name" gives true.
        /// </summary>
        public async Task<bool> HasColumnsAsync(string tableName, params string[] columnNames)
        {
            var allColumns = await _asyncConnection.QueryAsync<TableInfo>(ConstantTableInfo.FormatWith(tableName)).ConfigureAwait(false);

            return columnNames.All(col => allColumns.Any(info => info.name.ToLower() == col.ToLower()));
        }

        public Task AddColumnAsync(string tableName, string columnName, string type, string defaultValue = null)
        {
            var sql = "ALTER TABLE {0} ADD COLUMN {1} {2}".FormatWith(tableName, columnName, type);
            // A default value is wrapped in single quotes with inner quotes doubled, so it's
            // becomes 'it''s'.
            if (defaultValue != null)
            {
                sql += " DEFAULT '{0}'".FormatWith(defaultValue.Replace("'", "''"));
            }

            return this._asyncConnection.ExecuteAsync(sql);
        }

        public async Task AddColumnIfNotExistsAsync(string tableName, string columnName, string type)
        {
            // Checking first means a column that already exists causes no ALTER TABLE and no
            // error.
            if (await HasColumnsAsync(tableName, columnName).ConfigureAwait(false))
            {
                return;
            }

            await AddColumnAsync(tableName, columnName, type, null).ConfigureAwait(false);
        }

        /// <summary>
        /// For each item, the row with the same primary key is deleted and the item is inserted
        /// again, one item at a time with no enclosing transaction.
        /// </summary>
        public async Task ReplaceExistingAsync<TModel>(IEnumerable<TModel> items)
        {
            foreach (var item in items)
            {
                await this.Connection.DeleteAsync(item).ConfigureAwait(false);
                await this.Connection.InsertAsync(item).ConfigureAwait(false);
            }
        }

        public Task<int> DeleteAllAsync(string tableName)
        {
            return this._asyncConnection.ExecuteAsync("delete from " + tableName + " where 1 = 1");
        }

        public async Task<bool> TableExistsAsync(string tableName)
        {
            // True only when exactly one table with that name is found in sqlite_master.
            return await this._asyncConnection.ExecuteScalarAsync<int>("SELECT count(*) FROM sqlite_master WHERE type='table' AND name=?", tableName).ConfigureAwait(false) == 1;
        }
    }
}
