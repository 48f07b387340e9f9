/*
 * JSON DTO for an incoming supply. Newtonsoft maps each camelCase key to a property: the first
 * five are integers and the reference is a string.
 */
using Newtonsoft.Json;

namespace RenroFen.Models.DocumentDtos
{
	public class IncomingSupply
	{
		[JsonProperty("powerSupply")]
		public int PowerSupply { get; set; }

		[JsonProperty("powerSystem")]
		public int PowerSystem { get; set; }

		[JsonProperty("power")]
		public int Power { get; set; }

		[JsonProperty("connection")]
		public int Connection { get; set; }

		[JsonProperty("id")]
		public int Id { get; set; }

		[JsonProperty("reference")]
		public string Reference { get; set; }
	}
}
