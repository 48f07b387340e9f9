/*
 * Holds a data package's last-modified date and content length, both optional.
 */
using System;

namespace RenroFen.Models
{
    public class DataPackageHeader
    {
        public DateTimeOffset? LastModifiedDate { get; set; }

        public long? ContentLength { get; set; }
    }
}
