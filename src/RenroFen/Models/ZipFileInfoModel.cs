/*
 * Holds a zip file's optional last modification time and size.
 */
using System;

namespace RenroFen.Models
{
    public class ZipFileInfoModel
    {
        public DateTimeOffset? LastModification { get; set; }
        public long? Size { get; set; }
    }
}
