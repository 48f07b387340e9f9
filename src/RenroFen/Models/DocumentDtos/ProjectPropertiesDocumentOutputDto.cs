/*
 * JSON DTO describing a project properties document. It holds an identifier, a name, an integer
 * length and duration, a content type, an MD5 value, and a last-modified time kept as a string.
 */
using Newtonsoft.Json;

namespace RenroFen.Models.DocumentDtos
{
	public class ProjectPropertiesDocumentOutputDto
	{
		[JsonProperty("projectIdentifier")]
		public string ProjectIdentifier { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("length")]
		public int Length { get; set; }

		[JsonProperty("contentType")]
		public string ContentType { get; set; }
	
		[JsonProperty("contentMD5")]
		public string ContentMD5 { get; set; }

		[JsonProperty("lastModified")]
		public string LastModified { get; set; }

		[JsonProperty("duration")]
		public int Duration { get; set; }
	}
}
