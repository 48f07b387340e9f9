/*
 * Serves external programs from memory and filters them by platform or by social media type.
 * InitializeAsync must run first. Until then the list is empty, and every query returns nothing or
 * null.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Storage.Infrastructure;

namespace DataLayer.Storage.Catalog
{
    public class ExternalProgramRepository : IExternalProgramRepository, ISqliteRepository
    {
        /// <summary>
        /// Replaced wholesale on each InitializeAsync by a list already sorted by Order in the
        /// query.
        /// </summary>
        private IEnumerable<IExternalProgram> _programs = new List<IExternalProgram>();

        public Task<IEnumerable<IExternalProgram>> GetAllAsync()
        {
            return Task.FromResult<IEnumerable<IExternalProgram>>(_programs);
        }

        public Task<IExternalProgram> FindByIdAsync(int id)
        {
            // Matches on IdExternalProgram and returns null when no program has that id.
            return Task.FromResult(_programs.FirstOrDefault(program => program.IdExternalProgram == id));
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            // Sorting happens here, once, so every filtered result below keeps ascending Order
            // without sorting again.
            _programs = await connection.Table<ExternalProgram>().OrderBy(program => program.Order).ToListAsync();
        }

        /// <summary>
        /// Social media groups are always excluded here; Touch also drops Droid links, and every
        /// other platform value drops Touch links.
        /// </summary>
        public async Task<IEnumerable<IExternalProgram>> GetFilteredProgramsAsync(ApplicationPlatform applicationPlatform)
        {
            var programs = await GetAllAsync();

            // Any platform that is not Touch takes the Droid branch.
            return (applicationPlatform == ApplicationPlatform.Touch) ?
                programs.Where(program => program.Type != ExternalProgramType.Droid && program.Type != ExternalProgramType.SocialMedia) :
                programs.Where(program => program.Type != ExternalProgramType.Touch && program.Type != ExternalProgramType.SocialMedia);
        }

        public async Task<IEnumerable<IExternalProgram>> GetFilteredSocialMediaGroupsAsync()
        {
            var programs = await GetAllAsync();

            // The exact complement of the social media exclusion in GetFilteredProgramsAsync, in
            // the same Order sequence.
            return programs.Where(program => program.Type == ExternalProgramType.SocialMedia);
        }
    }
}
