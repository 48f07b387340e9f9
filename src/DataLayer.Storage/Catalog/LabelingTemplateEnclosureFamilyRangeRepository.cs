/*
 * Holds the links between labeling templates and enclosure family ranges, loaded once by
 * InitializeAsync, and answers whether a range offers a given labeling type. Until the load runs,
 * the list is empty, so every check returns false and lookups return null. The check also needs
 * the injected labeling template repository, which is queried at call time, not at load time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Infrastructure;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    public class LabelingTemplateEnclosureFamilyRangeRepository : ILabelingTemplateEnclosureFamilyRangeRepository, ISqliteRepository
    {
        private readonly ILabelingTemplateRepository _labelingTemplateRepository;

        /// <summary>
        /// Starts empty and is replaced on each load. GetAllAsync hands out the list itself, not a
        /// copy.
        /// </summary>
        private List<LabelingTemplateEnclosureFamilyRange> _labelingTemplateEnclosureFamilyRanges = new List<LabelingTemplateEnclosureFamilyRange>();

        public LabelingTemplateEnclosureFamilyRangeRepository(ILabelingTemplateRepository labelingTemplateRepository)
        {
            _labelingTemplateRepository = labelingTemplateRepository;
        }

        public Task<ILabelingTemplateEnclosureFamilyRange> FindByIdAsync(int id)
        {
            return Task.FromResult<ILabelingTemplateEnclosureFamilyRange>(
                _labelingTemplateEnclosureFamilyRanges.FirstOrDefault(
                    labelingTemplateEnclosureFamilyRange => labelingTemplateEnclosureFamilyRange.Id == id));
        }

        public Task<IEnumerable<ILabelingTemplateEnclosureFamilyRange>> GetAllAsync()
        {
            return Task.FromResult<IEnumerable<ILabelingTemplateEnclosureFamilyRange>>(_labelingTemplateEnclosureFamilyRanges);
        }

        /// <summary>
        /// Only the first template that GetLabelingTemplatesByType returns for the type counts, not
        /// every template of that type. Example: templates 7 and 9 both have the type and 7 is
        /// returned first. A range linked only to template 9 then gives false. The result is also
        /// false when no template of the type exists or when the range has no link rows.
        /// </summary>
        public bool DoesFamilyRangeHaveLabelingType(int idEnclosureFamilyRange, LabelingTemplateType labelingTemplateType)
        {
            var labelingTemplateEnclosureFamilyRangesEnclosureFamilyRange = _labelingTemplateEnclosureFamilyRanges.Where(
               labelingTemplateEnclosureFamilyRange => labelingTemplateEnclosureFamilyRange.IdEnclosureFamilyRange == idEnclosureFamilyRange);
            var defaultLabelingTemplate = _labelingTemplateRepository.GetLabelingTemplatesByType(labelingTemplateType).FirstOrDefault();

            // The null check comes first, so the Any filter never dereferences a missing template.
            // The lazy Where above only runs inside Any.
            return defaultLabelingTemplate != null && labelingTemplateEnclosureFamilyRangesEnclosureFamilyRange.Any(
               labelingTemplateEnclosureFamilyRange => labelingTemplateEnclosureFamilyRange.IdLabelingTemplate == defaultLabelingTemplate.Id);
        }

        public async Task InitializeAsync(SQLiteAsyncConnection connection)
        {
            _labelingTemplateEnclosureFamilyRanges = await connection.Table<LabelingTemplateEnclosureFamilyRange>().ToListAsync();
        }
    }
}
