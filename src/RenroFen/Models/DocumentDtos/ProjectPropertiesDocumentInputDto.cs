/*
 * Root JSON DTO for project properties document input, grouping a description, board, enclosure
 * and a list of documents under camelCase keys.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenroFen.Models.DocumentDtos
{
	public class ProjectPropertiesDocumentInputDto
	{
		[JsonProperty("description")]
		public Description Description { get; set; }

		[JsonProperty("board")]
		public Board Board { get; set; }

		[JsonProperty("enclosure")]
		public Enclosure Enclosure { get; set; }

		[JsonProperty("documents")]
		public List<Documents> Documents { get; set; }
	}
}
