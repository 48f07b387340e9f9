/*
 * Reads enclosure family ranges from a repository and turns them into models that list the
 * possible rail and module counts. It then picks or adjusts the enclosure stored on a distribution
 * board and saves the current project after each change. Dependencies are resolved lazily on first
 * use. Repository reads block synchronously on GetAllAsync, and each lookup re-reads the full
 * range list through GetEnclosureRanges.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Preferences;
using RenroFen.Models.Labeling;
using RenroFen.Extensions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace RenroFen.Services.Implementation.Labeling
{
    /// <summary>The labeling enclosure service.</summary>
    public class LabelingEnclosureService : ILabelingEnclosureService
    {
        private readonly Lazy<ICurrentProjectService> _lazyCurrentProjectService;

        private readonly Lazy<IProjectStateService> _lazyProjectStateService;

        private readonly Lazy<IEnclosureFamilyRangeRepository> _lazyEnclosureFamilyRangeRepository;

        private readonly Lazy<IProjectService> _lazyProjectService;

        /// <summary>
        /// Each Lazy resolves its service only when its Value is first read, not when this service
        /// is constructed.
        /// </summary>
        public LabelingEnclosureService()
        {
            _lazyEnclosureFamilyRangeRepository = this.CreateALazyFor<IEnclosureFamilyRangeRepository>();

            _lazyProjectService = this.CreateALazyFor<IProjectService>();

            _lazyCurrentProjectService = this.CreateALazyFor<ICurrentProjectService>();

            _lazyProjectStateService = this.CreateALazyFor<IProjectStateService>();
        }

        public IEnumerable<EnclosureRangeItemModel> GetEnclosureRanges()
        {
            // Ranges are ordered by Order. The rail counts run from 1 up to
            // DistributionBoardMaximumRailCount. The module counts are the ';'-separated list
            // sorted ascending, or just 1 when the list is blank. For example, a maximum of 3 and
            // a list of "24;12;18" give rails 1,2,3 and modules 12,18,24.
            return _lazyEnclosureFamilyRangeRepository.Value.GetAllAsync().ConfigureAwait(false).GetAwaiter().GetResult().OrderBy(item => item.Order).Select(item => new EnclosureRangeItemModel
            {
                Id = item.Id,
                Name = item.Label,
                PossibleRailsCount = Enumerable.Range(1, item.DistributionBoardMaximumRailCount),
                PossibleModulsCount = item.ModulePerRailCountList.IsNullOrWhiteSpace() ? Enumerable.Range(1, 1) : item.ModulePerRailCountList.SplitAndIntParse(';').OrderBy(modules => modules)
            });
        }

        public LabelingEnclosureModel GetDefaultEnclosureModel()
        {
            // A range flagged IsDefault must exist; without one, defaultEnclosure is null and the
            // next statement dereferences it.
            IEnclosureFamilyRange defaultEnclosure = _lazyEnclosureFamilyRangeRepository.Value.GetAllAsync().ConfigureAwait(false).GetAwaiter().GetResult().FirstOrDefault(item => item.IsDefault);
            return new LabelingEnclosureModel
            {
                IdEnclosureFamilyRange = defaultEnclosure.Id,
                RailCount = 1,
                ModuleCount = defaultEnclosure.ModulePerRailCountList.IsNullOrWhiteSpace() ? 1 : defaultEnclosure.ModulePerRailCountList.SplitAndIntParse(';').FirstOrDefault()
            };
        }

        public async Task SetEnclosureAsync(ProjectDistributionBoardNode distributionBoardNode, LabelingEnclosureModel enclosureModel)
        {
            // This only stops an attached debugger when the node is null; a null node must still
            // not be passed, since it is dereferenced next.
            if (Debugger.IsAttached && distributionBoardNode == null)
            {
                Debugger.Break();
            }

            distributionBoardNode.LabelingEnclosureModel = enclosureModel;

            // The whole project held by the project state service is saved, not just this node.
            await _lazyProjectService.Value.SaveProjectAsync(_lazyProjectStateService.Value.Project).ConfigureAwait(false);
        }

        public string GetEnclosureRangeName(LabelingEnclosureModel labelingEnclosureModel)
        {
            return labelingEnclosureModel == null ? null : GetEnclosureRange(labelingEnclosureModel.IdEnclosureFamilyRange).Name;
        }

        public int GetMaximumRailCount(LabelingEnclosureModel labelingEnclosureModel)
        {
            // The range id must exist, because First throws when nothing matches; the maximum
            // equals that range's DistributionBoardMaximumRailCount.
            return labelingEnclosureModel == null ? 0 : GetEnclosureRanges().First(item => item.Id == labelingEnclosureModel.IdEnclosureFamilyRange).PossibleRailsCount.Max();
        }

        public int GetMaximumModuleCount(LabelingEnclosureModel labelingEnclosureModel)
        {
            return labelingEnclosureModel == null ? 0 : GetEnclosureRanges().First(item => item.Id == labelingEnclosureModel.IdEnclosureFamilyRange).PossibleModulsCount.Max();
        }

        public async Task<bool> SetEnclosureWithBiggerRailCountAsync(LabelingEnclosureModel labelingEnclosureModel, int minimumRailCount)
        {
            if (labelingEnclosureModel != null)
            {
                EnclosureRangeItemModel enclosureRange = GetEnclosureRange(labelingEnclosureModel.IdEnclosureFamilyRange);
                // This picks the smallest possible count at or above the minimum. When none fits,
                // FirstOrDefault gives 0, which the Contains check rejects because counts start at
                // 1. For example, with rails 1..4, a minimum of 3 gives 3, while a minimum of 5
                // gives 0, so the method returns false and nothing is saved.
                int correspondingCount = enclosureRange.PossibleRailsCount.OrderBy(item => item).FirstOrDefault(item => item >= minimumRailCount);
                if (enclosureRange.PossibleRailsCount.Contains(correspondingCount))
                {
                    labelingEnclosureModel.RailCount = correspondingCount;

                    await _lazyProjectService.Value.SaveProjectAsync(_lazyProjectStateService.Value.Project).ConfigureAwait(false);

                    return true;
                }
            }

            return false;
        }

        public async Task<bool> SetEnclosureWithBiggerModuleCountAsync(LabelingEnclosureModel labelingEnclosureModel, decimal productsWidthInModules)
        {
            if (labelingEnclosureModel != null)
            {
                EnclosureRangeItemModel enclosureRange = GetEnclosureRange(labelingEnclosureModel.IdEnclosureFamilyRange);
                // The comparison is against a decimal width. For example, with modules 12,18,24, a
                // width of 13.5 picks 18, while a width of 30 gives 0 and returns false.
                int correspondingCount = enclosureRange.PossibleModulsCount.OrderBy(item => item).FirstOrDefault(item => item >= productsWidthInModules);
                if (enclosureRange.PossibleModulsCount.Contains(correspondingCount))
                {
                    labelingEnclosureModel.ModuleCount = correspondingCount;

                    await _lazyProjectService.Value.SaveProjectAsync(_lazyProjectStateService.Value.Project).ConfigureAwait(false);

                    return true;
                }
            }

            return false;
        }

        public LabelingEnclosureModel GetEnclosureWithFamilyRangeWithBiggerRailCount(LabelingEnclosureModel labelingEnclosureModel)
        {
            // This takes the first range in Order whose largest module count covers the current
            // one and whose largest rail count exceeds the current one; the current range itself
            // can match. The argument must not be null.
            EnclosureRangeItemModel enclosureRangeItem = GetEnclosureRanges().FirstOrDefault(item => item.PossibleModulsCount.Max() >= labelingEnclosureModel.ModuleCount && item.PossibleRailsCount.Max() > labelingEnclosureModel.RailCount);
            return enclosureRangeItem == null ? null : new LabelingEnclosureModel
            {
                IdEnclosureFamilyRange = enclosureRangeItem.Id,
                ModuleCount = enclosureRangeItem.PossibleModulsCount.Where(item => item >= labelingEnclosureModel.ModuleCount).OrderBy(item => item).First(),
                RailCount = enclosureRangeItem.PossibleRailsCount.Where(item => item >= labelingEnclosureModel.RailCount).OrderBy(item => item).First()
            };
        }

        private EnclosureRangeItemModel GetEnclosureRange(int enclosureRangeId)
        {
            // The result is null when no range has this id, and GetEnclosureRangeName reads Name
            // from it without checking.
            return GetEnclosureRanges().FirstOrDefault(item => item.Id == enclosureRangeId);
        }
    }
}
