/*
 * Keeps every LabelingTemplate row in memory once InitializeAsync has read the table from a SQLite
 * connection, and answers all lookups from that list with LINQ. The async methods do no I/O: they
 * compute the result at once and wrap it in a completed task. Until InitializeAsync has run,
 * lookups return null or an empty sequence.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    public class LabelingTemplateRepository : ISqliteRepository<ILabelingTemplate>, ILabelingTemplateRepository
    {
        public Task<ILabelingTemplate> FindByIdAsync(int id)
        {
            var result = _templates.Where(template => template.Id == id).FirstOrDefault();

            return Task.FromResult(result as ILabelingTemplate);
        }

        public Task<ILabelingTemplate> FindByTypeAndWidthAndHeightAsync(LabelingTemplateType labelingTemplateType,
            decimal width, decimal height)
        {
            // The width argument is compared with NumberModule, and height with Height. When
            // several templates match, the first in load order is returned; when none match, the
            // result is null.
            var result = _templates.Where(template =>
                    template.Type == labelingTemplateType && template.NumberModule == width &&
                    template.Height == height)
                .FirstOrDefault();

            return Task.FromResult(result as ILabelingTemplate);
        }

        public IEnumerable<ILabelingTemplate> GetLabelingTemplatesByType(LabelingTemplateType labelingTemplateType)
        {
            // Returns a deferred query over the list held when this is called. The query filters
            // again on each enumeration, but it does not see a list loaded later by
            // InitializeAsync.
            return _templates.Where(template => template.Type == labelingTemplateType);
        }

        public Task<IEnumerable<ILabelingTemplate>> GetAllAsync()
        {
            return Task.FromResult(_templates as IEnumerable<ILabelingTemplate>);
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            // Replaces the whole cache rather than merging into it, so calling this again reloads
            // from scratch.
            _templates = await connection.Table<LabelingTemplate>().ToListAsync();
        }

        private List<LabelingTemplate> _templates = new List<LabelingTemplate>();
    }
}
