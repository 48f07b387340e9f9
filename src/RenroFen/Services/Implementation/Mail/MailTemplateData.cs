/*
 * Carries the values for a mail template. A Newtonsoft.Json JsonProperty attribute maps each
 * property to a fixed lowercase JSON key, so serialized data uses those keys rather than the C#
 * names.
 */
using Newtonsoft.Json;
namespace RenroFen.Services.Implementation.Mail
{
    public class MailTemplateData
    {
        /// <summary>
        /// Renaming a property leaves the JSON key unchanged, while changing an attribute string
        /// changes which template key is read or written.
        /// </summary>
        [JsonProperty("hagerwebsite")]
        public string BrarorenWebsite { get; set; }
        [JsonProperty("projecthagercad")]
        public string ProjectHagercadURL { get; set; }
        [JsonProperty("emailhagercad_title")]
        public string Title { get; set; }
        [JsonProperty("emailhagercad_hello")]
        public string HelloMessage { get; set; }
        /// <summary>
        /// The first_name and email keys have no prefix, unlike the keys around them.
        /// </summary>
        [JsonProperty("first_name")]
        public string FirstName { get; set; }
        [JsonProperty("email")]
        public string Email { get; set; }
        [JsonProperty("emailhagercad_line1")]
        public string EmailLine1 { get; set; }
        [JsonProperty("emailhagercad_button")]
        public string ButtonText { get; set; }
        [JsonProperty("emailhagercad_line2")]
        public string EmailLine2 { get; set; }
        [JsonProperty("emailhagercad_line3")]
        public string EmailLine3 { get; set; }
        [JsonProperty("emailhagercad_line4")]
        public string EmailLine4 { get; set; }
        [JsonProperty("emailhagercad_phone")]
        public string Phone { get; set; }
        [JsonProperty("emailhagercad_line5")]
        public string EmailLine5 { get; set; }
        [JsonProperty("emailhagercad_line6")]
        public string EmailLine6 { get; set; }
        [JsonProperty("emailhagercad_footer1")]
        public string EmailFooterLine1 { get; set; }
        [JsonProperty("emailhagercad_footer2")]
        public string EmailFooterLine2 { get; set; }
        [JsonProperty("emailhagercad_footer3")]
        public string EmailFooterLine3 { get; set; }
    }
}
