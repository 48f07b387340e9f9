/*
 * Maps a row of the WebViewDocuments table: title, description, extension, size, thumbnail, an
 * opened flag and an optional creation date.
 */
using DataLayer.Portable;
using System;
using SQLite;

namespace DataLayer.Valvovan.Device
{
    [Table("WebViewDocuments")]
    public class WebViewDeviceDocument : IBaseDataObject, IGuidBasedObject
    {
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Extension { get; set; }
        public int Size { get; set; }
        public string Thumbnail { get; set; }
        public bool IsOpened { get; set; }
        public DateTime? DateCreated { get; set; }

        /// <summary>
        /// Ignored by sqlite-net, so the Guid is never written and a document read back does not
        /// carry the Guid it was stored with.
        /// </summary>
        [Ignore]
        public Guid Guid { get; set; }
    }
}
