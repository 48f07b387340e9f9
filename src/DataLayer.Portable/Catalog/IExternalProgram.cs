/*
 * Describes an external program entry: icon, title, description, type, two URIs, an order and
 * optional headline banner data. IExternalProgramRepository returns filtered sets of these
 * entries.
 */
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the externalProgram.
    /// </summary>
    /// <seealso cref="DataLayer.Portable.Infrastructure.IBaseDataObject" />
    public interface IExternalProgram : IBaseDataObject, IGuidBasedObject
    {
        int IdExternalProgram { get; set; }
        string IconFileName { get; set; }
        string Title { get; set; }
        string Description { get; set; }
        ExternalProgramType Type { get; set; }
        /// <summary>
        /// Uri and UriStore are plain strings, so nothing here checks that they are well-formed.
        /// </summary>
        string Uri { get; set; }
        string UriStore { get; set; }
        /// <summary>
        /// Gets or sets the external program order.
        /// </summary>
        int Order { get; set; }
        /// <summary>
        /// The headline title and the two banner links go with IsHeadline.
        /// </summary>
        bool IsHeadline { get; set; }
        string HeadlineTitle { get; set; }
        string LinkBannerHeadlineSmartphone { get; set; }
        string LinkBannerHeadlineTablet { get; set; }
    }
}
