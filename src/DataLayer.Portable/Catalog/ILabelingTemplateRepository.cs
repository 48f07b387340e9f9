using System.Collections.Generic;
using System.Threading.Tasks;
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the labeling template repository.
    /// </summary>
    /// <seealso cref="DataLayer.Portable.Infrastructure.IReadOnlyRepository{DataLayer.Portable.Catalog.ILabelingTemplate}" />
    public interface ILabelingTemplateRepository : IReadOnlyRepository<ILabelingTemplate>
    {
        /// <summary>
        /// Finds the labeling template with its width and height.
        /// </summary>
        /// <param name="labelingTemplateType">Type of the labeling template.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <returns>Task&lt;ILabelingTemplate&gt;.</returns>
        Task<ILabelingTemplate> FindByTypeAndWidthAndHeightAsync(LabelingTemplateType labelingTemplateType, decimal width,
            decimal height);

        /// <summary>
        /// Gets the labeling templates by type.
        /// </summary>
        /// <param name="labelingTemplateType">Type of the labeling template.</param>
        /// <returns>IEnumerable&lt;LabelingTemplate&gt;.</returns>
        IEnumerable<ILabelingTemplate> GetLabelingTemplatesByType(LabelingTemplateType labelingTemplateType);
    }
}
