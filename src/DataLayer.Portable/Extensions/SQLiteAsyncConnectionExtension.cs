/*
 * Lets callers run sqlite-net queries with named @parameters instead of positional ones.
 * GetRevisedQuery finds each @name token and looks up its value in the dictionary, in order of
 * appearance. It then rewrites every token to ?. QueryWithNamesAsync runs the rewritten query on a
 * task under the connection's lock and checks the cancellation token before and after locking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Text.RegularExpressions;
using SQLite;

namespace DataLayer.Portable.Extensions
{
	public static class SQLiteAsyncConnectionExtension
	{
        private const string ConstantPattern = @"@[A-z0-9]*";

        public static async Task<List<T>> QueryWithNamesAsync<T>(this SQLiteAsyncConnection conn, string query, Dictionary<string, object> parameters, CancellationToken cancellationToken = default(CancellationToken)) where T : class, new()
        {
            if (query == null)
            {
                throw new ArgumentNullException("sql");
            }
            if (parameters == null)
            {
                throw new ArgumentNullException("args");
            }
            // A token with no dictionary entry throws KeyNotFoundException here, before any
            // database work starts.
            Tuple<string, object[]> revised = SQLiteAsyncConnectionExtension.GetRevisedQuery(query, parameters);
            // Passing the token to StartNew lets a cancellation that happens before the task
            // starts skip the work entirely.
            return await Task.Factory.StartNew(() =>
            {   
                cancellationToken.ThrowIfCancellationRequested();
                SQLiteConnectionWithLock connectionWithLock = conn.GetConnection();
                List<T> result = null;
                // The lock serializes use of the shared underlying connection, so the query must
                // run inside it.
                using (connectionWithLock.Lock())
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    result = connectionWithLock.Query<T>(revised.Item1, revised.Item2);
                }
                cancellationToken.ThrowIfCancellationRequested();
                return result;    
            }, cancellationToken);
        }

        private static Tuple<string, object[]> GetRevisedQuery(string query, Dictionary<string, object> parameters)
        {
            Regex regex = new Regex(SQLiteAsyncConnectionExtension.ConstantPattern); //"@[A-z0-9]*"
            List<object> result = new List<object>();
            var matches = regex.Matches(query);
            foreach (Match match in matches)
            {
                string text = match.Value;
                // A name used twice adds its value twice, matching the two ? it becomes: "a=@x OR
                // b=@x" with @x = 5 gives "a=? OR b=?" and [5, 5]. Lookup follows the dictionary's
                // own key comparer.
                result.Add(parameters[text]);
            }
            return Tuple.Create<string, object[]>(regex.Replace(query, "?"), result.ToArray());
        }
    }
}
