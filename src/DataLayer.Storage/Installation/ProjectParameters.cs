/*
 * Settable record describing a project's data and the application that wrote it: structure
 * versions, a timestamp, data language and country codes, application version, platform and
 * language, the operating system version, and a nullable multi-outgoing flag.
 */
using DataLayer.Portable.Installation;

namespace DataLayer.Storage.Installation
{
    public class ProjectParameters : IProjectParameters
    {
        public string DataStructureVersion { get; set; }
        public string DataTimestamp { get; set; }
        public string DataTwoLetterISOLanguageCode { get; set; }
        public string DataTwoLetterISOCountryCode { get; set; }
        public string ProjectStructureVersion { get; set; }
        public string ApplicationVersion { get; set; }
        public ApplicationPlatform ApplicationPlatform { get; set; }
        public string ApplicationTwoLetterISOLanguageName { get; set; }
        public string OperatingSystemVersion { get; set; }
        public bool? HasMultiOutgoingFeature { get; set; }
    }
}
