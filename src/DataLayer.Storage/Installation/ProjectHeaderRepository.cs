/*
 * Keeps project headers in an in-memory list that mirrors a SQLite table. InitializeAsync must run
 * first: it stores the connection, creates the table and loads every row into the list. All find
 * and get methods then read only that list and never query the database. Saves and deletes change
 * both the list and the table.
 */
using DataLayer.Portable;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using DataLayer.Storage.Infrastructure;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DataLayer.Storage.Installation
{
    public class ProjectHeaderRepository : IProjectHeaderRepository, ISqliteRepository
    {
        private SQLiteAsyncConnection _connection;
        private ILogger _logger;

        /// <summary>
        /// Private row type mapped to the ProjectHeader table. CreateNewAsync hands these out, so
        /// callers see only IProjectHeader, and a new instance starts with IsOwner set to true.
        /// </summary>
        [Table("ProjectHeader")]
        private class ProjectHeader : IProjectHeader
        {
            [PrimaryKey, AutoIncrement]
            public int Id { get; set; }

            public DateTime ModificationDate { get; set; }

            public string DataTwoLetterISOLanguageName { get; set; }
            public string DataTwoLetterISOCountryCode { get; set; }

            [Ignore]
            [JsonIgnore]
            public ApplicationCultureInfo DataCultureInfo
            {
                get => ApplicationCultureInfo.Create(DataTwoLetterISOLanguageName, DataTwoLetterISOCountryCode);
                set
                {
                }
            }
            public int CloudVersion { get; set; }

            public Guid Guid { get; set; }

            public CloudStatusType CloudStatus { get; set; }

            public string Name { get; set; }
            public Guid GuidOwner { get; set; }
            public string OwnerEmail { get; set; }
            public int ContributorCount { get; set; }
            public bool IsOwner { get; set; } = true;
        }

        public ProjectHeaderRepository(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Cache of headers. InitializeAsync replaces it with the table's rows, a first save adds
        /// to it, and a delete removes from it.
        /// </summary>
        private List<IProjectHeader> _projectHeaders = new List<IProjectHeader>();

        public Task<IProjectHeader> CreateNewAsync()
        {
            return Task.FromResult((IProjectHeader)new ProjectHeader());
        }

        /// <summary>
        /// The item is removed from the list before the database call, so if that call throws, the
        /// item is still gone from the list; the error is logged and false is returned.
        /// </summary>
        public async Task<bool> DeleteAsync(IProjectHeader item)
        {
            try
            {
                _projectHeaders.Remove(item);
                await _connection.DeleteAsync(item);
            }
            catch (Exception ex)
            {
                _logger.AddError(ex, $"header deletion failed");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Whether the list already holds this object decides between update and insert. A header
        /// not yet in the list is added first, then inserted, and sqlite-net fills its
        /// auto-increment Id. Errors are logged and then rethrown rather than returned as false.
        /// </summary>
        public async Task<bool> SaveProjectHeaderAsync(IProjectHeader projectHeader)
        {
            try
            {
                if (_projectHeaders.Contains(projectHeader))
                    await _connection.UpdateAsync(projectHeader);
                else
                {
                    _projectHeaders.Add(projectHeader);
                    await _connection.InsertAsync(projectHeader);
                }
            }
            catch (Exception ex)
            {
                _logger.AddError(ex, $"saving header failed");
                throw ex;
            }

            return true;
        }

        /// <summary>
        /// Returns null when no cached header has this id.
        /// </summary>
        public Task<IProjectHeader> FindByIdAsync(int id)
        {
            return Task.FromResult(_projectHeaders.Where(projectHeader => projectHeader.Id == id).FirstOrDefault());
        }

        /// <summary>
        /// Returns null when no cached header has this Guid.
        /// </summary>
        public Task<IProjectHeader> FindProjectHeaderByGuidAsync(Guid guid)
        {
            return Task.FromResult(_projectHeaders.Where(projectHeader => projectHeader.Guid == guid).FirstOrDefault());
        }

        /// <summary>
        /// Returns the cached list itself rather than a copy, so later saves and deletes show
        /// through it.
        /// </summary>
        public Task<IEnumerable<IProjectHeader>> GetAllAsync()
        {
            return Task.FromResult((IEnumerable<IProjectHeader>)_projectHeaders);
        }

        /// <summary>
        /// Keeps only the headers whose culture equals the given one, newest modification first,
        /// copied into a new list.
        /// </summary>
        public Task<IEnumerable<IProjectHeader>> GetAllProjectHeadersAsync(ApplicationCultureInfo dataCultureInfo)
        {
            return Task.FromResult((IEnumerable<IProjectHeader>)_projectHeaders
                .Where(projectHeader => projectHeader.DataCultureInfo.Equals(dataCultureInfo))
                .OrderByDescending(projectHeader => projectHeader.ModificationDate)
                .ToList());
        }

        /// <summary>
        /// Call this before saving or deleting, since those use _connection. If this fails, the
        /// error is only logged and the list keeps its earlier contents.
        /// </summary>
        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            try
            {
                _connection = connection;

                await _connection.CreateTableAsync<ProjectHeader>();
                List<ProjectHeader> projectHeaders = await _connection.Table<ProjectHeader>().ToListAsync();
                _projectHeaders = projectHeaders.Cast<IProjectHeader>().ToList();
            }
            catch (Exception ex)
            {
                _logger.AddError(ex, $"repository initialization failed");
            }
        }
    }
}
