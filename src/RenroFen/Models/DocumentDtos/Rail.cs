/*
 * JSON DTO for one rail, holding its board position and a list of content entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenroFen.Models.DocumentDtos
{
	public class Rail
	{
		[JsonProperty("boardPosition")]
		public int BoardPosition { get; set; }

		[JsonProperty("content")]
		public List<Content> Content { get; set; }
	}
}
