/*
 * Maps one ExternalProgram row. It holds display text, an icon file name, an app URI and a store
 * URI, headline banner links, and an Order value. Type decides which platform lists the repository
 * puts the program in, or whether it belongs with the social media groups.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;
using System;

namespace DataLayer.Storage.Catalog
{
    [Table("ExternalProgram")]
    public class ExternalProgram : BaseDataObject, IExternalProgram
    {
        public int IdExternalProgram { get; set; }
        public string IconFileName { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public ExternalProgramType Type { get; set; }
        public string Uri { get; set; }
        public string UriStore { get; set; }
        public int Order { get; set; }
        public bool IsHeadline { get; set; }
        public string HeadlineTitle { get; set; }
        public string LinkBannerHeadlineSmartphone { get; set; }
        public string LinkBannerHeadlineTablet { get; set; }
    }
}
