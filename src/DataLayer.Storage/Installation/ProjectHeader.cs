/*
 * Plain record for a project header: its id, Guid, modification time, data language and country
 * codes, cloud version and status, name and ownership details. DataCultureInfo is built from the
 * two code strings on every read and is kept out of SQLite and JSON.
 */
using DataLayer.Portable;
using DataLayer.Portable.Installation;
using Newtonsoft.Json;
using SQLite;
using System;

namespace DataLayer.Storage.Installation
{
    public class ProjectHeader : IProjectHeader
    {
        public int Id { get; set; }

        public DateTime ModificationDate { get; set; }

        public Guid Guid { get; set; }

        public string DataTwoLetterISOLanguageName { get; set; }
        public string DataTwoLetterISOCountryCode { get; set; }

        /// <summary>
        /// Assigning DataCultureInfo has no effect because the setter discards the value, so change
        /// the culture by setting the two code strings.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public ApplicationCultureInfo DataCultureInfo
        {
            get => ApplicationCultureInfo.Create(DataTwoLetterISOLanguageName, DataTwoLetterISOCountryCode);
            set
            {
            }
        }

        public int CloudVersion { get; set; }

        public CloudStatusType CloudStatus { get; set; }



        public string Name { get; set; }
        public bool IsOwner { get; set; }
        public Guid GuidOwner { get; set; }
        public string OwnerEmail { get; set; }
        public int ContributorCount { get; set; }
    }
}
