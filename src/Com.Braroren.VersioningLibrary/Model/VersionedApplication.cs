/*
 * Database entity for one application versioning rule, mapped to the VersionedApplication table
 * with a database-generated integer key.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Com.Braroren.VersioningLibrary.Model
{
    [Table("VersionedApplication")]
    public class VersionedApplication
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int IdVersionedApplication { get; set; }

        public ApplicationType ApplicationType { get; set; }

        /// <summary>
        /// Flags value, so one row can cover several platforms, e.g. 6 for iOS plus Windows.
        /// </summary>
        public ApplicationPlatform ApplicationPlatform { get; set; }

        public string ApplicationCulture { get; set; }

        public ValidityState ValidityState { get; set; }

        /// <summary>
        /// Minimum and maximum give a version range, and NewVersion is a separate third value.
        /// </summary>
        public Version VersionMinimum { get; set; }

        public Version VersionMaximum { get; set; }

        public Version NewVersion { get; set; }

        public string Reason { get; set; }

        public string Changelog { get; set; }
    }
}
